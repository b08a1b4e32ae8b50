namespace ValreNex.Utilities
{
	using System.Diagnostics;

	/// <summary>
	/// An abstract class that is used as the base class for applications that need to declare
	/// performance counters used by the application.
	/// </summary>
	/// <remarks>The derived class should define in its constructor the category name and add counters
	/// to the CounterCreationDataCollection that will be exposed via the Counters property.</remarks>
	public abstract class PerformanceCounterDefinition
	{
		private string m_CategoryName;
		private CounterCreationDataCollection m_Counters;

		//===============================================================
		// Constructor
		//===============================================================

		/// <summary>
		/// The constructor, to be called by derived classes.
		/// </summary>
		/// <param name="categoryName">The performance counter category.</param>
		protected PerformanceCounterDefinition(string categoryName)
		{
			#region Parameter Validation
			// Both checks run before the override below is called, so the override can rely on
			// CategoryName.
			if (categoryName == null)
			{
				throw new System.ArgumentNullException("categoryName", "The category name cannot be null.");
			}

			if (categoryName.Length <= 0)
			{
				throw new System.ArgumentException("The category name cannot be an empty string.", "categoryName");
			}
			#endregion

			m_CategoryName = categoryName;
			// This virtual call runs before the derived constructor body. The override must not
			// use fields that constructor sets, because it sees them at their defaults.
			m_Counters = GetCounterCreationData();

			#region Post Condition Validation
			// Make sure the derived class's override of this method did not return null
			if (m_Counters == null)
			{
				// Rejecting null lets Counters and every reader of Counters.Count assume a
				// collection exists.
				throw new System.InvalidOperationException("GetCounterCreationData must not return null");
			}
			#endregion
		}


		//===============================================================
		// Properties
		//===============================================================

		/// <summary>
		/// The name of the category with which these counters are associated.
		/// </summary>
		public string CategoryName
		{
			get
			{
				return m_CategoryName;
			}
		}

		/// <summary>
		/// Specifies whether this category is defined on the current system.
		/// </summary>
		public bool IsCategoryDefined
		{
			get
			{
				// Queries the system on every read; the result is not cached.
				return PerformanceCounterCategory.Exists(m_CategoryName);
			}
		}

		/// <summary>
		/// Returns the help description for this performance counter category.
		/// </summary>
		public string CategoryHelp
		{
			get
			{
				return GetCategoryHelp();
			}
		}

		/// <summary>
		/// The collection of performance counters for the associated category.
		/// </summary>
		public CounterCreationDataCollection Counters
		{
			get
			{
				return m_Counters;
			}
		}

		//===============================================================
		// Methods
		//===============================================================

		/// <summary>
		/// Derived implementors should override this method to return help text for the
		/// performance counter category.  The base class implementation of the method
		/// returns a standard string that should be modified to a more specific value by the
		/// derived implementation.
		/// </summary>
		/// <returns></returns>
		protected virtual string GetCategoryHelp()
		{
			// This text becomes the category help when the registrar creates the category.
			return "Performance counters for " + m_CategoryName;
		}

		/// <summary>
		/// Derived implementors should override this method to return the
		/// collection of defined performance counters in this category.
		/// </summary>
		/// <returns>A collection of performance counter objects.</returns>
		protected abstract CounterCreationDataCollection GetCounterCreationData();
	}
}
