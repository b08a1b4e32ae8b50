using System;
using System.Threading;

namespace ValreNex.Utilities
{
	/// <summary>
	/// The ThreadPoolManager class is an encapsulation of the .NET "ThreadPool.QueueUserWorkItem()"
	/// method which submits work items to the thread pool.  Its intent is to allow a client to deal with
	/// a single work task "job" rather than spawning an individual thread for each
	/// work item.  
	/// 
	/// Using the .NET "ThreadPool.QueueUserWorkItem()" method has a particular limiting factor,
	/// that is it is attempts to use as many threads as possible.  Having all of these active
	/// threads consumes a lot of memory.
	/// 
	/// In order to better control the overall resource consumption of the application,
	/// this class keeps track of the number of thread pool worker tasks that are currently
	/// queued.  (Using thread pool threads also avoids the context switching issue with
	/// spawning a bunch of different threads.)
	///
	/// Notes:
	///		By design, this class has a limit to the maximum length of the queue.  If the queue is full, this class
	///		polls until a worker task passes out of the queue or the timeout expires.  UnlimitedWorkerTasks has
	///		been defined as "int.MaxValue" which is decidedly larger than any queue size used within this application.
	///
	///		The client of this class needs to understand how the data sent to the
	///		thread pool task is shared between threads; any locking of that data is
	///		the client's responsibility.
	/// </summary>
	public class ThreadPoolManager
	{
		/// <summary>
		/// This is the length of time to wait (in seconds) for access to the client's
		/// exception handler.  
		/// </summary>
		private const int				c_DefaultExceptionCallbackTimeout_sec	= 1;

		/// <summary>
		/// This is the length of time to wait (in seconds) for room in the queue before
		/// giving up on submitting a work task.
		/// </summary>
		private const int				c_DefaultWorkTaskWaitTimeout_sec		= 30;

		/// <summary>
		/// This is the default limit (per client type) on how many worker tasks can be attached to the thread
		/// pool at any one time.
		/// </summary>
		private const int 				c_DefaultMaximumWorkerTaskCount			= 5;

		/// <summary>
		/// This is how long the task submitter code will sleep between checks while waiting
		/// for access to the queue.
		/// </summary>
		private const int				c_DefaultWorkerCountPollSleep_ms		= 250;

		/// <summary>
		/// Name of the configuration variable that controls the maximum work queue size.
		/// </summary>
		[ConfigurationKey("MaximumWorkQueueSize", "Controls the maximum size of the thread pool work queue.", ConfigurationKeyType.Integer, 5)]
		public const string				WorkQueueLimitConfigKey					= "MaximumWorkQueueSize";

		/// <summary>
		/// Name of the configuration variable that controls the timeout for sending exceptions back
		/// to the pool task client.
		/// </summary>
		[ConfigurationKey("ExceptionCallbackTimeoutMilliseconds", "Controls amount of time a thread will wait for access to the client's exception handler.", ConfigurationKeyType.Integer, "milliseconds", 1)]
		public const string				ExceptionCallbackTimeoutConfigKey		= "ExceptionCallbackTimeoutMilliseconds";

		/// <summary>
		/// Name of the configuration variable that controls the timeout for starting a
		/// pool task.
		/// </summary>
		[ConfigurationKey("WorkTaskTimeoutSeconds", "Controls the maximum amount of time to allow a task to complete.", ConfigurationKeyType.Integer, "seconds", 30)]
		public const string				WorkTaskTimeoutConfigKey				= "WorkTaskTimeoutSeconds";

		/// <summary>
		/// The number of work tasks that have been submitted and have not been serviced,
		/// and are sitting in the worker task queu.
		/// </summary>
		private int						m_WorkerTaskCount;
		
		/// <summary>
		/// The number of work tasks that are currently being processed.
		/// </summary>
		private int						m_ActiveTasks;

		/// <summary>
		/// ThreadPool performance counters QueueSize and ActiveTasks.
		/// </summary>
		private ThreadPoolManagerPerformanceCounters m_PerfCounters;

		/// <summary>
		/// The WorkTaskDelegate is the actual code that will be called when a thread comes to be assigned
		/// the current task of this class.
		///  
		/// Exceptions thrown by the delegate are passed to the ExceptionDelegate, if one is set.
		/// </summary>
		public ThreadPoolWorkTaskDelegate WorkTaskDelegate;

		/// <summary>
		/// The ExceptionDelegate is the client code which will be called when an exception occurs in the
		/// work task delegate.  
		/// </summary>
		/// <remarks>
		/// If the delegate is not available, the work task continutes on, however the exception is lost.
		/// </remarks>
		public ThreadPoolExceptionDelegate ExceptionDelegate;

