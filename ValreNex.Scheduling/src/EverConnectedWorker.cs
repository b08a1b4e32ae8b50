using System;
using System.Data.SqlClient;
using System.Threading;

namespace ValreNex.Scheduling
{
    /// <summary>
    /// This base class can be used for applications which poll a SQL Server database
    /// periodically and can not afford to fail just because the SQL Server is down
    /// temporarily. It provides automatic connection retry transparency to derived
    /// classes.
    /// 
    /// Derived classes are required to implement abstract methods, see below.
    /// </summary>
    public abstract class EverConnectedWorker: IDisposable
    {
        // --- member data ---

        // time to wait for the worker thread to execute queries and connection checks after
        // it has been told to stop
        static readonly TimeSpan cWaitForQueriesToComplete = TimeSpan.FromSeconds(30.0);
        
        // the following members hold the database connection and associated information
        protected SqlConnection m_Connection = null; // the connection, based on a connection string
        string	m_ConnectionString = null; // the connection string
        protected	bool	m_Connected = false; // if the connection is currently established, or not
        bool m_ReconnectedFailureAlreadyReported = false; // whether the current connection failure has already been reported

        // the following members deal with periodic polling and worker thread signalling
        ManualResetEvent	m_StopSignal = null; // used to signal the worker thread to stop polling
        ManualResetEvent	m_StopWorkerDoneSignal = null; // used to signal that the worker thread is done polling
        bool m_DebugMode = false; // used for debugging in the forground
        /// <summary>
        /// The wait starts after the previous scan finishes, so the real period is this interval
        /// plus the time a scan takes.
        /// </summary>
        protected TimeSpan m_PollingInterval = TimeSpan.Zero; // controls how often to poll the database
        /// <summary>
        /// This is incremented at the start of every Scan, including scans done through DebugScan,
        /// before any reconnect attempt.
        /// </summary>
        protected int m_ScanCount = 0; // number of scans that have been performed yet
        bool m_PollingAlreadyStarted = false; // prevents StartPolling() from being called twice on the same object
        
        /// <summary>
        /// Controls debugging in the forgound. If true, this prevents the polling thread from scanning.
        /// </summary>
        public bool DebugMode
        {
            get
            {
                return m_DebugMode;
            }
            set
            {
                m_DebugMode = value;
            }
        }
        
        // functions that derived classes are responsible for implementing

        /// <summary>
        /// This will be called after an attempt to re-establish the connection to the SQL Server database.
        /// The derived class should perform any post-connection set-up here, for example restarting
        /// database jobs, after checking whether the connection exists.
        /// </summary>
        /// <param name="initial">If this is the initial connect from the constructor (true)
        /// or a reconnect attempt later on (false).</param>
        protected abstract void PostStepAfterConnectionAttempt(bool initial);
        
        /// <summary>
        /// This is the periodically called scan function where action is supposed to be taken based
        /// on poking around in the database. If a derived class does not need to do anything while
        /// the connection is broken, it should use a check if the connection exists and do nothing
        /// in that case.
        /// </summary>
        protected abstract void ExecuteScanTask();

        /// <summary>
        /// The constructor should be called from a derived class as soon as the connection
        /// string(s) are known.
        /// </summary>
        /// <param name="connectionString">The connection string to be used.</param>
        protected EverConnectedWorker(string connectionString)
        {
            // make a note of the connection string to use the next time the connection is restored
            m_ConnectionString = connectionString;
            // attempt to establish the initial connection
            Connect(true);

            // perform post-connection actions after the initial connection attempt
            PostStepAfterConnectionAttempt(true);
        }

        /// <summary>
        /// This is called by derived classes to start a thread which polls the database periodically.
        /// </summary>
        /// <param name="pollingInterval">The interval in which to poll the database.</param>
        protected void StartPolling(TimeSpan pollingInterval)
        {
			if (m_PollingAlreadyStarted)
				throw new InvalidOperationException("Polling has already started.");

            // The flag is set before anything else, so a second call throws even if the first one
            // went on to fail.
            m_PollingAlreadyStarted = true;
            // create the signal used to tell the worker thread to cease polling
            m_StopSignal = new ManualResetEvent(false);

            // make a note of the scanning interval
            m_PollingInterval = pollingInterval;

            // start the polling loop in a separate thread
            new Thread(new ThreadStart(PollingLoop)).Start();
        }


