/*
 * Times named activities by recording a start moment per thread and adding each finished run to
 * totals shared by all threads. Start stores DateTime.Now in a thread-static Hashtable keyed by
 * the timer's name. Stop, on the same thread, reads that start back, takes the difference and
 * passes it to UpdateTotals, which updates the run count, last duration and total under a lock.
 * Report and ReportLast format those figures as fixed-width text.
 */
namespace ValreNex.Utilities
{

	#region Using Directives
	using System;
	using System.Collections;
	using System.Globalization;
	#endregion
	
	//#########################################################################
	// Class: ActivityTimer
	// ActivityTimer is a helper class that simplifies timing of
	// different parts of a process and reporting the results.
	//#########################################################################
	public class ActivityTimer
	{
		private const int c_CountFieldWidth = 7;
		private const int c_TimeFieldWidth = 7;
		private const char c_PadChar = ' ';
		private long m_TimerRuns;
		private string m_Name = string.Empty;
		private TimeSpan m_TotalTime = TimeSpan.Zero;
		private TimeSpan m_LastDuration = TimeSpan.Zero;
		/// <summary>
		/// Each thread gets its own table, created on first Start, mapping timer name to start
		/// time; timers with the same name share one slot on a thread.
		/// </summary>
		[ThreadStatic] private static Hashtable m_StartTimes = null;
		private object m_TotalSync = new object();
		
		//=====================================================================
		// Constructor
		//=====================================================================
		public ActivityTimer(string name)
		{
			if(name == null || name.Length <=0)
			{
				throw new ArgumentException("ActivityTimer requires a valid name string", "name");
			}
			m_Name = name;
		}

		//=====================================================================
		// Methods that control timing
		//=====================================================================
		public string Name
		{
			get
			{
				return m_Name;
			}
		}
		
		public TimeSpan LastDuration
		{
			get
			{
				return m_LastDuration;
			}
		}
		
		public long TotalRuns
		{
			get
			{
				return m_TimerRuns;
			}
		}
		
		public TimeSpan TotalTime
		{
			get
			{
				return m_TotalTime;
			}
		}
		
		public TimeSpan AverageDuration
		{
			get
			{
				long avg = 0;
				if(m_TimerRuns > 0)
				{
					// Integer tick division truncates: 10 ticks over 3 runs gives 3 ticks. With no
					// runs the average stays zero.
					avg = m_TotalTime.Ticks / m_TimerRuns;
				}
				TimeSpan average = TimeSpan.FromTicks(avg);
				return average;
			}
		}
		
		public void Start()
		{
			DateTime startTime = DateTime.Now;
			SetStartTime(startTime);
		}
		
		public TimeSpan Stop()
		{
			// Get the time of the end 
			// and the time the timer stated
			DateTime endTime = DateTime.Now;
			// Throws InvalidOperationException if this thread never called Start for this name.
			// The entry is not removed, so a second Stop without a new Start measures again from
			// the same start.
			DateTime startTime = GetStartTime();
			
			// Compute the span that this run took
			TimeSpan duration = endTime - startTime;
			
			// Update tallies
			UpdateTotals(duration);
			// Returned even when negative, although UpdateTotals leaves the totals unchanged in
			// that case.
			return duration;
		}
		
		public string Report(int maxNameWidth)
		{
			TimeSpan average = AverageDuration;
			// For name "Load", width 6 and 3 runs totalling 1.5 s this gives "Load  : Count=
			// 3; Total=  1.500 s; Average=  0.500 s"; padding never truncates longer values.
			string result = string.Format( CultureInfo.CurrentCulture
				, "{0}: Count={1}; Total={2} s; Average={3} s"
				, m_Name.PadRight(maxNameWidth, c_PadChar)
				, m_TimerRuns.ToString().PadLeft(c_CountFieldWidth, c_PadChar)
				, m_TotalTime.TotalSeconds.ToString( "0.000" ).PadLeft(c_TimeFieldWidth, c_PadChar)
				, average.TotalSeconds.ToString( "0.000" ).PadLeft(c_TimeFieldWidth, c_PadChar));
			return result;
		}
		
		public string Report()
		{
			// Padding to the name's own length adds nothing; MultiTimer passes a shared width
			// instead.
			return Report(m_Name.Length);
		}
		
		public string ReportLast(int maxNameWidth)
		{
			string result = string.Format( CultureInfo.CurrentCulture
				, "{0}: {1} sec"
				, m_Name.PadRight(maxNameWidth, c_PadChar)
				, m_LastDuration.TotalSeconds.ToString( "0.000" ).PadLeft(c_TimeFieldWidth, c_PadChar));
			return result;
		}
		
		public string ReportLast()
		{
			return ReportLast(m_Name.Length);
		}
		
		//=====================================================================
		// Virtual methods that can be overridden to support other
		// counters like HiPerf counters
		//=====================================================================
		protected virtual void UpdateTotals(TimeSpan duration)
		{
			// A negative span, such as after the system clock is set back, is dropped, so the run
			// count and totals stay as they were.
			if(duration < TimeSpan.Zero)
			{
				return;
			}
			
			// Update totals in a syncronized fashion to prevent other threads
			// from accessing state data that is in an invalid state
			lock(m_TotalSync)
			{
				m_TimerRuns++;
				m_LastDuration = duration;
				m_TotalTime += duration;
			}
		}
		
		protected virtual void SetStartTime(DateTime startTime)
		{
			Hashtable startTimes = GetStartTimes();
			// Overwrites any earlier start for this name on this thread, so a repeated Start
			// restarts the measurement.
			startTimes[m_Name] = startTime;
		}
		
		protected virtual DateTime GetStartTime()
		{
			DateTime startTime = DateTime.MaxValue;
			Hashtable startTimes = GetStartTimes(true);
			if(startTimes.Contains(m_Name))
			{
				startTime = (DateTime)startTimes[m_Name];
			}
			else
			{
				throw new InvalidOperationException("Expected start time for counter '" + m_Name + "' to exist but it does not.");
			}
			
			return startTime;
		}
		
		protected Hashtable GetStartTimes(bool shouldExist)
		{
			// Hash table held in thread local storage
			if(m_StartTimes == null)
			{
				// GetStartTime passes true: a thread without a table has never called Start, so it
				// fails here rather than creating an empty one.
				if(shouldExist)
				{
					throw new InvalidOperationException("Expected start time information to exist but it does not.");
				}
				else
				{
					m_StartTimes = new Hashtable();
				}
			}
			
			return m_StartTimes;
		}
		
		protected Hashtable GetStartTimes()
		{
			return GetStartTimes(false);
		}

		//=====================================================================
		// Other
		//=====================================================================
		public override int GetHashCode()
		{
			return m_Name.GetHashCode();
		}
	}
}
