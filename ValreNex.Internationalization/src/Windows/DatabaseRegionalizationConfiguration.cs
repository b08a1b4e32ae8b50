/*
 * Reads and writes the four regionalization settings as system property items of the
 * "Regionalization" module, keeping them in an InternationalizationConfiguration. The constructor
 * loads the item collection of the module's first category once, then copies the item values into
 * the configuration. ReadConfiguration later copies from that same in-memory collection again.
 * WriteConfiguration pushes the configuration back onto the items, saves them through the
 * properties factory and raises OnConfigurationChanged, which RegionalizationManager handles by
 * rereading and rebuilding its cultures.
 */
using System;
using System.Globalization;
using ValreNex.Business.EEMSystemProperties;
using ValreNex.Data.EntityFactories;

namespace ValreNex.Internationalization.Windows
{
	/// <summary>
	/// Summary description for DatabaseRegionalizationConfiguration.
	/// </summary>
	public class DatabaseRegionalizationConfiguration : IRegionalizationConfiguration
	{
		//
		// Configuration Items
		//
		public const string c_Culture = "Culture";
		public const string c_UICulture = "UICulture";
		public const string c_CurrencySymbol = "CurrencySymbol";
		public const string c_PrintPageSize = "PrintPageSize";

		public const string c_RegionalizationModuleDescription = "Regionalization";

		// For Compatibility
		private const string c_BooleanFalseAsStringInteger = "0";
		/// <summary>
		/// The integers "1" and "0" are accepted as Booleans on read, and Boolean values are
		/// written in that form.
		/// </summary>
		private const string c_BooleanTrueAsStringInteger = "1";

		private const string c_ConfigValueDoesNotExistErrorMessageFormat = "The configuration value for '{0}' did not exist " +
			"in System Properties.";
		private const string c_StringValueCannotBeNullOrEmptyErrorMessageFormat = "The value for the '{0}' property " +
			"cannot be null or empty.";
		private const string c_StringValueCannotBeNullErrorMessageFormat = "The value for the '{0}' property " +
			"cannot be null.";
		private const string c_ValueConversionFailureErrorMessageFormat = "Failed to convert the configuration value for " +
			"'{0}' to {1}.";

		/// <summary>
		/// The Configuration setter can replace this object, and later reads and writes then act on
		/// the new one.
		/// </summary>
		private InternationalizationConfiguration m_Configuration = null;
		
		/// <summary>
		/// Loaded once in the constructor. Reads and writes operate on these cached items, and only
		/// WriteConfiguration saves them back.
		/// </summary>
		private EEMConfigItemCollection m_ConfigItemCollection = null;
		private EEMSystemPropertiesFactory m_PropertiesFactory = null;

		/// <summary>
		/// Created on first use and reused for the module lookup and for the save.
		/// </summary>
		private EEMSystemPropertiesFactory PropertiesFactory
		{
			get
			{
				if(m_PropertiesFactory == null)
				{
					m_PropertiesFactory = EEMSystemPropertiesFactory.GetEEMSystemPropertiesFactory();
				}
				return m_PropertiesFactory;
			}
		}

		/// <summary>
		/// Order matters: the item collection must be loaded before any value can be looked up. A
		/// missing module or category, or any of the four keys being absent, makes construction
		/// throw ApplicationException.
		/// </summary>
		public DatabaseRegionalizationConfiguration()
		{
			m_Configuration = new InternationalizationConfiguration();
			// get the configitem collection

			InitializeConfigItemCollection();

			//loop through the configitems to get the fields we care about

			InitializeConfigProperties();

			ReadConfiguration();
		}

		public InternationalizationConfiguration Configuration
		{
			get
			{
				return m_Configuration;
			}
			set
			{
				m_Configuration = value;
			}
		}

		/// <summary>
		/// Values come from the cached items rather than a fresh query, and the existing
		/// configuration object is updated in place. A CurrentValue that is not a string becomes
		/// null.
		/// </summary>
		public void ReadConfiguration()
		{
			m_Configuration.Culture = GetStringValue(c_Culture);
			m_Configuration.UICulture = GetStringValue(c_UICulture);
			m_Configuration.CurrencySymbol = GetStringValue(c_CurrencySymbol);
			m_Configuration.PrintPageSize = GetStringValue(c_PrintPageSize);
		}

		/// <summary>
		/// Every key must exist, or GetConfigItem throws before anything is saved. Subscribers are
		/// notified only after SaveConfigItemValues returns.
		/// </summary>
		public void WriteConfiguration()
		{
			UpdateConfigItemValue(c_Culture, Configuration.Culture);
			UpdateConfigItemValue(c_UICulture, Configuration.UICulture);
			UpdateConfigItemValue(c_CurrencySymbol, Configuration.CurrencySymbol);
			UpdateConfigItemValue(c_PrintPageSize, Configuration.PrintPageSize);

			PropertiesFactory.SaveConfigItemValues(m_ConfigItemCollection);

			ConfigurationChanged();
		}

		/// <summary>
		/// Throws for both null and empty strings.
		/// </summary>
		private void CheckForUndefinedStringValue(string stringValue, string propertyDescription)
		{
			if(string.IsNullOrEmpty(stringValue))
			{
				string errorMessage = string.Format(c_StringValueCannotBeNullOrEmptyErrorMessageFormat,
					propertyDescription);
				throw new ApplicationException(errorMessage);
			}
		}

