namespace ValreNex.Utilities
{
	using System;
	using System.Data.SqlClient;
	using System.Diagnostics;

	/// <summary>
	/// Provides a method of registering performance counters with the system using
	/// an instance of a <see cref="PerformanceCounterDefinition"/> object.
	/// </summary>
	public class PerformanceCounterRegistrar
	{
		private PerformanceCounterDefinition m_Definition;

		/// <summary>
		/// Public constructor used to create an instance of the object and prepare it
		/// to perform the installation of performance counters.
		/// </summary>
		/// <param name="definition">A <see cref="PerformanceCounterDefinition"/> object that
		/// identifies the custom performance counters to be installed.</param>
		public PerformanceCounterRegistrar(PerformanceCounterDefinition definition)
		{
			#region Parameter Validation
			if (definition == null)
			{
				throw new ArgumentNullException("definition", "PerformanceCounterDefinition cannot be null.");
			}
			#endregion

			m_Definition = definition;
		}

		/// <summary>
		/// Property used to specify whether the custom performance counters 
		/// defined category is currently defined.
		/// </summary>
		public bool IsCategoryDefined
		{
			get
			{
				return m_Definition.IsCategoryDefined;
			}
		}

		/// <summary>
		/// Property used to specify the number of custom performance counters defined
		/// in the definition category.
		/// </summary>
		public int NumberOfCounters
		{
			get
			{
				return m_Definition.Counters.Count;
			}
		}

		/// <summary>
		/// Property that returns the current instance of the <see cref="PerformanceCounterDefinition"/>
		/// object, which defines the custom performance counters.
		/// </summary>
		public PerformanceCounterDefinition Definition
		{
			get
			{
				return m_Definition;
			}
		}

		/// <summary>
		/// Method that is used to register performance counters, after the definition is
		/// created and populated.
		/// </summary>
		public void Register()
		{
			try
			{
				// Order matters. PerformanceCounterCategory.Create throws if the category already
				// exists, so it is deleted first. If creation then fails, the category stays
				// deleted.
				RemovePerformanceCategory(); // Delete the existing category, if it exists.
				CreatePerformanceCategory(); // Create the category and its counters.
			}
			catch (Exception e)
			{
				string message = string.Format("Failed to register performance category '{0}': {1}",
											   m_Definition.CategoryName,
											   e.Message);
				// Any failure is rewrapped with the category name. This includes lacking the
				// administrative rights that creating or deleting a category requires.
				throw new ApplicationException(message, e);
			}
		}

		/// <summary>
		/// Instance method to remove the custom performance counters using information 
		/// about the definition, so that it can be redefined with new values.
		/// </summary>
		public virtual void RemovePerformanceCategory()
		{
			if (m_Definition.IsCategoryDefined)
			{
				RemovePerformanceCategory(m_Definition.CategoryName);
			}
		}

		/// <summary>
		/// Static method to remove a specified performance counter category from the Windows system.
		/// </summary>
		/// <param name="categoryName">Name of the category.</param>
		public static void RemovePerformanceCategory(string categoryName)
		{
			// Delete throws for a category that does not exist. The instance overload checks
			// first.
			PerformanceCounterCategory.Delete(categoryName);
		}

		/// <summary>
		/// Public method to create a new category using information from our definition.
		/// </summary>
		public virtual void CreatePerformanceCategory()
		{
			// With no counters nothing is created, so Register on an empty definition only removes
			// the category.
			if (m_Definition.Counters.Count > 0)
			{
				PerformanceCounterCategory delete = null;
				delete = PerformanceCounterCategory.Create(m_Definition.CategoryName,
					m_Definition.CategoryHelp, PerformanceCounterCategoryType.Unknown, m_Definition.Counters);
				if (delete == null)
				{
					throw new ApplicationException("Could not create category: " + m_Definition.CategoryName);
				}
			}
		}

		/// <summary>
		/// Used to verify whether the installed categroy contains the same number of
		/// counters as specified in the definition.  Used by the service to indicate
		/// that the counters need to be re-installed.
		/// </summary>
		/// <returns></returns>
		public virtual bool Validate()
		{
			// An undefined category is invalid without further checks.
			bool isValid = IsCategoryDefined;
			if (isValid)
			{
				PerformanceCounterCategory category = new PerformanceCounterCategory(m_Definition.CategoryName);

				// Only the defined counter names are checked. Installed counters that are no
				// longer defined do not make the category invalid.
				foreach (CounterCreationData c in m_Definition.Counters)
				{
					if (!category.CounterExists(c.CounterName))
					{
						isValid = false;
						break;
					}
				}
			}
			return isValid;
		}
	}
}
