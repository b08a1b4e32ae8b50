/*
 * Identifies a topic's conversion from one unit to another by value, comparing all three ids in
 * Equals, ==, != and the hash code.
 */
using System;

namespace Framework.Interfaces.UnitConversion
{
    /// <summary>
    /// A class that is used to look up
    /// </summary>
    public class TopicConversion
    {
        /// <summary>
        /// The Topic ID as defined in the primary Historian database
        /// </summary>
        public long TopicId { get; set; }
        public int FromUnitId { get; set; }
        public int ToUnitId { get; set; }
        public bool Equals(TopicConversion other)
        {
            // Casting to object makes the null test skip the overloaded == operator, which would
            // otherwise call back into Equals.
            return (object)other != null &&
                   other.TopicId == TopicId && other.FromUnitId == FromUnitId && other.ToUnitId == ToUnitId;
        }
        public override bool Equals(Object obj)
        {
            if (obj == null)
                return false;
            // An exact type check, so an instance of a derived type never equals a
            // TopicConversion.
            if (obj.GetType() != typeof(TopicConversion))
                return false;
            return Equals((TopicConversion)obj);
        }
        public override int GetHashCode()
        {
            // The long id is truncated to its low 32 bits. Example: TopicId 1, FromUnitId 2,
            // ToUnitId 3 gives ((397 ^ 2) * 397) ^ 3 = (399 * 397) ^ 3 = 158403 ^ 3 = 158400.
            return unchecked((((int)TopicId % int.MaxValue * 397) ^ FromUnitId) * 397 ^ ToUnitId);
        }
        public static bool operator ==(TopicConversion left, TopicConversion right)
        {
            // A non-null left operand delegates to Equals; when left is null, the two are equal
            // only if right is also null.
            if ((object)left != null)
                return left.Equals(right);
            return (object)right == null;
        }
        public static bool operator !=(TopicConversion left, TopicConversion right)
        {
            return !(left == right);
        }
    }
}
