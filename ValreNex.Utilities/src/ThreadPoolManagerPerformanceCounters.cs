namespace ValreNex.Utilities
{
	/// <summary>
	/// This class provides the ThreadPool manager specific performance counters.  
	/// This class is a singleton representative of the ThreadPool Active Tasks and
	/// Threat Pool Queue Size.
	/// </summary>
	public class ThreadPoolManagerPerformanceCounters : PerformanceCounterUpdate
	{
		#region Singleton support code

		/// <summary>
		/// static objects to maintain singleton instance of the class.
		/// </summary>
		private static ThreadPoolManagerPerformanceCounters s_Singleton = null;

		/// <summary>
		/// Create simple lock object for use in creating the singleton instance.
		/// </summary>
		private static object s_SyncLock = new object();

		/// <summary>
		/// Protected constructor is part of singleton protection pattern.
		/// </summary>
		protected ThreadPoolManagerPerformanceCounters() 
			: base(new ThreadPoolCounterDefinition()) {}

		/// <summary>
		/// This returns the instance of Performance Counters we need to access from
		/// <code>Performance Metrics Panel</code> and from within different
		/// ThreadPoolManagers.
		/// </summary>
		/// <returns>An instance of ThreadPoolManagerPerformanceCounters</returns>
		public static ThreadPoolManagerPerformanceCounters GetThreadPoolManagerPerformanceCounters()
		{
			// The outer check avoids taking the lock once the instance exists. The inner check
			// stops two threads that both saw null from building two instances, each of which
			// would reset every counter to zero.
			if ( s_Singleton == null )
			{
				lock ( s_SyncLock )
				{
					if ( s_Singleton == null )
					{
						// Setup failures are stored by the base class, so the singleton exists
						// even when the category is missing, and its updates then do nothing.
						s_Singleton = new ThreadPoolManagerPerformanceCounters();
					} // end if ( s_Singleton == null )
				} // end lock ( s_SyncLock )
			} // end if ( s_Singleton == null )

			return s_Singleton;
		} // end public static ThreadPoolManagerPerformanceCounters GetThreadPoolManagerPerformanceCounters()

		#endregion Singleton support code
		
		/// <summary>
		/// This function increments the thread pool queue size performance counter.
		/// </summary>
		public void					WorkItemAddedToQueue()
		{
			// The names come from the definition, so they match the keys bound during setup.
			Increment(ThreadPoolCounterDefinition.ThreadPoolQueueSize);
		} //end public void WorkItemAddedToQueue()

		/// <summary>
		/// This function decrements the thread pool queue size performance counter.
		/// </summary>
		public void					WorkItemRemovedFromQueue()
		{
			Decrement(ThreadPoolCounterDefinition.ThreadPoolQueueSize);
		} // end public void	WorkItemRemovedFromQueue()

		/// <summary>
		/// This function increments the thread pool active tasks performance counter.
		/// </summary>
		public void					WorkItemStarted()
		{
			Increment(ThreadPoolCounterDefinition.ThreadPoolActiveTasks);
		} //end public void WorkItemStarted()

		/// <summary>
		/// This function decrements the thread pool active tasks performance counter.
		/// </summary>
		public void					WorkItemCompleted()
		{
			Decrement(ThreadPoolCounterDefinition.ThreadPoolActiveTasks);
		} // end public void	WorkItemCompleted()
    

	} // end public class ThreadPoolManagerPerformanceCounters
} // end namespace ValreNex.Utilities
