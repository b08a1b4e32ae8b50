using System;
using System.Collections;
using System.Diagnostics;

namespace ValreNex.Utilities
{

	/// <summary>
	/// The purpose of this module is to facilitate the capture of system
	/// performance data.  This module assumes that the counters have been
	/// defined already, but allow the caller to apply incremental and
	/// raw updates to the performance counters.
	///  
	/// Usage:
	/// <ul>
	///		<li>Create a subclass of PerformanceCounterDefinition</li>
	///		<li>Create a subclass of this class, passing an instance of your subclass
	///			of PerformanceCounterDefinition in to the constructor.</li>
	///		<li>Use the protected operator methods (e.g., Increment()) to update the
	///			various performance counters</li>
	///		<li>Access the performance counters safely when needed (e.g., update the
	///			display) through the public properties and methods.</li>
	///	</ul>
	///	
	/// Each user of the PerformanceCounterUpdate class has to supply a separate
	/// PerformanceCounterDefinition class.  However, it should only need to do
	/// that once per installation because the performance counters are shared
	/// between all users of this class (the performance counter definitions are
	/// the same).
	/// </summary>
	public abstract class PerformanceCounterUpdate
	{


		/// <summary>
		///	Create an initialize the performance counters as defined by the
		/// given definition
		/// </summary>
		/// <param name="definition">
		/// An instance of the performance counter definition customized to
		/// NCS or another process.
		/// </param>
		/// <exception cref="System.ArgumentNullException">
		/// If the definition parameter is null.
		/// </exception>
		protected PerformanceCounterUpdate(PerformanceCounterDefinition definition)
		{
			// A null definition is the only failure that escapes the constructor; every other
			// setup error is stored instead of thrown.
			if ( definition == null )
			{
				throw new ArgumentNullException("definition",
					"A valid performance counter definition subclass " +
					"is required.");
			}

			// Anything thrown from here on, including a missing category, is kept in
			// m_InitException. The object is therefore always constructed, and Available reports
			// whether setup succeeded.
			try
			{
				// This table is created before the subclass hook runs, so BeforeSetupCounters and
				// a later failed setup still find an empty table. SetupCounters replaces it with
				// one sized to the definition.
				m_Counters = new Hashtable(definition.Counters.Count);

				// Call methods to tell subclasses that we are going to set the
				// counters up; give them a chance to do whatever they need to 
				// do at this time.  Wrap the calls in try-catch so that we are
				// not in any danger from a subclass's implementation.
				CallBeforeSetupCounters();
				
				SetupCounters(definition.CategoryName, definition.Counters);
			} // end try
			catch ( Exception ex )
			{
				// From here on Available is false and every protected update method does nothing.
				// AfterSetupCounters still runs below, so a subclass must check Available itself.
				m_InitException = ex;
			} // end catch

			// Call methods to tell subclasses that we have set up the
			// counters and subclasses can access them.
			CallAfterSetupCounters();
			} // end protected PerformanceCounterUpdate(PerformanceCounterDefinition
		#region Attribute Fields

		/// <summary>
		/// The list of counters to be used for the current counting class.
		/// </summary>
		protected Hashtable				m_Counters;
		/// <summary>
		/// An exception that occured during initialization.
		/// </summary>
		protected Exception				m_InitException					= null;
		/// <summary>
		/// This holds the names of the counters that are defined by the
		/// counter define but could not be created by the counting class.
		/// </summary>
		protected string[]				m_UndefinedCounterNames			= new string[0];

		#endregion
		#region Attribute Properties

		/// <summary>
		/// This is the indexer for this class; it allows the caller to
		/// get a reference to specific counter.  
		/// </summary>
		public PerformanceCounter this[ string counterName ]
		{
			get
			{
				// The as-cast turns a missing key into null, which is reported as
				// ArgumentOutOfRangeException. Keys use default string equality, so counter names
				// are case-sensitive.
				PerformanceCounter pc = m_Counters[counterName] as PerformanceCounter;

				if ( pc == null )
				{
					throw new ArgumentOutOfRangeException("counterName",
						counterName, "No counter with that name exists.");
				}

				return pc;
			} // end get
		} // end this[ string counterName ]