		/// <summary>
		/// Compares under the invariant culture while ignoring case, so "culture" matches
		/// "Culture".
		/// </summary>
		private bool AreStringsEqual(string firstString, string secondString)
		{
			bool ignoreCase = true;
			return string.Compare(firstString, secondString, ignoreCase, CultureInfo.InvariantCulture) == 0;
		}

		/// <summary>
		/// Returns the first item whose InstanceKey equals configKey, ignoring case. An item whose
		/// InstanceKey is not a string is compared as null and never matches the non-empty key. An
		/// empty key or no match throws.
		/// </summary>
		private EEMConfigItem GetConfigItem(string configKey)
		{
			if(string.IsNullOrEmpty(configKey))
			{
				throw new ArgumentException("The configuration key cannot be null or empty.", "configKey");
			}
            
			EEMConfigItem selectedConfiggItem = null;
			foreach(EEMConfigItem configItem in m_ConfigItemCollection)
			{
				string key = configItem.InstanceKey as string;
				bool isEqual = AreStringsEqual(configKey, key);
				if(isEqual)
				{
					selectedConfiggItem = configItem;
					break;
				}
			}
			if(selectedConfiggItem == null)
			{
				string errorMessage = string.Format(c_ConfigValueDoesNotExistErrorMessageFormat, configKey);
				throw new ApplicationException(errorMessage);
			}
			return selectedConfiggItem;
		}
        
		private string GetStringValue(string configKey)
		{
			EEMConfigItem configItem = GetConfigItem(configKey);
			string value = configItem.CurrentValue as string;
			return value;
		}
		/// <summary>
		/// Parses with int.TryParse, so "42" gives 42, while null, "" or "4.2" throws
		/// ApplicationException.
		/// </summary>
		private int GetIntValue(string configKey)
		{
			string stringValue = GetStringValue(configKey);
			int intValue;
			if (!int.TryParse(stringValue, out intValue))
			{
				string errorMessage = string.Format(c_ValueConversionFailureErrorMessageFormat, configKey, "an integer");
				throw new ApplicationException(errorMessage);
			}

			return intValue;
		}
		/// <summary>
		/// bool.TryParse accepts "true" or "false" in any case. Failing that, "1" gives true and
		/// "0" gives false, and anything else throws.
		/// </summary>
		private bool GetBoolValue(string configKey)
		{
			string stringValue = GetStringValue(configKey);
			bool boolValue;
			if (!bool.TryParse(stringValue, out boolValue))
			{
				if (AreStringsEqual(stringValue, c_BooleanTrueAsStringInteger))
				{
					boolValue = true;
				}
				else if (AreStringsEqual(stringValue, c_BooleanFalseAsStringInteger))
				{
					boolValue = false;
				}
				else
				{
					string errorMessage = string.Format(c_ValueConversionFailureErrorMessageFormat, configKey, "a Boolean");
					throw new ApplicationException(errorMessage);
				}
			}

			return boolValue;
		}

		/// <summary>
		/// Changes only the cached item; nothing is saved until WriteConfiguration calls
		/// SaveConfigItemValues.
		/// </summary>
		private void UpdateConfigItemValue(string configKey, string value)
		{
			EEMConfigItem configItem = GetConfigItem(configKey);
			configItem.CurrentValue = value;
		}
		private void UpdateConfigItemValue(string configKey, int value)
		{
			UpdateConfigItemValue(configKey, value.ToString());
		}
		private void UpdateConfigItemValue(string configKey, bool value)
		{
			// Written as "1" or "0", which GetBoolValue reads back.
			string stringValue = value ? c_BooleanTrueAsStringInteger : c_BooleanFalseAsStringInteger;
			UpdateConfigItemValue(configKey, stringValue);
		}

		/// <summary>
		/// Only the first category of the module is used. Any failure, including an empty category
		/// list, is rethrown as ApplicationException with the original as the inner exception.
		/// </summary>
		private void InitializeConfigItemCollection()
		{
			try
			{
				EEMModule regionalizationModule = PropertiesFactory.GetModule(c_RegionalizationModuleDescription);
				EEMConfigCategoryCollection categories = regionalizationModule.Categories;
				EEMConfigCategory category = categories[0];
				m_ConfigItemCollection = category.Items;
			}
			catch (Exception e)
			{
				throw new ApplicationException("An error occurred while attempting to load the Reporting configuration " +
					"settings from System Properties.", e);
			}
		}

		/// <summary>
		/// Performs the same four reads as ReadConfiguration.
		/// </summary>
		private void InitializeConfigProperties()
		{
			m_Configuration.Culture = GetStringValue(c_Culture);
			m_Configuration.UICulture = GetStringValue(c_UICulture);
			m_Configuration.CurrencySymbol = GetStringValue(c_CurrencySymbol);
			m_Configuration.PrintPageSize = GetStringValue(c_PrintPageSize);
		}

		/// <summary>
		/// Raised by WriteConfiguration after a save; handlers are invoked with no arguments.
		/// </summary>
		public event ConfigurationChangedHandler OnConfigurationChanged;

		protected virtual void ConfigurationChanged()
		{
			if (OnConfigurationChanged != null)
				OnConfigurationChanged();
		}
	}
}
