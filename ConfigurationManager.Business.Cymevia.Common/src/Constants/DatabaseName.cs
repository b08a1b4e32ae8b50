/*
 * String constants for database names, so callers can use one shared spelling instead of repeating
 * literals.
 */
namespace ConfigurationManager.Business.Cymevia.Common.Constants
{
    /// <summary>
    /// All members are const, so their values are compiled into each calling assembly; changing one
    /// takes effect there only after that caller is rebuilt.
    /// </summary>
    public class DatabaseName
    {
        public const string ApplicationModules = "ApplicationModules";
        public const string IonData = "ION_Data";
        public const string IonNetwork = "ION_Network";
        /// <summary>
        /// Each Alt member is a second spelling next to the member above it, without the underscore
        /// or with the words joined.
        /// </summary>
        public const string IonNetworkAlt = "IONNetwork";
        public const string SystemLog = "ION_SystemLog";
        public const string SystemLogAlt = "SystemLog";
        public const string IonDatabase = "ION_Database";
        public const string IonDatabaseAlt = "IONDatabase";
        public const string Eem = "EEM_Database";
        public const string Internationalization = "Internationalization";
        public const string Configuration = "Configuration";
        public const string Diagnostic = "Diagnostic";
        public const string ApplicationFramework = "ApplicationFramework";
        public const string AlarmConfigurationStore = "AlarmConfigurationStore";
        public const string SourceStore = "SourceStore";
        public const string Metadata = "Metadata";
        public const string SystemConfiguration = "SystemConfiguration";
        public const string Inventory = "Inventory";
        public const string DataStore = "DataStore";
        public const string AddressStore = "AddressStore";
        public const string DataSourceBus = "DataSourceBus";
        public const string IonRegisterMap = "IONRegisterMap";
        public const string MeasurementStore = "MeasurementStore";
        /// <summary>
        /// Unlike the other prefixed names, this has no Alt form here.
        /// </summary>
        public const string IncidentLog = "ION_IncidentLog";
        public const string Notification = "NotificationDatabase";
    }
    
}