		/// <summary>
		/// Retrieve an indication of the availability of the performance counter
		/// </summary>
		/// <value>true if the performance counter is available; false otherwise</value>
		public bool					Available
		{
			// Names missing from the category do not make this false. They are listed in
			// UndefinedCounterNames and never receive updates.
			get { return m_InitException == null; }
		} // end public bool Available

		/// <summary>
		/// If a performance counter either doesn't exist or can't be created
		/// this returns the exception that occurred.
		/// </summary>
		public Exception			InitializationException
		{
			get { return m_InitException; }
		} // end public Exception InitializationException

		/// <summary>
		/// Retrieve the names of the performance counters that are defined,
		/// by the performance counter define but are missing from (or could
		/// not be created in) the performance category. 
		/// </summary>
		/// <remarks>
		/// If this list is not empty, it may be that the caller has not 
		/// modified the code that uses both the PerformanceCounterUpdate class
		/// and the PerformanceCounterDefine class.  This can also indicate
		/// that a particular needed performance counter cannot be created
		/// (and,therefore, will never receive updates).
		/// </remarks>
		public string[]				UndefinedCounterNames
		{
			// This starts as an empty array and is only replaced when at least one name is
			// missing, so callers can iterate it without a null check.
			get { return m_UndefinedCounterNames; }
		} // end public string[] UndefinedCounterNames

		#endregion
		#region Attribute Methods

		/// <summary>
		/// This method determines the existence of a performance counter.
		/// </summary>
		/// <param name="counterName">The name of the item to locate</param>
		/// <returns>true if the indicated performance counter name exists.</returns>
		public bool					CounterExists(string counterName) 
		{
			// Hashtable.Contains throws ArgumentNullException for a null key, so the update
			// methods do not accept a null counter name.
			bool				counterExists = m_Counters.Contains(counterName);

			return counterExists;
		} // end public bool CounterExists(string counterName) 

		/// <summary>
		/// This function creates a text identifying the undefined performance
		/// counters, i.e., the performance counters that are defined by the
		/// performance counter define but could not be created in the
		/// performance category.
		/// </summary>
		/// <returns>
		/// A string listing the names of the performance counters.
		/// </returns>
		public string				ListUndefinedCounters()
		{
			string					undefList = string.Empty;

			// Read the list of undefined counter names and create a string
			// listing them.

			foreach ( string counterName in UndefinedCounterNames  )
			{
				// Each name is quoted and followed by a space: names A and B give "'A' 'B' ". With
				// no missing names the result is an empty string.
				undefList = undefList + "'" + counterName + "' ";
			} //  foreach ( string counterName in m_UndefinedCounterNames )

			return undefList;
		} // end public string ListUndefinedCounters()

		/// <summary>
		/// This returns a suitable message about the undefined performance
		/// counters.
		/// </summary>
		/// <returns>A message listing the undefined performance counters</returns>
		/// <see cref="PerformanceCounterUpdate.ListUndefinedCounters"/>
		public string				GetUndefinedCountersMessage()
		{
			// Retrieve the list of undefined counters as a string
			string					undefList = ListUndefinedCounters();

			// Build the message about the missing counters
			string					message = "The following performance counters are undefined and are not being updated: " + undefList;

			return message;
		} // end public string GetUndefinedCountersMessage()

		/// <summary>
		/// This increments a particular counter by one value.
		/// </summary>
		/// <param name="counterName">The name of the counter to increment</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// If the named counter can't be found.
		/// </exception>
		protected void				Increment(string counterName)
		{
			// Verify that parameters are valid
			if ( Available && CounterExists(counterName) )
			{
				// Retrieve the performance counter from the container
				PerformanceCounter	pc = this[counterName];

				// Increment the counter
				pc.Increment();
			} // if ( Available && CounterExists(counterName) )
		} // end protected void Increment(string counterName, string amount)

