using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Framework.Interfaces.UnitConversion
{
    /// <summary>
    /// Represents a individual Unit from the Unit Conversion data.  Also defines some common
    /// unit instances.
    /// </summary>
    /// 
    [DataContract(Name = "Unit", Namespace = "http://vendor.example/power/services/2012/01/UnitConversion")]
    [Serializable]
    public class Unit
    {
        /// <summary>
        /// Unit has no static constructor, so this is never assigned and holds int's default of 0.
        /// Being static readonly rather than const, callers read it at run time instead of
        /// compiling the value in. Static fields are not part of the data contract, so it never
        /// travels with a serialized Unit.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "UNIT")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "INVALID")]
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "ID")]
        public static readonly int INVALID_UNIT_ID;

        /// <summary>
        /// The ID used to create the unit.  This ID will be used in conversions and is not necessarily
        /// unique accross all data sources
        /// </summary>
        [DataMember(Name = "UnitId", Order = 0)]
        public virtual int UnitId { get; set; }

        /// <summary>
        /// The ID of the unit used for unit conversions.  If this unit was the base unit it will be
        /// the same as the unit ID.
        /// </summary>
        [DataMember(Name = "BaseUnitId", Order = 0)]
        public virtual int BaseUnitId { get; set; }

        /// <summary>
        /// The displayable name for the unit.
        /// </summary>
        [DataMember(Name = "Name", Order = 0)]
        public virtual string Name { get; set; }

        /// <summary>
        /// A human readable description of the unit.
        /// </summary>
        [DataMember(Name = "Description", Order = 0)]
        public virtual string Description { get; set; }
    }
}