        void PollingLoop()
        {
            // Poll the database until we are told to cease polling.
            while (true)
            {
                try
                {
                    // wait for the specified timeout until it is time to scan
                    // and check whether we are being asked to stop polling
                    // SAFETY: These checks, and everything that follows, must be enclosed within a
                    // try/catch block to prevent an exception in here from canceling all scanning
                    // due to the unhandled exception.
                    if (m_StopSignal.WaitOne(m_PollingInterval, true))
                    {
                        // we have been told to cease polling
                        m_StopSignal.Close();
                        // Dispose creates this event before it sets the stop signal, so it exists
                        // by the time the thread gets here.
                        try
                        {
                            if(!m_StopWorkerDoneSignal.Set())
                            {
                            }
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                        // This is the only exit from the loop, and it ends the worker thread.
                        return;
                    }

                    // DebugMode only suppresses scanning. The thread still waits and still obeys
                    // the stop signal.
                    if(!DebugMode)
                    {
                        // scan and take action
                        Scan();
                    }
                }
                catch (Exception Ex)
                {
                    string s = Ex.Message;
                }
            }
        }

        /// <summary>
        /// The finalizer calls Dispose() to provide defense-in-depth
        /// against failure of the parent class to call Dispose explicetly.
        /// </summary>
        ~EverConnectedWorker()
        {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// Each call builds a new SqlConnection from the stored string. On failure m_Connection is
        /// left null and m_Connected keeps its previous value. The initial flag is only passed
        /// through to the report.
        /// </summary>
        void Connect(bool initial)
        {
            // connect to the database server
            m_Connection = new SqlConnection(m_ConnectionString);
            try
            {
                m_Connection.Open();
                m_Connected = true;
                // Clearing this lets the next outage be reported once again.
                m_ReconnectedFailureAlreadyReported = false;
            }
            catch (Exception B)
            {
                // clean up a connection that failed to open
                m_Connection.Dispose();
                // Nulling the field makes Dispose skip a connection that is already disposed.
                m_Connection = null;

                // report connection failure only once until the connection has been established again
                if (!m_ReconnectedFailureAlreadyReported)
                {
                    // remove passwords from the connection string for personal information security
                    string[] strings = m_ConnectionString.Split(new char[] {';'});
                    string ValidatedConnectionString = "";
                    foreach (string Str in strings)
                    {
                        // The match ignores case and looks anywhere in the segment, key or value,
                        // so any segment mentioning "password" or "pwd" is dropped from the
                        // report.
                        if(!Str.ToLower().Contains("password") && !Str.ToLower().Contains("pwd"))
                        {
                            ValidatedConnectionString += Str + "; ";
                        }
                    }
                    // Each kept segment was given a trailing "; ", so the last two characters are
                    // trimmed. For example "Server=a;Pwd=x;Database=b" keeps "Server=a;
                    // Database=b; " and becomes "Server=a; Database=b".
                    ValidatedConnectionString = ValidatedConnectionString.Remove(ValidatedConnectionString.Length-2, 2);
                    
                    // finally get the message out
                    Utilities.ReportConnectionFailure(ValidatedConnectionString, B, initial);
                    // While this stays true, later failed retries on each scan stay silent. It is
                    // cleared only by a successful Open.
                    m_ReconnectedFailureAlreadyReported = true;
                }

            }

        }

        /// <summary>
        /// The finalizer path passes false and does nothing, so the worker thread is stopped and
        /// the connection released only by an explicit Dispose().
        /// </summary>
        void Dispose(bool explicitDispose)
        {
            if (explicitDispose)
            {
                // In DebugMode there is no stop handshake with the worker thread; only the
                // connection below is released.
                if (!DebugMode && m_StopSignal != null && m_StopWorkerDoneSignal == null)
                {
                    // create the signal used by the worker thread to tell us that it is done polling
                    m_StopWorkerDoneSignal = new ManualResetEvent(false);

                    // signal the worker thread that it should cease polling
                    if (m_StopSignal.Set())
                    {
                        // wait for the worker thread to really cease polling
                        m_StopWorkerDoneSignal.WaitOne(cWaitForQueriesToComplete, true);
                    }

                    // close "WorkerDone" signalling machanism
                    m_StopWorkerDoneSignal.Close();
                }

                if (m_Connection != null)
                {
                    m_Connection.Dispose();
                    m_Connection = null;
                }
            }
        }

        public void Dispose()
        {
            // Call explicit dispose method
            Dispose(true);

            // Take yourself off the Finalization queue
            // to prevent double the Finalization processing.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The reconnect happens before ExecuteScanTask so the task sees a freshly restored
        /// connection. PostStepAfterConnectionAttempt runs even when the reconnect failed, so it
        /// has to check m_Connected itself.
        /// </summary>
        void Scan()
        {
            // increment scan counter
            m_ScanCount ++;

            // attempt re-connection if it is time and we are disconnected
            if (!m_Connected && IsTimeToTryRestoreConnection())
            {
                // reconnect to the database server
                Connect(false);

                // perform post-connection actions after the reconnection attempt
                PostStepAfterConnectionAttempt(false);
            }

            // Perform scan. This is one call into a function of the derived class.
            // The derived class is free to decide whether it really needs the 
            // connection at all, or whether it needs any action at all based
            // on the doings in the database, or not.
            ExecuteScanTask();            
            
            // update instrumentation
            UpdateInstrumentation();
        }

        /// <summary>
        /// This function can be used in DebugMode for scanning. Set "DebugMode=true" on the instantiated object, then use this function on it for scanning.
        /// </summary>
        public void DebugScan()
        {
            // Perform scan. This is one call into a function of the derived class.
            // The derived class is free to decide whether it really needs the 
            // connection at all, or whether it needs any action at all based
            // on the doings in the database, or not.
            Scan();
        }

        /// <summary>
        /// This can be overridden to update instrumented scan variables, for example.
        /// </summary>
        protected virtual void UpdateInstrumentation()
        {
        }

        /// <summary>
        /// This can be overridden to have a more complicated retry cycle
        /// time calculation than a simple fixed time.
        /// </summary>
        /// <returns>Returns true if it is time to try re-connecting.</returns>
        protected virtual bool IsTimeToTryRestoreConnection()
        {
            // By default a reconnect is tried on every scan, that is, once per polling interval.
            return true;
        }
    }
}