		/// <summary>
		/// Defines a constant used to indicate that the "MaximumWorkerTasks" is to be unlimited in size.
		/// </summary>
		public readonly int					UnlimitedWorkerTasks = int.MaxValue;

		#region Member Variables For Configuration Variables Default Intialization
		/// <summary>
		/// Maximum tasks that can be added to the thread pool.
		/// </summary>
		private int						m_MaximumWorkerTasks = c_DefaultMaximumWorkerTaskCount;

		/// <summary>
		/// The length of time to wait for access to the client callback function.
		/// </summary>
		private TimeSpan				m_ExceptionCallbackTimeout = TimeSpan.FromSeconds( c_DefaultExceptionCallbackTimeout_sec );

		/// <summary>
		/// The length of time to wait for a task to be submitted to the queue.
		/// </summary>
		private TimeSpan				m_WorkTaskWaitTimeout      = TimeSpan.FromSeconds( c_DefaultWorkTaskWaitTimeout_sec );

		/// <summary>
		/// The length of time to sleep between checks when waiting for room in the worker task queue.
		/// </summary>
		private TimeSpan				m_WorkerCountPollSleep     = TimeSpan.FromMilliseconds( c_DefaultWorkerCountPollSleep_ms );
		#endregion Member Variables For Configuration Variables Default Intialization

		/// <summary>
		/// Constructor.
		/// </summary>
		public ThreadPoolManager()
		{
			// Load the config file settings, in case we need them.
			LoadConfigFileSettings();
			// Every manager shares this one counters object, so the performance counters show
			// totals across all managers while QueuedWorkerTasks is per manager.
			m_PerfCounters = ThreadPoolManagerPerformanceCounters.GetThreadPoolManagerPerformanceCounters();
		}
		
		/// <summary>
		/// Constructor.  The message delegate is required, while the
		/// exception delegate may be null.
		/// </summary>
		public ThreadPoolManager( ThreadPoolWorkTaskDelegate workDelegate,
			ThreadPoolExceptionDelegate exceptionDelegate)
		{
			// Load the config file settings, in case we need them.
			LoadConfigFileSettings();

			// workDelegate may be null. Queued items then run nothing but still count down and
			// free their queue slot.
			WorkTaskDelegate = workDelegate;
			ExceptionDelegate = exceptionDelegate;
			m_PerfCounters = ThreadPoolManagerPerformanceCounters.GetThreadPoolManagerPerformanceCounters();
		}

		#region Start/Monitor Work code

		/// <summary>
		/// The MaximumWorkerTasks property specifies the maximum number of work tasks that can be sitting
		/// in the queue.  If you specify a value of 0, then the client will never get any work attached to the pool.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">
		/// When the input value is not >= 0.
		/// </exception>
		public int							MaximumWorkerTasks
		{
			get { return m_MaximumWorkerTasks; }
			set
			{
				// Zero is accepted, but the queue is then always full, so StartWorkTask waits out
				// its timeout and returns false.
				if ( value < 0 )
				{
					throw new ArgumentOutOfRangeException("MaximumWorkerTasks", value, "Maximum worker tasks cannot be less than zero");
				} // if ( value < 0 )

				m_MaximumWorkerTasks = value;
			} // end set
		} // end public int MaximumWorkerTasks

		/// <summary>
		/// This property holds the number of tasks queued by this client.
		/// </summary>
		public int						QueuedWorkerTasks
		{
			get { return m_WorkerTaskCount; }
		} // end public int QueuedWorkerTasks

		/// <summary>
		/// This property holds the number of tasks actively being executed by this client.
		/// </summary>
		public int						ActiveWorkerTasks
		{
			get { return m_ActiveTasks; }
		} // end public int ActiveWorkerTasks

		/// <summary>
		/// The timeout for submitting a work item to the thread pool
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">
		/// When trying to set this to a negative value
		/// </exception>
		public TimeSpan  WorkItemWaitTimeout
		{
			get
			{
				return m_WorkTaskWaitTimeout;
			} // end get
			set
			{
				// A zero timeout is allowed; see StartWorkTask for how it behaves when the queue
				// is full.
				CheckTimeoutValue(value);
				m_WorkTaskWaitTimeout = value;
			} // end set
		} // end public TimeSpan  WorkItemWaitTimeout

		/// <summary>
		/// This method schedules a work task on the thread pool.  It
		/// uses the timeout value set for this manager.
		/// </summary>
		/// <param name="state">Parameter passed to the work delegate.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// If the timeout value is invalid (negative)
		/// </exception>
		/// <returns>
		/// True if the work task was submitted, false if a timeout occurred.
		/// </returns>
		/// <seealso cref="WorkItemWaitTimeout"/>
		public bool						StartWorkTask(object state)
		{
			return StartWorkTask(state, m_WorkTaskWaitTimeout);
		} // end public bool StartWorkTask(object state)

