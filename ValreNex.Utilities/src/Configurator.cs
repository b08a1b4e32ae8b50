namespace ValreNex.Utilities
{
	using System;

	/// <summary>
	/// Summary description for Configurator.
	/// </summary>
	public class Configurator
	{
		/// <summary>
		/// An int default is not a string, so this binds to the overload taking units and an object
		/// default, not the one taking a range.
		/// </summary>
		[ConfigurationKey(c_ConfigKey_DefaultCommandTimeout,
			"Default command timeout. While intended for global use, many components predate this configuration setting.",
			ConfigurationKeyType.Integer,
			"seconds",
			c_Default_DefaultCommandTimeout_seconds)]
		private const string c_ConfigKey_DefaultCommandTimeout = "DefaultCommandTimeout";
		private const int c_Default_DefaultCommandTimeout_seconds = 60;

		/// <summary>
		/// Every static method below delegates to this single instance.
		/// </summary>
		private static readonly ValreNex.Configuration.Configurator s_Configurator;
		static Configurator()
		{
			try
			{
				// Failure is traced and rethrown, so the type initializer fails. From then on,
				// every use of this class throws TypeInitializationException for the life of the
				// app domain.
				s_Configurator = new Configuration.Configurator();
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine("Could not load Configuration.Configurator: " + ex.Message);
				throw;
			}
		}

		/// <summary>
		/// The application-level app.config entry section name.
		/// </summary>
		public const string AppConfigSection = "AppConfig";

		/// <summary>
		/// Gets the configuration value for a specified key out of the "AppConfig" section of the App.Config.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The configuration value.</returns>
		/// <exception cref="T:System.ApplicationException">The configuration item was not found or some
		/// other exception occurred while trying to read it.</exception>
		public static string GetAppConfig(string key)
		{
			return Configurator.GetValue(AppConfigSection, key);
		}

		/// <summary>
		/// Gets the configuration value for a specified key out of the "AppConfig" section of the App.Config.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The default value to use if the value can't be found or is empty.</param>
		/// <returns>The configuration value, or the default value.</returns>
		public static string GetAppConfig(string key, string defaultValue)
		{
			string retVal = defaultValue;

			try
			{
				// Only ApplicationException is caught. Any other exception type reaches the
				// caller.
				retVal = Configurator.GetAppConfig(key);
			}
			catch (System.ApplicationException)
			{
				retVal = defaultValue;
			}

			// A value that comes back null or empty also falls back to the default.
			if (string.IsNullOrEmpty(retVal))
			{
				retVal = defaultValue;
			}

			return retVal;
		}

		/// <summary>
		/// Gets the connection string for the specified database.
		/// </summary>
		/// <param name="databaseName">Database name.</param>
		/// <returns>A connection string.</returns>
		/// <exception cref="T:System.ApplicationException">Explains what configuration setting was not found.</exception>
		public static string GetConnectionString(string databaseName)
		{
			return s_Configurator.GetConnectionString(databaseName);
		}

		/// <summary>
		/// Gets the timeout, in seconds, for the specified database.
		/// </summary>
		/// <param name="databaseName">Database name.</param>
		/// <returns>The timeout in seconds.</returns>
		/// <exception cref="T:System.ApplicationException">Explains what configuration setting was not found.</exception>
		public static int GetTimeoutSeconds(string databaseName)
		{
			return s_Configurator.GetTimeoutSeconds(databaseName);
		}

		/// <summary>
		/// Gets the configuration value for a key out of the specified section of the App.Config.
		/// </summary>
		/// <param name="sectionName">Name of the section.</param>
		/// <param name="key">The key.</param>
		/// <returns>The configuration value.</returns>
		/// <exception cref="T:System.ApplicationException">The configuration item was not found or some
		/// other exception occurred while trying to read it.</exception>
		public static string GetValue(string sectionName, string key)
		{
			return s_Configurator.GetValue(sectionName, key);
		}

		/// <summary>
		/// Gets the configuration value for a key out of the specified section of the App.Config.
		/// </summary>
		/// <param name="sectionName">Name of the section.</param>
		/// <param name="key">The key.</param>
		/// <param name="throwIfMissing">Throw if the specified key does not exist.</param>
		/// <returns>The configuration value.</returns>
		/// <exception cref="T:System.ApplicationException">The configuration item was not found or some
		/// other exception occurred while trying to read it.</exception>
		public static string GetValue(string sectionName, string key, bool throwIfMissing)
		{
			return s_Configurator.GetValue(sectionName, key, throwIfMissing);
		}

		/// <summary>
		/// Gets the 32-bit integer for the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The corresponding integer.</returns>
		public static int GetInt32(string key)
		{
			// All typed getters read only the AppConfig section. Use GetValue for other sections.
			return s_Configurator.GetInt32(AppConfigSection, key);
		}

		/// <summary>
		/// Gets the 32-bit integer for the specified key.  If the requested key does not exist, the
		/// default is returned.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The value to return if the key does not exist.</param>
		/// <returns>The corresponding integer.</returns>
		public static int GetInt32(string key, int defaultValue)
		{
			return s_Configurator.GetInt32(AppConfigSection, key, defaultValue);
		}

		/// <summary>
		/// Gets the 64-bit integer for the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The corresponding long.</returns>
		public static long GetInt64(string key)
		{
			return s_Configurator.GetInt64(AppConfigSection, key);
		}

		/// <summary>
		/// Gets the 64-bit integer for the specified key.  If the requested key does not exist, the
		/// default is returned.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The value to return if the key does not exist.</param>
		/// <returns>The corresponding long.</returns>
		public static long GetInt64(string key, long defaultValue)
		{
			return s_Configurator.GetInt64(AppConfigSection, key, defaultValue);
		}

		/// <summary>
		/// Gets the Boolean value for the specified key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The corresponding Boolean.</returns>
		public static bool GetBool(string key)
		{
			return s_Configurator.GetBool(AppConfigSection, key);
		}

		/// <summary>
		/// Gets the Boolean value for the specified key.  If the requested key does not exist, the
		/// default is returned.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <param name="defaultValue">The value to return if the key does not exist.</param>
		/// <returns>The corresponding Boolean.</returns>
		public static bool GetBool(string key, bool defaultValue)
		{
			return s_Configurator.GetBool(AppConfigSection, key, defaultValue);
		}

		/// <summary>
		/// Gets the default command timeout for connecting to the database.  Gets the value from config file setting
		/// defined by c_ConfigKey_DefaultCommandTimeout.
		/// </summary>
		/// <returns>The command timeout.</returns>
		public static int GetDefaultCommandTimeout()
		{
			int commandTimeout = c_Default_DefaultCommandTimeout_seconds;

			int valueFromConfigFile = GetInt32(c_ConfigKey_DefaultCommandTimeout, c_Default_DefaultCommandTimeout_seconds);
			// Negative values are ignored in favour of the 60-second default, while zero passes.
			// For example, -5 gives 60, 0 gives 0 and 120 gives 120.
			if (valueFromConfigFile >= 0)
			{
				commandTimeout = valueFromConfigFile;
			}

			return commandTimeout;
		}
	}
}