		/// <summary>
		/// This increments a particular counter by a given amount
		/// </summary>
		/// <param name="counterName">The name of the counter to increment</param>
		/// <param name="value">The amount to increment by</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// If the named counter can't be found.
		/// </exception>
		protected void				IncrementBy(string counterName, long value)
		{
			// Verify that the parameters are valid
			if ( Available && CounterExists(counterName) )
			{
				// Retrieve the performance counter from the container
				PerformanceCounter	pc = this[counterName];
				
				// Increment the counter
				pc.IncrementBy(value);
			} // end if ( Available && CounterExists(counterName) )
		} // end protected void IncrementBy(string counterName, string value)

		/// <summary>
		/// This decrements a particular performance counter by 1.
		/// </summary>
		/// <param name="counterName">The name of the counter to decrement</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// If the named counter can't be found.
		/// </exception>
		protected void				Decrement(string counterName)
		{
			// Verify that parameters are valid
			if ( Available && CounterExists(counterName) )
			{
				// Retrieve the performance counter from the container
				PerformanceCounter	pc = this[counterName];
				
				// Decrement the counter
				pc.Decrement();
			} // end if ( Available && CounterExists(counterName) )
		} // end protected void Decrement(string counterName)

		/// <summary>
		/// Directly sets a particular performance counter to a given value.
		/// </summary>
		/// <param name="counterName">The name of the counter</param>
		/// <param name="value">The value to set the counter to</param>
		/// <exception cref="ArgumentOutOfRangeException">
		/// If the named counter can't be found.
		/// </exception>
		protected void				RawValue(string counterName, long value)
		{
			// Verify that the parameters are valid
			if ( Available && CounterExists(counterName) )
			{
				// Retrieve the performance counter from the container
				PerformanceCounter	pc = this[counterName];

				// Update the performance counter
				pc.RawValue = value;
			} // end if ( Available && CounterExists(counterName) )
		} // end protected void RawValue(string counterName, string value)

		/// <summary>
		/// This function resets the performance counters to be ready for a
		/// new count.  This is useful because those counters that capture
		/// absolute counts do not retain their previous value.  This might
		/// cause a number to appear that is "stretched out" rather than
		/// representing this run.
		/// </summary>
		protected void				ResetCounters()
		{
			// Loop over the performance counters 
			foreach ( PerformanceCounter pc in m_Counters.Values )
			{
				// Set the value of the performance counter to zero
				pc.RawValue = 0;
			} // end foreach ( PerformanceCounter pc in m_Counters.Values )
		} // end protected void ResetCounters()

		/// <summary>
		/// This method creates the array of undefined counters visible
		/// to the users.
		/// </summary>
		/// <param name="counterNames">
		/// An ArrayList of the names of the undefined performance counters.
		/// </param>
		protected void				PublishUndefinedCounters(ArrayList counterNames)
		{
			// Create a list of names for users to check
			if ( counterNames.Count > 0 )
			{
				// The names are copied into a fresh array, so later changes to the caller's
				// ArrayList do not show through. An empty list leaves the previous array in place.
				m_UndefinedCounterNames = new string[ counterNames.Count ];
				counterNames.CopyTo(m_UndefinedCounterNames, 0);
			} // end if ( notInPc.Count > 0 )
			
		} // end protected void PublishUndefinedCounters(ArrayList counterNames)

		#region SetupCounters methods

		/// <summary>
		/// This is a callback function that allows subclasses to implement their own
		/// actions before the counters are set up.  One example would be
		/// to perform a "reset" of the performance counter category that is 
		/// accessed.
		/// </summary>
		protected virtual void		BeforeSetupCounters() {}

		/// <summary>
		/// This is a callback function that allows subclasses to implement their own
		/// actions after the counters are set up.  If this throws
		/// an exception, the counters will still be available for use.
		/// </summary>
		protected virtual void		AfterSetupCounters() {}

