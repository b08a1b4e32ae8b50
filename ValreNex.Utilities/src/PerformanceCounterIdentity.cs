namespace ValreNex.Utilities
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// Encapsulates the name of this process instance and provides a way
	/// to remove IONEEM from the name, if present, in order for various
	/// performance counters to have a consistent process name.  This is a
	/// singleton.
	/// </summary>
	public class PerformanceCounterIdentity
	{
		private static string s_InstanceName = null;
		private static bool s_Initialized = false;
		/// <summary>
		/// Guards both statics. Initialize and Reset change them only under this lock.
		/// </summary>
		private static object s_SyncLock = new object();

		private const string c_FallbackInstanceName = "";
		private const string c_RemovePrefix = "ION EEM ";

		//===============================================================
		// Constructor
		//===============================================================

		/// <summary>
		/// Used internally by the singleton.
		/// </summary>
		private PerformanceCounterIdentity()
		{
		}

		//===============================================================
		// Properties
		//===============================================================

		/// <summary>
		/// The name to be provided as a the <b>Instance</b> when creating a performance counter.
		/// Since <b>Process</b> is a system-defined performance counter category, that instance
		/// name should match the name displayed by TaskManager.  This property will return that
		/// instance name.
		/// </summary>
		public static string PerformanceCounterInstance
		{
			get
			{
				// If the lookup below throws, the fallback constant is returned instead.
				string retVal = c_FallbackInstanceName;
				lock (s_SyncLock)
				{
					try
					{
						// Until Initialize is called, the process name is looked up on every read
						// and never stored, so Initialized stays false.
						retVal = s_InstanceName == null ? GetDefaultInstanceName() : s_InstanceName;
					}
					catch
					{
						// Suppress any exceptions
					}
				}
				return retVal;
			}
		}

		/// <summary>
		/// A method to query whether or not the singleton has been initialized.
		/// The client can initialize the singleton or it will be automatically initialized
		/// to the default value when the PerformanceCounterInstance property is accessed.
		/// </summary>
		public static bool Initialized
		{
			get { return s_Initialized; }
		}

		//===============================================================
		// Method
		//===============================================================

		/// <summary>
		/// If the singleton has been initialized, return it to that state so 
		/// that it can be reinitialized.
		/// </summary>
		public static void Reset()
		{
			lock (s_SyncLock)
			{
				s_InstanceName = null;
				s_Initialized = false;
			}
		}

		/// <summary>
		/// A method to provide the instance name for performance counters.  If not
		/// called explicitly, the PerformanceCounterInstance property will initialize
		/// this singleton using it's default technique.
		/// </summary>
		public static void Initialize(string instanceName)
		{
			// Double-checked locking. The unlocked test skips the lock once initialized, and the
			// test inside the lock makes the first caller win. Later calls are ignored until
			// Reset.
			if (!s_Initialized)
			{
				lock (s_SyncLock)
				{
					if (!s_Initialized)
					{
						// A null instanceName throws NullReferenceException in CleanupName and
						// leaves the singleton uninitialized.
						s_InstanceName = CleanupName(instanceName);
						s_Initialized = true;
					}
				}
			}
		}

		private static string GetDefaultInstanceName()
		{
			// This method is not the typical implementation found in this application
			// so that we don't have a dependency on ionComponent.  We could introduce
			// that dependency here and provide a default instance name without relying
			// on the client to initialize our singleton, but we decided to stick with
			// the straight .Net solution.  This is equivalent, but relies on PerfMon
			// not changing it's nameing convention - however, that is highly unlikely
			// to occur - and using the default method is MUCH faster due to PerfMon Instance Info cache.
			Process thisProcess = Process.GetCurrentProcess();
			// ProcessName has no ".exe" extension, matching the instance names of the Process
			// counter category.
			return thisProcess.ProcessName;
		}

		private static string CleanupName(string name)
		{
			string retVal = name;

			// The prefix test ignores letter case. Only the prefix's length is cut from the
			// original, so the rest keeps its case.
			string testName = name.ToLower();
			if (testName.StartsWith(c_RemovePrefix.ToLower()))
			{
				retVal = name.Substring(c_RemovePrefix.Length);
			}

			return retVal;
		}
	}
}
