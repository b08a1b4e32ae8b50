using System.Configuration;
using System;


namespace ConfigurationManager.Framework.SharedTypes.Constants
{
	/// <summary>
	/// This structure defined the Constants which is used in Client Components
	/// </summary>
	public struct Constants
    {
        #region "Constants"


        /// <summary>
        /// These two are const, so their values are copied into calling assemblies at compile time.
        /// Changing one means rebuilding every assembly that uses it.
        /// </summary>
        public const int LOGICAL_DEVICE_SEED = 50000;
        public const int CUSTOM_MEASUREMENT_SEED = 10000;
        /// <summary>
        /// This field and the strings below are plain static fields, neither const nor readonly.
        /// Any code can reassign them, and the new value applies to the whole process.
        /// </summary>
        public static int ACCESS_LEVEL = 4;

        /// <summary>
        /// Colum name used for UserInterfaceType column in the SQL tables
        /// </summary>
        public static string USER_INTERFACE_TYPE_COL = "UserInterfaceType";

        /// <summary>
        /// Colum name used for DisplayName column in the SQL tables
        /// </summary>
        public static string DISPLAY_NAME_COL = "DisplayName";

        /// <summary>
        /// Colum name used for SystemName column in the SQL tables
        /// </summary>
        public static string SYSTEM_NAME_COL = "SystemName";        
    
        /// <summary>
        /// Colum name used for $MachineName$ column in the SQL tables
        /// </summary>
        public static string MACHINE_NAME_COL = "$MachineName$";        
        
        /// <summary>
        /// Colum name used for Name column in the SQL tables
        /// </summary>
        public static string NAME_COL = "Name";
        
        /// <summary>
        /// String for displaying unhandled exceptions
        /// </summary>
        public static string UNHANDLED_EXCEPTION = "CME00001";
        
        /// <summary>
        /// String for displaying Operation cancelled exceptions
        /// </summary>
        public static string OPERATION_CANCELED_EXCEPTION = "CME00002";

        /// <summary>
        /// Which project did the ConfigurationManager use as it's default?
        /// </summary>
        public static string DEFAULT_NAMESPACE = "IONEnterprise";

        /// <summary>
        /// SegmentEditionKeyName
        /// </summary>
        public static string CYMEVIASegmentEditionKeyName = "SolutionBuild";

        /// <summary>
        /// The whole string, including the suffix after the underscore, is the key. Lookups match
        /// only the exact text.
        /// </summary>
        public static string DEFAULT_DASHBOARD_KEY = "SystemDefaultDashboard_3A1C52A9-75C1-4545-8954-482C4C9CC921";

        public static string USER_DEFAULT_DASHBOARD_KEY = "UserDefaultDashboard";

        public static string IONE_SYSTEM_USER_ID = @"f4ff1a25-3c4d-42b7-9b11-f5d795ddb622";

        /// <summary>
        /// DEFAULT_DB_BACKUP_FOLDER_IN_ARCHIVE
        /// </summary>
        public static string DEFAULT_DB_BACKUP_FOLDER_IN_ARCHIVE = "Database_Backups";

        /// <summary>
        /// DEFAULT_ARCHIVE_DATA_FOLDER name
        /// </summary>
        public static string DEFAULT_ARCHIVE_DATA_FOLDER = @"Database\Archives\Data";

        /// <summary>
        /// Operating System Information Job Name
        /// </summary>
        public static string OsJobName = "Operating System Information";

        /// <summary>
        /// Operating System Information Attribute
        /// </summary>
        public static string OsAttributeOs = "OS";

        /// <summary>
        /// Operating System Information Attribute
        /// </summary>
        public static string OsAttributeServerName = "Server Name";

        /// <summary>
        /// Operating System Information Attribute
        /// </summary>
        public static string OsAttributeSqlVersion = "SQL Version";

        /// <summary>
        /// Operating System Information Attribute
        /// </summary>
        public static string OsAttributeSqlEdition = "SQL Edition";

        /// <summary>
        /// Operating System Information Attribute
        /// </summary>
        public static string OsAttributeSqlNameInstance = "SQL Server Name and Instance";

        /// <summary>
        /// Operating System Information Attribute
        /// </summary>
        public static string OsAttributeCymeviaInstallPath = "CYMEVIA Install Path";

        /// <summary>
        /// Operating System Information Attribute
        /// </summary>
        public static string OsAttributeHarddrive = "Hard Drives(s)";

        /// <summary>
        /// Product Information Job Name
        /// </summary>
        public static string ProductInfoJobName = "Product Information";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeProductName = "ProductName";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeFormalProductName = "FormalProductName";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeProdVersion = "ProductVersion";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeSp = "ServicePack";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeBuild = "Build";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeSpBuild = "SPBuild";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeCultureInfoName = "CultureInfoName";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeLangPackVersion = "LangPackVersion";

        /// <summary>
        /// Attribute that holds whether the install is distributed. SaveToArchiveOptions and
        /// SystemInformation carry the same flag as IsDistributedSystem.
        /// </summary>
        public static string ProductInfoAttributeIsDistributed = "IsDistributedSystem";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeSolutionBuild = "SolutionBuild";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeSetupType = "SetupType";

        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeToolVersion = "ToolVersion";
        
        /// <summary>
        /// Product Information Attribute
        /// </summary>
        public static string ProductInfoAttributeToolFileVersion = "ToolFileVersion";

        public static string IONE_SHORT_NAME = "IONE";
        public static string CYMEVIA_SHORT_NAME = "CYMEVIA";

        /// <summary>
        /// SystemInformation.InstallationType returns one of these two values. It returns
        /// Standalone whenever IsDistributedSystem is false.
        /// </summary>
        public static string InstallTypeDistributed = "Distributed";
        public static string InstallTypeStandalone = "Standalone";

        /// <summary>
        /// Stored as a double, so 8.1 and 8.10 are the same value. Comparing it with a
        /// System.Version needs a conversion.
        /// </summary>
        public static double FirstVersionWithEncryption = 8.1;

        public static string DefaultTempEncryptionFilename = "targetCymevia.key";
        public static string SourceEncryptionFileComponentName = "SourceEncryptionKeyFile";

        /// <summary>
        /// Names of the grouping modes and of the all-devices hierarchy. They are compared as plain
        /// strings.
        /// </summary>
        public static string c_NoGrouping = "NoGrouping";
        public static string c_GroupNameGrouping = "Group";
        public static string c_DeviceSiteGrouping = "Site";
        public static string c_DeviceTypeGrouping = "Type";
        public static string c_AllDevicesHierarchyName = "AllDevices";
        public static string UserGroupID = "GLOBALGROUP";

        #endregion

    }
}