		/// <summary>
		/// This function calls BeforeSetupCounters in a protected manner so 
		/// that we don't risk running in a bad state due to a subclasses
		/// implementation
		/// </summary>
		private void				CallBeforeSetupCounters()
		{
			// Exceptions from the subclass hook are swallowed so they cannot stop the counters
			// from being bound.
			try
			{
				// Call to allow subclasses to do the right thing (e.g.,
				// perform category reset)
				BeforeSetupCounters();
			}
			catch {}
		} // end private void CallBeforeSetupCounters()
		
		/// <summary>
		/// This function calls AfterSetupCounters in a protected manner so 
		/// that we don't risk running in a bad state due to a subclasses
		/// implementation
		/// </summary>
		private void				CallAfterSetupCounters()
		{
			// These are swallowed as well; the counters already bound stay usable whatever the
			// hook does.
			try
			{
				// Call to allow subclasses to do the right thing
				AfterSetupCounters();
			}
			catch {}

		} // CallAfterSetupCounters()

		/// <summary>
		/// This function assigns the supplied named counters to the corresponding
		/// performance counters in the performance category.
		/// </summary>
		/// <param name="categoryName">The name of the category to assign to</param>
		/// <param name="counters">The list of counters to associate with that category.</param>
		/// <exception cref="Exception">
		/// If the counters can't be setup
		/// </exception>
		private void				SetupCounters(string categoryName, CounterCreationDataCollection counters)
		{
			// This variable holds the counter name during 
			// the loop where it's not otherwise available.
			string			counterName = string.Empty;

			// Get an ArrayList representation of undefined counters
			ArrayList		undefined = new ArrayList();;

			// Verify that the category exists.
			if( ! PerformanceCounterCategory.Exists(categoryName) )
			{
				string		message = "The performance category does not exist: " + categoryName;
				// This is raised outside the try below, so it reaches the constructor unwrapped.
				// This class only binds to an existing category and never creates it.
				throw new InvalidOperationException(message);
			} // if( ! PerformanceCounterCategory.Exists(categoryName) )

			// Bind to the existing category
			try
			{
				PerformanceCounterCategory		pcc = new PerformanceCounterCategory(categoryName);
				
				// Reset the performance counters
				m_Counters = new Hashtable(counters.Count);

				// Verify each performance counter in the category.
				for ( int index = 0; index < counters.Count; index++ )
				{
					CounterCreationData			entry = counters[index];
					// The name is kept in the outer variable so the error message below can name
					// the counter being processed when the failure happened.
					counterName = entry.CounterName;

					// Verify existence of target counter.  If it exists, create a
					// PerformanceCounter for the caller.
					if ( pcc.CounterExists(counterName) )
					{
						// The counter is bound on the local machine ("."), for the named counter
						// in this category.
						PerformanceCounter		pc = new PerformanceCounter(categoryName,
												counterName, PerformanceCounterIdentity.PerformanceCounterInstance, ".");
						// ReadOnly must be cleared before Increment, Decrement or RawValue can
						// write; a read-only counter rejects writes.
						pc.ReadOnly = false;
						
						// Hashtable.Add throws on a duplicate key. A definition that lists the
						// same name twice therefore fails the whole setup through the catch below.
						m_Counters.Add(counterName, pc);
					} // end if ( pcc.CounterExists(counterName) )
					else
					{
						// Note that this counter is missing
						undefined.Add(counterName);
					} // end else in if ( pcc.CounterExists(counterName) )
				} // end foreach counter
			
				// Clear any existing data from counters.
				ResetCounters();

				// Make the list of undefined counters available (to the user)
				PublishUndefinedCounters(undefined);
			}
			catch ( Exception ex )
			{
				string				message = string.Format("Error creating performance counter [{0}]: {1}", 
															 counterName, ex.Message);
				// Any failure after the category check is wrapped with the counter name. The name
				// is empty if the failure happened before the first counter was reached.
				throw new ApplicationException(message, ex);
			}
		} // end private void SetupCounters(string categoryName)
		#endregion SetupCounters methods
		#endregion Attribute Methods
	} // end public abstract class PerformanceCounterUpdate
} // end namespace ValreNex.Utilities