		/// <summary>
		/// This method schedules a work task on the thread pool.
		/// </summary>
		/// <param name="state">Parameter passed to the work delegate.</param>
		/// <param name="timeout">Timeout waiting for room on the queue.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// If the timeout value is invalid (negative)
		/// </exception>
		/// <returns>
		/// True if the work task was submitted, false if a timeout occurred.
		/// </returns>
		public bool						StartWorkTask(object state, TimeSpan timeout)
		{
			// Even with a zero timeout, a full queue costs one poll sleep before the call gives
			// up.
			CheckTimeoutValue(timeout);

			bool							active = true;
			DateTime						begin = DateTime.Now;
	
			// Wait for the queue to clear out some before adding new Tasks.
			while ( m_WorkerTaskCount >= m_MaximumWorkerTasks )
			{
				// There is no signal from finishing tasks, so a wait can run up to one poll
				// interval past the timeout. With the defaults, that is up to 30.25 seconds.
				Thread.Sleep(m_WorkerCountPollSleep);

				// Check to see if the wait has exceeded the timeout. If it has, quit now.
				if (DateTime.Now > (begin + timeout))
				{
					active = false;
					break;
				} // if (DateTime.Now > (begin + timeout))
			} // while ( m_WorkerTaskCount >= m_MaximumWorkerTasks )

			// Setup the results
			bool						status = false;
		
			// Only submit if we did not time out waiting for room
			if ( active )
			{
				// OK, the queue can now handle more tasks, submit it.
				WaitCallback			callback = new WaitCallback(SubmitWorkTaskToThreadPool);
				// The slot is counted only after the pool accepts the item; a false return leaves
				// the counts unchanged.
				status = ThreadPool.QueueUserWorkItem(callback, state);

				// If we submitted it successfully, then
				// Increment m_WorkerTaskCount.
				if ( status )
				{
					// Interlocked is used because pool threads decrement this count concurrently.
					Interlocked.Increment(ref m_WorkerTaskCount);
					m_PerfCounters.WorkItemAddedToQueue();
				} // end if ( status )
			} // end if ( active )
			return status;
		} // end public bool StartWorkTask(object state, TimeSpan timeout)
    		
		/// <summary>
		/// This method blocks (via a polling mechanism) until all queued tasks are completed.
		/// </summary>
		/// <returns>True if all tasks completed, false if the timeout expired first.</returns>
		public bool						WaitForWorkTaskCompletion()
		{
			// The same timeout used for submitting work also bounds this wait.
			return WaitForWorkTaskCompletion(m_WorkTaskWaitTimeout);
		} // end public bool WaitForWorkTaskCompletion()

		/// <summary>
		/// This method blocks (via a polling mechanism) until all queued tasks are completed.
		/// </summary>
		/// <param name="timeout">Timeout waiting for the queue to empty.</param>
		/// <returns>True if all tasks completed, false if the timeout expired first.</returns>
		public bool						WaitForWorkTaskCompletion(TimeSpan timeout)
		{
			bool							success = true;
			DateTime						begin = DateTime.Now;
			// This waits only for tasks queued through this manager, and returns true at once when
			// none are queued.
			while ( m_WorkerTaskCount > 0 )
			{
				// Pause for the required amount of time
				Thread.Sleep(m_WorkerCountPollSleep);

				// Check to see if the wait has exceeded the timeout. If it has, quit now.
				if (DateTime.Now > (begin + timeout))
				{
					success = false;
					break;
				} // if (DateTime.Now > (begin + timeout))
			} // while ( m_WorkerTaskCount > 0 )

			return success;
		} // end public bool WaitForWorkTaskCompletion(TimeSpan timeout)
    	

		/// <summary>
		/// This method is called by the ThreadPool.QueueUserWorkItem method when a thread is assigned (from
		/// the actual threadpool) to the request.  
		///
		/// It is a wrapper around the client's WorkTaskDelegate.  In addition to forwarding
		/// execution to the client, it decrements the count of pending tasks, since this
		/// task has completed execution.
		/// </summary>
		/// <param name="state">
		/// The state passed to the work task delegate.
		/// </param>
		private void					SubmitWorkTaskToThreadPool(object state)
		{
			// The outer finally frees the queue slot for every item, even when no delegate is set
			// or a counter update throws. Without it, StartWorkTask would stay blocked at the
			// limit.
			try
			{	
				// The field is read when the item runs, so changing WorkTaskDelegate affects items
				// that are already queued.
				if ( WorkTaskDelegate != null )
				{
					// Increment performance counter and active task count.
					m_PerfCounters.WorkItemStarted();
					// The active count is raised only around the delegate call and lowered in the
					// inner finally, so it always pairs up.
					Interlocked.Increment(ref m_ActiveTasks);

					try
					{
						// Send the task off to the caller.
						WorkTaskDelegate(state);
					}
					catch (Exception ex)
					{
						// We need to alert the caller an exception occurred with the given data.
						TellClientAboutException(ex, state);
					} // end catch
					finally
					{
						// Decrement performance counter and active task count.
						Interlocked.Decrement(ref m_ActiveTasks);
						m_PerfCounters.WorkItemCompleted();
					} // end finally
				} // end if ( WorkTaskDelegate != null )
			} // end try
			catch ( Exception )
			{
				// Nothing more can be done on the pool thread.
			} // end catch ( Exception )
			finally
			{
				// Decrement the pool entry count once the task has been processed,
				// making room in the queue for the next task.
				Interlocked.Decrement(ref m_WorkerTaskCount);
				m_PerfCounters.WorkItemRemovedFromQueue();
			} // end finally
		} // end private void	SubmitWorkTaskToThreadPool(object state)

