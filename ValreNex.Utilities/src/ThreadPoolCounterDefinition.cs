using System.Diagnostics;

namespace ValreNex.Utilities
{
	/// <summary>
	/// This class is a concrete implementation of the PerformanceCounterDefinition class.  It
	/// defines performance counters specific to the thread pool manager classes.
	/// </summary>
	public class ThreadPoolCounterDefinition : PerformanceCounterDefinition
	{
		#region Constants

		/// <summary>
		/// The thread pool performance category name
		/// </summary>
		private const string c_CategoryName = "ION EEM Thread Pool Manager";

		/// <summary>
		/// Name of the performance counter that keeps track of how many
		/// work items are currently queued (either waiting on a thread, or being
		/// handled by a thread).  
		/// </summary>
		public static readonly string ThreadPoolQueueSize		= "Thread Pool Queue Size";
		/// <summary>
		/// Name of the performance counter that keeps track of how many
		/// work items are being handled by threads at any time.  
		/// </summary>
		public static readonly string ThreadPoolActiveTasks		= "Thread Pool Active Tasks";
		#endregion Constants

		/// <summary>
		/// Create an instance of this class.
		/// </summary>
		public ThreadPoolCounterDefinition() : base(c_CategoryName) { }

		/// <summary>
		/// Returns the data collection containing the appropriate data 
		/// for the threadpool performance category and its counters.
		/// </summary>
		/// <returns>a CounterCreationDataCollection holding the data definitions for
		/// the performance counters</returns>
		protected override CounterCreationDataCollection GetCounterCreationData()
		{
			// Set up storage for the counters
			CounterCreationDataCollection	instances = new CounterCreationDataCollection(
				new CounterCreationData[]
				{
					new CounterCreationData(ThreadPoolQueueSize, "Number of tasks currently in the thread pool queue; this includes active tasks and those waiting to be started", System.Diagnostics.PerformanceCounterType.NumberOfItems32),
					new CounterCreationData(ThreadPoolActiveTasks, "Number of tasks currently being executed", System.Diagnostics.PerformanceCounterType.NumberOfItems32)
				});

			// Both counters are NumberOfItems32, plain instantaneous counts that Increment and
			// Decrement move up and down. The names must already exist in this category, otherwise
			// they are reported as undefined and never updated.
			return instances;
		} // end protected override CounterCreationDataCollection	GetCounterCreationData()
	} // end public class ThreadPoolCounterDefinition : PerformanceCounterDefinition
} // end namespace ValreNex.Utilities
