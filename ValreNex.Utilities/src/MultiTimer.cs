/*
 * Keeps a set of named ActivityTimer objects and forwards Start, Stop and Report calls to them by
 * name. Timers live in a synchronized Hashtable, while a separate list records insertion order and
 * a running maximum name length, so the combined report lists timers in the order added with
 * aligned columns.
 */
namespace ValreNex.Utilities
{

	#region Using Directives
	using System;
	using System.Collections;
	#endregion
	
	//#########################################################################
	// Class: MultiTimer
	// MultiTimer is a wrapper around the ActivityTimer class that allows 
	// multiple counters to be kept synchronized.
	//#########################################################################
	public class MultiTimer : ICollection, IEnumerable
	{
		private Hashtable m_Timers;
		private int m_MaximumNameLength;
		private ArrayList m_NameOrder;
		
		//=====================================================================
		// Constructors
		//=====================================================================
		public MultiTimer()
		{
			m_Timers = Hashtable.Synchronized(new Hashtable());
			m_NameOrder = new ArrayList();
		}
		
		public MultiTimer(params string[] timerNames) : this()
		{
			Add(timerNames);
		}

		//=====================================================================
		// Timer methods
		//=====================================================================
		public ActivityTimer this[string timerName]
		{
			get
			{
				ActivityTimer timer = m_Timers[timerName] as ActivityTimer;
				if(timer == null)
				{
					// Absent names fail here, so Start, Stop and Report(string) all throw
					// ArgumentOutOfRangeException for them.
					throw new ArgumentOutOfRangeException("timerName", timerName, "There is no timer with this name");
				}
				return timer;
			}
		}
		
		public void Start(string timerName)
		{
			ActivityTimer timer = this[timerName];
			timer.Start();
		}
		
		public TimeSpan Stop(string timerName)
		{
			ActivityTimer timer = this[timerName];
			TimeSpan duration = timer.Stop();
			return duration;
		}
		
		public void Add(params string[] timerNames)
		{
			foreach(string timerName in timerNames)
			{
				Add(timerName);
			}
		}
		
		public void Add(string timerName)
		{
			ActivityTimer timer = new ActivityTimer(timerName);
			// A duplicate name makes Hashtable.Add throw ArgumentException before the name reaches
			// m_NameOrder, keeping the two in step. A null or empty name has already failed in the
			// ActivityTimer constructor.
			m_Timers.Add(timerName, timer);
			m_NameOrder.Add(timerName);
			if(timerName.Length > m_MaximumNameLength)
			{
				m_MaximumNameLength = timerName.Length;
			}
		}
		
		public string Report(string timerName)
		{
			ActivityTimer timer = this[timerName];
			// Uses the timer's own name width, not the shared maximum.
			return timer.Report();
		}
		
		public string Report()
		{
			// First obtain report strings for all the timers
			string result = string.Empty;
			for(int i = 0; i < m_NameOrder.Count; i++)
			{
				string name = (string)m_NameOrder[i];
				ActivityTimer timer = this[name];
				// Every line is padded to the longest name: with "Load" and "Parse" the width is
				// 5, so "Load" gets one trailing space. Lines are joined by "\n" with none after
				// the last; no timers gives an empty string.
				result += timer.Report(m_MaximumNameLength)
					+ (i < m_NameOrder.Count - 1 ? "\n" : string.Empty);
			}
			
			return result;
		}
		
		
		//=====================================================================
		// Decorator for Hashtable support and for providing thread- 
		// synchronized access
		//=====================================================================
		public IEnumerator GetEnumerator()
		{
			// Yields DictionaryEntry pairs of name and timer in hash order, not insertion order.
			return m_Timers.GetEnumerator();
		}
		
		public bool IsSynchronized
		{
			get
			{
				return m_Timers.IsSynchronized;
			}
		}
		
		public int Count
		{
			get
			{
				return m_Timers.Count;
			}
		}
		
		public void CopyTo(Array array, int index)
		{
			// Copies only the ActivityTimer values, unlike the enumerator, which yields name and
			// timer pairs.
			m_Timers.Values.CopyTo(array, index);
		}
		
		public object SyncRoot
		{
			get
			{
				return m_Timers.SyncRoot;
			}
		}
	}
}
