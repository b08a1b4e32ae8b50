/*
 * A UTC-based timestamp that moves forward by the system tick counter and not by the wall clock,
 * so later clock changes don't move it. The clock is anchored once to DateTime.UtcNow, and each
 * Now call adds the milliseconds elapsed since the previous call. Arithmetic and comparisons
 * delegate to the wrapped DateTime.
 */
using System;

namespace ValreNex.Utilities
{
    public struct DriftFreeTime : IComparable
    {
        #region [ Members ]

        // Fields
        private static int s_LastTick;
        /// <summary>
        /// Shared by every call to Now; it is only changed inside the lock.
        /// </summary>
        private static DateTime s_LastTime;
        private static object s_Lock;
        private DateTime m_Time;

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Anchors the tick counter to the wall clock once; after this the wall clock is never read
        /// again.
        /// </summary>
        static DriftFreeTime()
        {
            s_Lock = new object();
            s_LastTick = Environment.TickCount;
            s_LastTime = DateTime.UtcNow;
        }

        /// <summary>
        /// Private, so values come only from Now, MinValue, MaxValue, the arithmetic methods and
        /// the copy constructor.
        /// </summary>
        private DriftFreeTime(DateTime time)
        {
            m_Time = time;
        }

        public DriftFreeTime(DriftFreeTime time)
            : this(time.m_Time)
        {
        }

        #endregion

        #region [ Methods ]

        public DriftFreeTime Add(TimeSpan span)
        {
            return new DriftFreeTime(m_Time.Add(span));
        }

        public DriftFreeTime AddMilliseconds(double milliseconds)
        {
            return new DriftFreeTime(m_Time.AddMilliseconds(milliseconds));
        }

        public DriftFreeTime AddSeconds(double seconds)
        {
            return new DriftFreeTime(m_Time.AddSeconds(seconds));
        }

        public DriftFreeTime Subtract(TimeSpan span)
        {
            return new DriftFreeTime(m_Time.Subtract(span));
        }

        #endregion

        #region [ Properties ]

        public static DriftFreeTime MaxValue
        {
            get
            {
                return new DriftFreeTime(DateTime.MaxValue);
            }
        }

        public static DriftFreeTime MinValue
        {
            get
            {
                return new DriftFreeTime(DateTime.MinValue);
            }
        }

        public static DriftFreeTime Now
        {
            get
            {
                // The lock makes the read, the delta and the update one step, so concurrent
                // callers never apply the same interval twice.
                lock (s_Lock)
                {
                    int lastTick = Environment.TickCount;
                    // Integer subtraction wraps, so the delta stays right when TickCount rolls
                    // over: a last tick of 2147483000 followed by -2147483000 gives 1296.
                    int delta = lastTick - s_LastTick;

                    // Resolution is that of Environment.TickCount, and the time only moves forward
                    // by the ticks counted.
                    s_LastTime = s_LastTime.AddMilliseconds(delta);
                    s_LastTick = lastTick;
                    return new DriftFreeTime(s_LastTime);
                }
            }
        }

        #endregion

        #region [ Operators ]

        public override int GetHashCode()
        {
            return m_Time.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            bool val = false;
            // Anything that isn't a DriftFreeTime, including null, is not equal.
            if (obj is DriftFreeTime)
            {
                DriftFreeTime time = (DriftFreeTime)obj;

                val = (m_Time.Equals(time.m_Time));
            }
            return val;
        }

        public static int Compare(DriftFreeTime t1, DriftFreeTime t2)
        {
            return DateTime.Compare(t1.m_Time, t2.m_Time);
        }

        public static bool operator ==(DriftFreeTime t1, DriftFreeTime t2)
        {
            return t1.m_Time == t2.m_Time;
        }

        public static bool operator !=(DriftFreeTime t1, DriftFreeTime t2)
        {
            return t1.m_Time != t2.m_Time;
        }

        public static bool operator >(DriftFreeTime t1, DriftFreeTime t2)
        {
            return t1.m_Time > t2.m_Time;
        }

        public static bool operator >=(DriftFreeTime t1, DriftFreeTime t2)
        {
            return t1.m_Time >= t2.m_Time;
        }

        public static bool operator <(DriftFreeTime t1, DriftFreeTime t2)
        {
            return t1.m_Time < t2.m_Time;
        }

        public static bool operator <=(DriftFreeTime t1, DriftFreeTime t2)
        {
            return t1.m_Time <= t2.m_Time;
        }

        public static TimeSpan operator -(DriftFreeTime t1, DriftFreeTime t2)
        {
            return t1.m_Time - t2.m_Time;
        }

        public int CompareTo(Object obj)
        {
            // Null or any other type throws instead of sorting first.
            if (!(obj is DriftFreeTime))
                throw new ArgumentException("Object is not a DriftFreeTime");

            return Compare(this, (DriftFreeTime)obj);
        }


        #endregion

    }
}