		#endregion Start/Monitor Work code

		/// <summary>
		/// This method sends information about an exception to the client if they supplied an Exception
		/// handler.
		/// </summary>
		/// <param name="ex">The Exception that was generated by the work delegate.</param>
		/// <param name="state">The state that was passed to the work delegate when it was called.</param>
		private void					TellClientAboutException(Exception ex, object state)
		{
			// We only want to do this if the client has a handler installed.
			if ( ( ExceptionDelegate != null ) && ( Monitor.TryEnter(ExceptionDelegate, m_ExceptionCallbackTimeout) ) )
			{
				// Give the client the Exception.
				try
				{
					// TryEnter on the delegate serializes handler calls across pool threads. If
					// the lock is not obtained within the timeout, the exception is dropped.
					ExceptionDelegate(ex, state);
				} // try
				catch {} // If we can't do anything, just return
				finally
				{
					// Release control of the callback method.
					Monitor.Exit(ExceptionDelegate);
				} // end finally
			} // end if ( ExceptionDelegate != null )
		} // end private void TellClientAboutException(Exception ex, object state)
    	
		/// <summary>
		/// This function loads the configuration variables from the
		/// configuration file.
		/// </summary>
		private void					LoadConfigFileSettings()
		{
			// Retrieve the maximum work queue size
			m_MaximumWorkerTasks = Configurator.GetInt32(WorkQueueLimitConfigKey, c_DefaultMaximumWorkerTaskCount);

			// Retrieve the work task wait timeout from the configuration file (in seconds)
			int						waitSeconds =
				Configurator.GetInt32(WorkTaskTimeoutConfigKey, c_DefaultWorkTaskWaitTimeout_sec );
			// The configured value is read as a whole number of seconds.
			m_WorkTaskWaitTimeout   = TimeSpan.FromSeconds( waitSeconds );

			// Then get the exception callback timeout setting
			waitSeconds =
				Configurator.GetInt32(ExceptionCallbackTimeoutConfigKey, c_DefaultExceptionCallbackTimeout_sec );
			m_ExceptionCallbackTimeout = TimeSpan.FromSeconds( waitSeconds );
		} // end private void LoadConfigFileSettings()
    	
		/// <summary>
		/// This function verifies that the input timeout was positive otherwise
		/// it throws an aexception.
		/// </summary>
		/// <param name="timeout">The timeout to check.</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// When the timeout value is negative.
		/// </exception>
		private void					CheckTimeoutValue(TimeSpan timeout)
		{
			// Zero is allowed; only negative timeouts are rejected.
			if ( timeout < TimeSpan.Zero )
			{
				throw new ArgumentOutOfRangeException("WorkItemWaitTimeout", timeout, "Timeout cannot be less than zero");
			} // if ( timeout < TimeSpan.Zero )
		} // end private void CheckTimeoutValue(TimeSpan timeout)

		/// <summary>
		/// <p>Overrides the default implementation of ToString() and creates a more useful output.</p>
		/// </summary>
		/// <returns>A String representation of the current thread pool state.</returns>
		public override string		ToString()
		{
			// Timeouts and poll sleep are shown in seconds, so the default poll sleep appears as
			// 0.25.
			string					result = string.Format("ThreadPoolManager: Max Tasks={0};Ex Timeout={1};Wait Timeout={2};Poll Sleep={3};Queued={4};Active={5}", 
																		m_MaximumWorkerTasks,
																		m_ExceptionCallbackTimeout.TotalSeconds,
																		m_WorkTaskWaitTimeout.TotalSeconds,
																		m_WorkerCountPollSleep.TotalSeconds,
																		m_WorkerTaskCount,
																		m_ActiveTasks);
			return result;
		} // end public override string ToString()

	} // end public class ThreadPoolManager
} // end namespace ValreNex.Utilities
