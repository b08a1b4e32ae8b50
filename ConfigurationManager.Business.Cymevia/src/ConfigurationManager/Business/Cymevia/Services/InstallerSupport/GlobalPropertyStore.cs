/*
 * Holds the settings shared between installation steps as typed properties and converts them to
 * and from one InstallGlobal XElement, with one attribute per value. SetValueByXml, which the XML
 * constructor also runs, reads attributes into properties, keeps the current value when an
 * attribute is absent, and decrypts the password and connection-string attributes when told the
 * input is encrypted. ExportGlobalToXml, reached through GlobalElement and GlobalEncrypted, writes
 * the values back: custom dictionary entries first, then the named attributes, plus derived ones
 * such as split server and instance names, machine names and operating-system details queried
 * through WMI. Several setters raise GlobalPropChangedEvent only when the value really changes,
 * wrapping the property name and new value in an XElement. Neither path is read-only: export fills
 * in report-server, virtual-dir and OS properties, and import rebuilds server strings from their
 * split parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;


using System.Globalization;
using System.Management;
using Installer.InstallerUtil;
using System.Xml;
using System.Runtime.InteropServices;
using System.Net.NetworkInformation;

using System.Net;

namespace ConfigurationManager.Business.Cymevia.Services.InstallerSupport
{
    /// <summary>
    /// Contains all the global variables used in MeasurementSuite setup
    /// </summary>
    /// <remarks>This collection should only contain entries that are global to 
    /// the MeasurementSuite installation.  Current storage here should be reserved
    /// to a variable used by more than one installation step</remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "We need to have many nonspecific global properties in here")]    
    public class GlobalPropertyStore
    {
        /// <summary>
        /// Backing store for CustomPropertiesDictionary. It is created once in the parameterless
        /// constructor, and the XML constructor chains to that one, so code in this class never
        /// sees it null. Import adds the attributes whose names start with Custom_, keeping the
        /// prefix in the key. Export copies every entry back as an attribute before the named
        /// attributes are written.
        /// </summary>
        private Dictionary<string, string> _customPropertiesDictionaryPriv;

        /// <summary>
        /// Raised to indicate a global property changed
        /// </summary>
        public event EventHandler<XElementArgs> GlobalPropChangedEvent;

        /// <summary>
        /// CustomPropertiesDictionary
        /// </summary>
        /// <remarks>Used for legacy utilities (ie: CLI and old DLLs) to pass in values</remarks>
        public Dictionary<string, string> CustomPropertiesDictionary
        {
            get
            {
                // Returns the live dictionary, not a copy. Entries callers add or change are
                // written as same-named attributes by the next export. With no setter, the
                // instance is always the one made by the constructor.
                return _customPropertiesDictionaryPriv;
            }
        }
        #region Global Properties ported over from legacy IMT

        /// <summary>
        /// Raises no change event. On export the written globalAction attribute can differ from
        /// this property: a non-empty GlobalUpgradeFromRegKey writes Upgrade, and a Backup or
        /// Restore setup type writes Backup or Restore. On import an explicit globalAction
        /// attribute overrides those computed defaults.
        /// </summary>
        public string GlobalAction { get; set; }

        // From the Install.cs
        /// <summary>
        /// GlobalSetupPath
        /// </summary>
        public string GlobalSetupPath { get; set; }

        /// <summary>
        /// GlobalProductGuid
        /// </summary>
        public string GlobalProductGuid { get; set; }

        /// <summary>
        /// GlobalWindowsInstallerGuids
        /// </summary>
        /// <remarks>Comma deliminated list of product guids saved by various components.  Needed to uninstall the windows installer component</remarks>
        public string GlobalWindowsInstallerGuids { get; set; }

        /// <summary>
        /// GlobalPublisher
        /// </summary>
        public string GlobalPublisher { get; set; }

        /// <summary>
        /// GlobalUrlInfoAbout
        /// </summary>
        public Uri GlobalUrlInfoAbout { get; set; }

        /// <summary>
        /// GlobalDisplayVersion
        /// </summary>
        public string GlobalDisplayVersion { get; set; }

        /// <summary>
        /// GlobalInstallProductName
        /// </summary>
        public string GlobalInstallProductName { get; set; }

        /// <summary>
        /// GlobalPreviousInstallProductName
        /// </summary>
        public string GlobalPreviousInstallProductName { get; set; }

        /// <summary>
        /// GlobalNetworkShareName
        /// </summary>
        public string GlobalNetworkShareName { get; set; }

        /// <summary>
        /// GlobalValidUpgradeGuids
        /// </summary>
        public string GlobalValidUpgradeGuids { get; set; }

        /// <summary>
        /// GlobalValidUpgradeVersions
        /// </summary>
        public string GlobalValidUpgradeVersions { get; set; }

        /// <summary>
        /// GlobalValidUpgradeServicePacks
        /// </summary>
        public string GlobalValidUpgradeServicePacks { get; set; }

        /// <summary>
        /// GlobalValidUpgradeServicePack - only used to make sure that the service pack version gets displayed to the user
        /// </summary>
        public string GlobalValidUpgradeServicePack { get; set; }

        /// <summary>
        /// GlobalIgnoreServicePackCheck
        /// </summary>
        public string GlobalIgnoreServicePackCheck { get; set; }

        /// <summary>
        /// GlobalInvalidUpgradeVersions
        /// </summary>
        public string GlobalInvalidUpgradeVersions { get; set; }

        /// <summary>
        /// GlobalInvalidUpgradeGuids
        /// </summary>
        public string GlobalInvalidUpgradeGuids { get; set; }

        /// <summary>
        /// GlobalUpgradeFromVersion
        /// </summary>
        public string GlobalUpgradeFromVersion { get; set; }

        /// <summary>
        /// GlobalUpgradeFromRegKey
        /// </summary>
        public string GlobalUpgradeFromRegKey { get; set; }

        /// <summary>
        /// GlobalUpgradeLangPackGuid
        /// </summary>
        public string GlobalUpgradeLangPackGuid { get; set; }

        /// <summary>
        /// GlobalUpgradeInstLangGuid
        /// </summary>
        public string GlobalUpgradeInstLangGuid { get; set; }

        /// <summary>
        /// GlobalUpgradeInstLangCultureName
        /// </summary>
        public string GlobalUpgradeInstLangCultureName { get; set; }

        /// <summary>
        /// GlobalUpgradeFromGuid
        /// </summary>
        public string GlobalUpgradeFromGuid { get; set; }

        /// <summary>
        /// GlobalSetupType
        /// </summary>
        public string GlobalSetupType
        {
            get
            {
                return m_globalSetupType;
            }
            // The != test compares string contents, so assigning an equal string raises no event;
            // this includes a value read back unchanged from XML, and null assigned over null.
            set
            {
                if (m_globalSetupType != value)
                {
                    m_globalSetupType = value;
                    // Subscribers get the property name and the new value; a null value is sent as
                    // empty text, because FirePropChangedEvent substitutes it.
                    FirePropChangedEvent("GlobalSetupType", value);
                }
            }
        }
        private string m_globalSetupType;


        /// <summary>
        /// GlobalSetupTypesStrings
        /// </summary>
        public Dictionary<string, string> GlobalSetupTypesStrings
        {
            get
            {
                // Created lazily, so the getter never returns null. Assigning null only drops the
                // current dictionary, and the next read replaces it with a new empty one. This
                // dictionary is not part of XML import or export.
                if (m_globalSetupTypesStrings == null)
                {
                    m_globalSetupTypesStrings = new Dictionary<string, string>();
                }
                return m_globalSetupTypesStrings;
            }
            set
            {
                m_globalSetupTypesStrings = value;
            }
        }
        private Dictionary<string, string> m_globalSetupTypesStrings;

        /// <summary>
        /// GlobalServerType
        /// </summary>
        public string GlobalServerType
        {
            get
            {
                return m_globalServerType;
            }
            set
            {
                if(m_globalServerType != value)
                {
                    m_globalServerType = value;
                    // Same change-only notification as GlobalSetupType. During SetValueByXml the
                    // event fires only when the incoming globalServerType attribute differs from
                    // the stored value.
                    FirePropChangedEvent("GlobalServerType", value);
                }
            }
        }
        private string m_globalServerType;

        /// <summary>
        /// GlobalSqlType
        /// </summary>
        public string GlobalSqlType
        {
            get
            {
                return m_globalSqlType;
            }
            set
            {
                if(m_globalSqlType != value)
                {
                    m_globalSqlType = value;
                    FirePropChangedEvent("GlobalSqlType", value);
                }
            }
        }
        private string m_globalSqlType;

        /// <summary>
        /// GlobalSqlLogOnMode
        /// </summary>
        public string GlobalSqlLogOnMode
        {
            get
            {
                return m_globalSqlLogOnMode;
            }
            set
            {
                if (m_globalSqlLogOnMode != value)
                {
                    m_globalSqlLogOnMode = value;
                    FirePropChangedEvent("GlobalSqlLogOnMode", value);
                }
            }
        }
        private string m_globalSqlLogOnMode;

        /// <summary>
        /// GlobalDsdSqlLogOnMode
        /// </summary>
        public string GlobalDsdSqlLogOnMode
        {
            get
            {
                return m_globalDsdSqlLogOnMode;
            }
            set
            {
                if (m_globalDsdSqlLogOnMode != value)
                {
                    m_globalDsdSqlLogOnMode = value;
                    // Both the event name and the XML attribute name, on import and on export, use
                    // the capitalised GlobalDsdSqlLogOnMode, unlike the lower-case global prefix
                    // of most attributes. Attribute lookup is case sensitive, so a lower-case
                    // spelling in the XML would not be read.
                    FirePropChangedEvent("GlobalDsdSqlLogOnMode", value);
                }
            }
        }
        private string m_globalDsdSqlLogOnMode;

        /// <summary>
        /// GlobalInstallDir
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public string GlobalInstallDir
        {
            get
            {
                return m_globalInstallDir;
            }
            set
            {
                // GlobalInstallDir is neither written by ExportGlobalToXml nor read by
                // SetValueByXml. Its value reaches other steps only through this event and through
                // direct reads of the property.
                if (m_globalInstallDir != value)
                {
                    m_globalInstallDir = value;
                    FirePropChangedEvent("GlobalInstallDir", value);
                }
            }
        }
        private string m_globalInstallDir;

        /// <summary>
        /// GlobalUserName
        /// </summary>
        public string GlobalUserName
        {
            get
            {
                return m_globalUserName;
            }
            set
            {
                if (m_globalUserName != value)
                {
                    m_globalUserName = value;
                    FirePropChangedEvent("GlobalUserName", value);
                }
            }
        }
        private string m_globalUserName;

        /// <summary>
        /// GlobalSupervisorName
        /// </summary>
        public string GlobalSupervisorName
        {
            get
            {
                return m_globalSupervisorName;
            }
            set
            {
                if (m_globalSupervisorName != value)
                {
                    m_globalSupervisorName = value;
                    FirePropChangedEvent("GlobalSupervisorName", value);
                }
            }
        }
        private string m_globalSupervisorName;

        /// <summary>
        /// GlobalUserName1
        /// </summary>
        public string GlobalUserName1
        {
            get
            {
                return m_globalUserName1;
            }
            set
            {
                if (m_globalUserName1 != value)
                {
                    m_globalUserName1 = value;
                    FirePropChangedEvent("GlobalUserName1", value);
                }
            }
        }
        private string m_globalUserName1;

        /// <summary>
        /// GlobalUserName2
        /// </summary>
        public string GlobalUserName2
        {
            get
            {
                return m_globalUserName2;
            }
            set
            {
                if (m_globalUserName2 != value)
                {
                    m_globalUserName2 = value;
                    FirePropChangedEvent("GlobalUserName2", value);
                }
            }
        }
        private string m_globalUserName2;

        /// <summary>
        /// GlobalUserName3
        /// </summary>
        public string GlobalUserName3
        {
            get
            {
                return m_globalUserName3;
            }
            set
            {
                if (m_globalUserName3 != value)
                {
                    m_globalUserName3 = value;
                    FirePropChangedEvent("GlobalUserName3", value);
                }
            }
        }
        private string m_globalUserName3;

        /// <summary>
        /// GlobalUserPassword1
        /// </summary>
        public string GlobalUserPassword1
        {
            get
            {
                return m_globalUserPassword1;
            }
            set
            {
                if (m_globalUserPassword1 != value)
                {
                    m_globalUserPassword1 = value;
                    // The event carries the value exactly as assigned. Encryption is applied only
                    // in ExportGlobalToXml when GlobalEncrypted is read, and never to
                    // globalUserPassword1-3.
                    FirePropChangedEvent("GlobalUserPassword1", value);
                }
            }
        }
        private string m_globalUserPassword1;

        /// <summary>
        /// GlobalUserPassword2
        /// </summary>
        public string GlobalUserPassword2
        {
            get
            {
                return m_globalUserPassword2;
            }
            set
            {
                if (m_globalUserPassword2 != value)
                {
                    m_globalUserPassword2 = value;
                    FirePropChangedEvent("GlobalUserPassword2", value);
                }
            }
        }
        private string m_globalUserPassword2;

        /// <summary>
        /// GlobalUserPassword3
        /// </summary>
        public string GlobalUserPassword3
        {
            get
            {
                return m_globalUserPassword3;
            }
            set
            {
                if (m_globalUserPassword3 != value)
                {
                    m_globalUserPassword3 = value;
                    FirePropChangedEvent("GlobalUserPassword3", value);
                }
            }
        }
        private string m_globalUserPassword3;

        /// <summary>
        /// GlobalCompanyName
        /// </summary>
        public string GlobalCompanyName
        {
            get
            {
                return m_globalCompanyName;
            }
            set
            {
                if (m_globalCompanyName != value)
                {
                    m_globalCompanyName = value;
                    FirePropChangedEvent("GlobalCompanyName", value);
                }
            }
        }
        private string m_globalCompanyName;

        /// <summary>
        /// GlobalProductKey
        /// </summary>
        public string GlobalProductKey
        {
            get
            {
                return m_globalProductKey;
            }
            set
            {
                // The key raises no event of its own. A real change resets the verify status to
                // NeedVerify, and that property raises its own event only if the status was
                // something else. Example: status at another value, key changes, status becomes
                // NeedVerify and one event fires; a second key change before verification fires
                // nothing.
                if (m_globalProductKey != value)
                {
                    m_globalProductKey = value;
                    GlobalProductKeyVerifyStatus = ProductKeyVerifyStatus.NeedVerify;
                }
            }
        }
        private string m_globalProductKey;

        /// <summary>
        /// GlobalProductKeyStatus
        /// </summary>
        public ProductKeyVerifyStatus GlobalProductKeyVerifyStatus
        {
            get
            {
                return m_globalProductKeyVerifyStatus;
            }
            set
            {
                // The field starts at the enum's zero value, so a new store reports that status
                // until a key change or an explicit assignment moves it.
                if (m_globalProductKeyVerifyStatus != value)
                {
                    m_globalProductKeyVerifyStatus = value;
                    // The enum is passed as an object; when the event element is built, LINQ to
                    // XML writes it as the member name.
                    FirePropChangedEvent("GlobalProductKeyVerifyStatus", m_globalProductKeyVerifyStatus);
                }
            }
        }
        private ProductKeyVerifyStatus m_globalProductKeyVerifyStatus;

        /// <summary>
        /// GlobalDatabaseServer
        /// </summary>
        public string GlobalDatabaseServer
        {
            get
            {
                return m_GlobalDatabaseServer;
            }
            set
            {
                if (m_GlobalDatabaseServer != value)
                {
                    m_GlobalDatabaseServer = value;

                    // During one SetValueByXml this can fire twice: once from globalDBServer, and
                    // again when globalDBName and globalSqlInstanceName are recombined, provided
                    // each step produces a different string.
                    FirePropChangedEvent("GlobalDatabaseServer", m_GlobalDatabaseServer);
                }
            }
        }
        private string m_GlobalDatabaseServer;

        // From bui.cs
        /// <summary>
        /// GlobalBrandCompanyName
        /// </summary>
        public string GlobalBrandCompanyName
        {
            get
            {
                return m_globalBrandCompanyName;
            }
            set
            {
                // A plain store with no change event, unlike the setup and credential properties
                // above. Export writes it only when non-null, and import keeps the current value
                // when the attribute is missing.
                m_globalBrandCompanyName = value;
            }
        }
        private string m_globalBrandCompanyName;

        /// <summary>
        /// GlobalBrandProductName
        /// </summary>
        public string GlobalBrandProductName
        {
            get
            {
                return m_globalBrandProductName;
            }
            set
            {
                m_globalBrandProductName = value;
            }
        }
        private string m_globalBrandProductName;

        /// <summary>
        /// GlobalBrandPreviousProductName
        /// </summary>
        public string GlobalBrandPreviousProductName
        {
            get
            {
                return m_globalBrandPreviousProductName;
            }
            set
            {
                m_globalBrandPreviousProductName = value;
            }
        }
        private string m_globalBrandPreviousProductName;

        /// <summary>
        /// GlobalBrandProductFormalName
        /// </summary>
        public string GlobalBrandProductFormalName
        {
            get
            {
                return m_globalBrandProductFormalName;
            }
            set
            {
                m_globalBrandProductFormalName = value;
            }
        }
        private string m_globalBrandProductFormalName;

        /// <summary>
        /// GlobalBrandProductRangeName
        /// </summary>
        public string GlobalBrandProductRangeName
        {
            get
            {
                return m_globalBrandProductRangeName;
            }
            set
            {
                m_globalBrandProductRangeName = value;
            }
        }
        private string m_globalBrandProductRangeName;

        /// <summary>
        /// GlobalBrandProductRangeAndFormalName
        /// </summary>
        public string GlobalBrandProductRangeAndFormalName
        {
            get
            {
                return m_globalBrandProductRangeAndFormalName;
            }
            set
            {
                m_globalBrandProductRangeAndFormalName = value;
            }
        }
        private string m_globalBrandProductRangeAndFormalName;

        /// <summary>
        /// GlobalBrandProductTitle
        /// </summary>
        public string GlobalBrandProductTitle
        {
            get
            {
                return m_globalBrandProductTitle;
            }
            set
            {
                m_globalBrandProductTitle = value;
            }
        }
        private string m_globalBrandProductTitle;

        /// <summary>
        /// GlobalBrandRegistryRoot
        /// </summary>
        public string GlobalBrandRegistryRoot
        {
            get
            {
                return m_globalBrandRegistryRoot;
            }
            set
            {
                m_globalBrandRegistryRoot = value;
            }
        }

        private string m_globalBrandRegistryRoot;

        /// <summary>
        /// GlobalBrandSystemUser
        /// </summary>
        public string GlobalBrandSystemUser
        {
            get
            {
                return m_GlobalBrandSystemUser;
            }
            set
            {
                m_GlobalBrandSystemUser = value;
            }
        }
        private string m_GlobalBrandSystemUser;

        /// <summary>
        /// GlobalBrandSqlUser
        /// </summary>
        public string GlobalBrandSqlUser
        {
            get
            {
                return m_globalBrandSQLUser;
            }
            set
            {
                // Exported as globalBrandSQLUser, while the matching password travels only as part
                // of a pair with the other brand SQL password.
                m_globalBrandSQLUser = value;
            }
        }
        private string m_globalBrandSQLUser;

        // From Install.cs (CYMEVIA)

        /// <summary>
        /// GlobalBrandSqlPassword
        /// </summary>
        public string GlobalBrandSqlPassword
        {
            get
            {
                return m_GlobalBrandSqlPassword;
            }
            // Transferred only together with GlobalBrandIonSqlPassword. If either is null on
            // export, or either attribute is absent on import, neither value is written or read.
            set
            {
                m_GlobalBrandSqlPassword = value;
            }
        }
        private string m_GlobalBrandSqlPassword;

        /// <summary>
        /// GlobalBrandIonSqlPassword
        /// </summary>
        public string GlobalBrandIonSqlPassword
        {
            get
            {
                return m_GlobalBrandIONSqlPassword;
            }
            set
            {
                m_GlobalBrandIONSqlPassword = value;
            }
        }
        private string m_GlobalBrandIONSqlPassword;

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonNetworkDBSize
        /// </summary>
        public string GlobalIonNetworkDBSize { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonDataDBSize
        /// </summary>
        public string GlobalIonDataDBSize { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonSystemLogDBSize
        /// </summary>
        public string GlobalIonSystemLogDBSize { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonConfigFolderSize
        /// </summary>
        public string GlobalIonConfigFolderSize { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalSpaceRequired
        /// </summary>
        public string GlobalSpaceRequired { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousIonServerName
        /// </summary>
        public string GlobalPreviousIonServerName { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousIonVersion
        /// </summary>
        public string GlobalPreviousIonVersion { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousIonVersionOnRestore
        /// </summary>
        public string GlobalPreviousIonVersionOnRestore { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousIonServicePack
        /// </summary>
        public string GlobalPreviousIonServicePack { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousIonServicePackOnRestore
        /// </summary>
        public string GlobalPreviousIonServicePackOnRestore { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousIonReportServerPath
        /// </summary>
        public string GlobalPreviousIonReportServerPath { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousIonSystemPath
        /// </summary>
        public string GlobalPreviousIonSystemPath { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousIonConfigPath
        /// </summary>
        public string GlobalPreviousIonConfigPath { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonDataDBPhysicalPath
        /// </summary>
        public string GlobalIonDataDBPhysicalPath { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonNetworkDBPhysicalPath
        /// </summary>
        public string GlobalIonNetworkDBPhysicalPath { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonSystemLogDBPhysicalPath
        /// </summary>
        public string GlobalIonSystemLogDBPhysicalPath { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonDataDBLogicalDataName
        /// </summary>
        public string GlobalIonDataDBLogicalDataName { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonNetworkDBLogicalDataName
        /// </summary>
        public string GlobalIonNetworkDBLogicalDataName { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonSystemLogDBLogicalDataName
        /// </summary>
        public string GlobalIonSystemLogDBLogicalDataName { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonDataDBLogicalLogName
        /// </summary>
        public string GlobalIonDataDBLogicalLogName { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonNetworkDBLogicalLogName
        /// </summary>
        public string GlobalIonNetworkDBLogicalLogName { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIonSystemLogDBLogicalLogName
        /// </summary>
        public string GlobalIonSystemLogDBLogicalLogName { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalDetectedSetupType
        /// </summary>
        public string GlobalDetectedSetupType { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousDBServer
        /// </summary>
        public string GlobalPreviousDBServer { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalPreviousIonInstalled
        /// </summary>
        public bool GlobalPreviousIonInstalled { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIsSubscriptionAvailable
        /// </summary>
        public bool GlobalIsSubscriptionAvailable { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIsCurrentDataBackupFileExists
        /// </summary>
        public bool GlobalIsCurrentDataBackupFileExists { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIsCurrentNetworkBackupFileExists
        /// </summary>
        public bool GlobalIsCurrentNetworkBackupFileExists { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIsCurrentSystemlogBackupFileExists
        /// </summary>
        public bool GlobalIsCurrentSystemlogBackupFileExists { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIsCurrentConfigFolderExists
        /// </summary>
        public bool GlobalIsCurrentConfigFolderExists { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIsDBServerDefault
        /// </summary>
        public bool GlobalIsDBServerDefault { get; set; }

        //PowerLogic 4.0.110.0003
        /// <summary>
        /// GlobalIsSpaceAvailable
        /// </summary>
        public bool GlobalIsSpaceAvailable { get; set; }

        /// <summary>
        /// GlobalRemoteServer
        /// </summary>
        public string GlobalRemoteServer { get; set; }
        /// <summary>
        /// GlobalApplicationLanguage
        /// </summary>
        public string GlobalApplicationLanguage { get; set; }
        /// <summary>
        /// GlobalApplicationLanguageID
        /// </summary>
        public string GlobalApplicationLanguageID { get; set; }
        /// <summary>
        /// GlobalLanguageSpecificCulture
        /// </summary>
        public string GlobalLanguageSpecificCulture { get; set; }
        /// <summary>
        /// GlobalRegionalSetting
        /// </summary>
        public string GlobalRegionalSetting { get; set; }
        /// <summary>
        /// GlobalSupportedLanguages
        /// </summary>
        public string GlobalSupportedLanguages { get; set; }
        /// <summary>
        /// GlobalDatabaseFolder
        /// </summary>
        public string GlobalDatabaseFolder { get; set; }
        /// <summary>
        /// GlobalSystemDriveFolder
        /// </summary>
        public string GlobalSystemDriveFolder { get; set; }
        /// <summary>
        /// GlobalDatabaseBackupFolder
        /// </summary>
        public string GlobalDatabaseBackupFolder { get; set; }
        /// <summary>
        /// GlobalGenericFileLocation
        /// </summary>
        public string GlobalGenericFileLocation { get; set; }

        /// <summary>
        /// GlobalWebReportAddress
        /// </summary>
        public string GlobalWebReportAddress { get; set; }
        /// <summary>
        /// GlobalVirtualRoot
        /// </summary>
        public string GlobalVirtualRoot { get; set; }
        /// <summary>
        /// GlobalSQLEdition
        /// </summary>
        public string GlobalSQLEdition { get; set; }

        /// <summary>
        /// GlobalIsSQLExpress
        /// </summary>
        /// <remarks>SQL Express flag used to signal the build to use </remarks>
        public bool GlobalIsSQLExpress
        {
            get
            {
                // Derived on every read from GlobalSQLEdition with a case-sensitive ordinal
                // substring test. Example: an edition containing Express gives true; a null
                // edition, or one containing only lower-case express, gives false. There is no
                // setter, so import cannot restore it directly; it follows whatever
                // globalSQLEdition supplies.
                return (GlobalSQLEdition != null && GlobalSQLEdition.Contains("Express"));
            }
        }

        /// <summary>
        /// GlobalSecondaryVirtualRoot
        /// </summary>
        public string GlobalSecondaryVirtualRoot { get; set; }
        /// <summary>
        /// GlobalRegistryUninstallRoot
        /// </summary>
        public string GlobalRegistryUninstallRoot { get; set; }
        /// <summary>
        /// GlobalExternalDBName
        /// </summary>
        // IONBUI "DatabaseFile"
        public string GlobalExternalDBName { get; set; }
        /// <summary>
        /// GlobalLogOn
        /// </summary>
        // IONBUI "DatabaseLogOn"
        public string GlobalLogOn { get; set; }
        /// <summary>
        /// GlobalDBPassword
        /// </summary>
        // IONBUI - "DatabasePassword" - this is encrypted 
        public string GlobalDBPassword { get; set; }
        /// <summary>
        /// GlobalConnectionString
        /// </summary>
        public string GlobalConnectionString { get; set; }
        /// <summary>
        /// GlobalAppModsConnectionString
        /// </summary>
        public string GlobalAppModsConnectionString { get; set; }
        /// <summary>
        /// GlobalAppModsUserPassword
        /// </summary>
        public string GlobalAppModsUserPassword { get; set; }
        /// <summary>
        /// GlobalIonDataConnectionString
        /// </summary>
        public string GlobalIonDataConnectionString { get; set; }
        /// <summary>
        /// GlobalIonNetworkConnectionString
        /// </summary>
        public string GlobalIonNetworkConnectionString { get; set; }
        /// <summary>
        /// GlobalReportServer
        /// </summary>
        public string GlobalReportServer { get; set; }
        /// <summary>
        /// GlobalReportServerVirtualDir
        /// </summary>
        public string GlobalReportServerVirtualDir { get; set; }
        /// <summary>
        /// GlobalReportServerVersion
        /// </summary>
        public string GlobalReportServerVersion { get; set; }
        /// <summary>
        /// GlobalSystemDatabaseServer
        /// </summary>
        public string GlobalSystemDatabaseServer { get; set; }
        /// <summary>
        /// GlobalSystemServerMachine
        /// </summary>
        public string GlobalSystemServerMachine { get; set; }
        /// <summary>
        /// GlobalNetworkServiceLocalizedName
        /// </summary>
        public string GlobalNetworkServiceLocalizedName { get; set; }
        /// <summary>
        /// GlobalNetworkServiceLocalizedNameNoDomain
        /// </summary>
        public string GlobalNetworkServiceLocalizedNameNoDomain { get; set; }
        /// <summary>
        /// GlobalSystemDatabaseLogOn
        /// </summary>
        public string GlobalSystemDatabaseLogOn { get; set; }
        /// <summary>
        /// GlobalSystemDatabasePassword
        /// </summary>
        public string GlobalSystemDatabasePassword { get; set; }
        /// <summary>
        /// GlobalIonDataSourceSignature
        /// </summary>
        public string GlobalIonDataSourceSignature { get; set; }
        /// <summary>
        /// GlobalDataGrowDataFile
        /// </summary>
        public int GlobalDataGrowDataFile { get; set; }
        /// <summary>
        /// GlobalDataGrowLogFile
        /// </summary>
        public int GlobalDataGrowLogFile { get; set; }
        /// <summary>
        /// GlobalSystemLogGrowDataFile
        /// </summary>
        public int GlobalSystemLogGrowDataFile { get; set; }
        /// <summary>
        /// GlobalSystemLogGrowLogFile
        /// </summary>
        public int GlobalSystemLogGrowLogFile { get; set; }
        /// <summary>
        /// GlobalDataFileLocation
        /// </summary>
        public string GlobalDataFileLocation { get; set; }
        /// <summary>
        /// GlobalDataLogFileLocation
        /// </summary>
        public string GlobalDataLogFileLocation { get; set; }
        /// <summary>
        /// GlobalSystemLogDataLocation
        /// </summary>
        public string GlobalSystemLogDataLocation { get; set; }
        /// <summary>
        /// GlobalSystemLogLocation
        /// </summary>
        public string GlobalSystemLogLocation { get; set; }
        /// <summary>
        /// GlobalBackupDir
        /// </summary>
        //Restore and Backup
        public string GlobalBackupDir { get; set; }     //This folder for storing .SQL and .IBE  files. by this folder user is able to restore.
        /// <summary>
        /// GlobalArchiveDir
        /// </summary>
        //Restore and Backup
        public string GlobalArchiveDir { get; set; }    //User is getting option to browse folders from HD or Network This doesn't  contain SQL and .IBE file

        /// <summary>
        /// GlobalReportServerInstanceName
        /// </summary>
        public string GlobalReportServerInstanceName { get; set; }

        /// <summary>
        /// GlobalReportServerMachineName
        /// </summary>
        public string GlobalReportServerMachineName { get; set; }

        /// <summary>
        /// GlobalForceReportServerConfiguration
        /// </summary>
        public bool GlobalForceReportServerConfiguration { get; set; }

        /// <summary>
        /// GlobalEnableInstallationModification
        /// </summary>
        public bool GlobalEnableInstallationModification { get; set; }

        /// <summary>
        /// GlobalDisableInstallationModication
        /// </summary>
        public bool GlobalDisableInstallationModication { get; set; }

        /// <summary>
        /// GlobalIsCurrentVersionInstalled
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool", Justification = "This is being ported over from legacy, so do not change name")]
        public bool GlobalIsCurrentVersionInstalled { get; set; }

        /// <summary>
        /// GlobalReportServerSelected
        /// </summary>
        public bool GlobalReportServerSelected { get; set; }

        /// <summary>
        /// GlobalSystemManagerSoftwareInstalled
        /// </summary>
        public bool GlobalSystemManagerSoftwareInstalled { get; set; }

        /// <summary>
        /// GlobalPowerLogicInstalled
        /// </summary>
        public bool GlobalPowerLogicInstalled { get; set; }

        /// <summary>
        /// GlobalIsIonLangPackInstalled
        /// </summary>
        public bool GlobalIsIonLangPackInstalled { get; set; }

        /// <summary>
        /// GlobalIsDsdConfigured
        /// </summary>
        public bool GlobalIsDsdConfigured { get; set; }

        /// <summary>
        /// GlobalIonEnterpriseInstalled
        /// </summary>
        public bool GlobalIonEnterpriseInstalled { get; set; }

        /// <summary>
        /// GlobalSystemType
        /// </summary>
        public OSType GlobalSystemType { get; set; }

        /// <summary>
        /// GlobalOSProductType
        /// </summary>
        public string GlobalOSProductType { get; set; }

        /// <summary>
        /// GlobalOSServicePack
        /// </summary>
        public uint GlobalOSServicePack { get; set; }

        /// <summary>
        /// GlobalIsSelectedSqlInstanceLocal
        /// </summary>
        public bool GlobalIsSelectedSqlInstanceLocal { get; set; }

        /// <summary>
        /// GlobalShowHelp
        /// </summary>
        public bool GlobalShowHelp { get; set; }

        /// <summary>
        /// GlobalInvalidProductFound
        /// </summary>
        public string GlobalInvalidProductFound { get; set; }
        /// <summary>
        /// GlobalNonInstallSetupTypes
        /// </summary>
        /// <remarks>String to track user setup types that are NOT installation related (ie: backup | restore)</remarks>
        public string GlobalNonInstallSetupTypes { get; set; }

        /// <summary>
        /// GlobalValidUser
        /// </summary>
        public bool GlobalValidUser { get; set; }

        /// <summary>
        /// GlobalLocalUser
        /// </summary>
        public bool GlobalLocalUser { get; set; }

        /// <summary>
        /// GlobalValidOperatingSystem
        /// </summary>
        public bool GlobalValidOperatingSystem { get; set; }

        /// <summary>
        /// GlobalSQLDataRoot
        /// </summary>
        public string GlobalSQLDataRoot { get; set; }

        /// <summary>
        /// GlobalEstimatedSize
        /// </summary>
        public int GlobalEstimatedSize { get; set; }

        /// <summary>
        /// GlobalIs64Bit
        /// </summary>
        public static bool GlobalIs64Bit
        {
            get
            {
                // Static and read from the local machine registry on every access; nothing is
                // cached. If the key is missing, OpenSubKey returns null and the next line throws
                // NullReferenceException. During export that exception is caught, and the whole
                // export returns null.
                RegistryKey regKeyAppRoot = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\Session Manager\\Environment");
                var installVal = (string)regKeyAppRoot.GetValue("PROCESSOR_ARCHITECTURE");

                // Ordinal, case-sensitive comparison. Example: x86 yields false, while AMD64 or
                // any other text yields true.
                if (installVal.Equals("x86"))
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// Starts non-null rather than null, so export writes globalDsdDbLoginPassword even when
        /// nothing has assigned it. Import replaces it only when that attribute is present.
        /// </summary>
        private string _globalDsdSystemDatabasePassword = "<DSD_DB_PASSWORD>";
        /// <summary>
        /// Stays null until the first read of GlobalBuildNumber computes it, or until an assignment
        /// sets it.
        /// </summary>
        private string _globalBuildNumber;

        /// <summary>
        /// GlobalDsdSystemDatabasePassword
        /// </summary>
        public string GlobalDsdSystemDatabasePassword
        {
            get { return _globalDsdSystemDatabasePassword; }
            set { _globalDsdSystemDatabasePassword = value; }
        } //9.0, Used ONLY for if DSD exists and we are repairing...

        /// <summary>
        /// GlobalSupervisorPassword
        /// </summary>
        public string GlobalSupervisorPassword { get; set; }

        /// <summary>
        /// GlobalBuildNumber
        /// </summary>
        /// <remarks>Used to track build numbers for upgades</remarks>
        public string GlobalBuildNumber
        {
            get
            {
                //if set return it
                if (!String.IsNullOrEmpty(_globalBuildNumber))
                {
                    return _globalBuildNumber;
                }
                //otherwise extract it from assebly version
                int buildNum = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.Build;

                // Cached here, so later reads skip reflection. Assigning null or empty clears the
                // cache, and the next read recomputes it instead of returning empty.
                _globalBuildNumber = buildNum.ToString();

                return _globalBuildNumber;
            }

            set { _globalBuildNumber = value; }
        }

        /// <summary>
        /// SpecifyDBServerCheckBox
        /// </summary>
        public bool SpecifyDBServerCheckBox { get; set; }

        /// <summary>
        /// SpecifyDsdDbServerCheckbox
        /// </summary>
        public bool SpecifyDsdDBServerCheckBox
        {
            // Defaults to true through its field. Import changes it only when the
            // SpecifyDsdDBServerCheckBox attribute is present. By contrast, import resets
            // SpecifyDBServerCheckBox to false when its attribute is absent or unparseable.
            get { return _specifyDsdDBServerCheckBox; }
            set { _specifyDsdDBServerCheckBox = value; }
        }
        private bool _specifyDsdDBServerCheckBox = true;

        /// <summary>
        /// GlobalProgramFileFolder
        /// </summary>
        public string GlobalProgramFileFolder
        {
            get
            {
                return m_globalProgramFileFolder;
            }
            set
            {
                m_globalProgramFileFolder = value;
            }
        }
        /// <summary>
        /// Starts as an empty string rather than null, so export writes globalProgramFileFolder, as
        /// an empty attribute, even before a folder is chosen.
        /// </summary>
        private string m_globalProgramFileFolder = string.Empty;

        /// <summary>
        /// GlobalElement
        /// </summary>
        public XElement GlobalElement
        {
            get
            {
                // Builds a new element on every read; nothing is cached. Each read queries DNS,
                // the registry and WMI and may change several properties of this store. Returns
                // null when the export hits a NullReferenceException or an ApplicationException.
                // Passwords and connection strings appear here in clear text.
                return ExportGlobalToXml(false);
            }
        }

        /// <summary>
        /// GlobalEncrypted
        /// </summary>
        public XElement GlobalEncrypted
        {
            get
            {
                // Same export, but the DB, EEM, supervisor, DSD and brand SQL passwords and the
                // two connection strings go through EncryptDecrypt.EncryptString first. All other
                // attributes, including globalUserPassword1-3 and globalAppModsUserPassword, are
                // written as they are.
                return ExportGlobalToXml(true);
            }
        }

        private static string GetMachineFQDN()
        {
            // Joins the local host name to the machine's IP domain name, unless the host name
            // already contains the domain text.
            string domainName = IPGlobalProperties.GetIPGlobalProperties().DomainName;
            string hostName = Dns.GetHostName();

            // Case-sensitive substring test that matches anywhere in the name. Examples: host1
            // with domain dom gives host1.dom; host1.dom with domain dom stays host1.dom. With no
            // domain, the domain name is empty, Contains of an empty string is true, and the bare
            // host name is returned.
            if (hostName.Contains(domainName))
            {
                return hostName;
            }
            return hostName + "." + domainName;
        }

        /// <summary>
        /// Builds InstallGlobal in a fixed order. Custom dictionary entries go first, then the
        /// named attributes; a later SetAttributeValue with an existing name replaces the earlier
        /// value, which is how globalAction is overridden. Typed values are formatted by LINQ to
        /// XML: bools as true or false, ints in invariant digits, enums by member name, and the
        /// import side parses each form back. IsEncrypted picks clear or encrypted credentials per
        /// call.
        /// </summary>
        private XElement ExportGlobalToXml(bool IsEncrypted)
        {
            try
            {
                // in order to maintain data integrity when using this object in 
                // xml attributes, we need to make sure all the entries are present in 
                // this this XmlElement.  If they are not, we will have problems in the 
                // PostSetup scripts

                string machineFQDN = GetMachineFQDN();
                // Always taken from the running machine, never from stored properties, so the
                // element describes the machine that produced it. Import does not read
                // globalMachineName or globalMachineFQDN back.
                string machineName = Environment.MachineName;
                string dbServerDatabase = null;

                // default to empty properties
                string dbServerInstance = null;

                // explanation: default behavior of Java-Connect services/SQL Server services are based
                // on a statically defined port or instance name.  They are not smart enough 
                // to handle an IP address, either current or previous.  In order to better handle upgrades and other changes
                // in IP's, we need to use the key server/instance, instead of how the customer entered the DB.
                if (GlobalDatabaseServer != null)
                {
                    // Splits at the last backslash. Example: SRV\SQL1 gives instance SQL1 and host
                    // SRV; a\b\c gives instance c and host a\b.
                    int BeginServerIndex = GlobalDatabaseServer.LastIndexOf('\\');
                    if (BeginServerIndex == -1)
                    {
                        // default instance
                        dbServerInstance = "MSSQLSERVER";
                        // No backslash means the default instance. Example: SRV gives instance
                        // MSSQLSERVER and host SRV. On import this pair is recombined into plain
                        // SRV.
                        dbServerDatabase = GlobalDatabaseServer;
                    }
                    else
                    {
                        dbServerInstance = GlobalDatabaseServer.Substring(BeginServerIndex + 1);
                        dbServerDatabase = GlobalDatabaseServer.Substring(0, BeginServerIndex);
                    }
                }
                else
                {
                    // With no database server both parts become empty strings, not null. That
                    // keeps globalDBName and globalSqlInstanceName present, as empty attributes,
                    // in every export.
                    dbServerInstance = string.Empty;
                    dbServerDatabase = string.Empty;
                }

                // another set of non-critical string variables to save
                // default to empty properties
                // Those are all EEM variables...
                string eemServerDatabase = null;
                // Unlike the database-server parts, these stay null when
                // GlobalSystemDatabaseServer is null. The matching globalEEM attributes and
                // globalSQLServiceName are then omitted, because SetValueWithNullCheck skips
                // nulls.
                string eemServerInstance = null;
                string agentName = null;
                string sqlServiceName = null;
                bool isDbServerDefault = false;
                if (GlobalSystemDatabaseServer != null)
                {
                    int BeginServerIndex = GlobalSystemDatabaseServer.LastIndexOf('\\');
                    //Look for default instance
                    if (BeginServerIndex == -1)
                    {
                        // isDbServerDefault is true only here, when a system server is set and has
                        // no backslash. The exported globalIsDBServerDefault comes from this
                        // local, not from the GlobalIsDBServerDefault property.
                        isDbServerDefault = true;

                        // default instance
                        eemServerInstance = "MSSQLSERVER";
                        eemServerDatabase = GlobalSystemDatabaseServer;
                        // The default instance uses fixed agent and service names. A named
                        // instance derives both from the instance name below.
                        agentName = "SQLSERVERAGENT";
                        sqlServiceName = "MSSQLSERVER";
                    }
                    else
                    {
                        eemServerInstance = GlobalSystemDatabaseServer.Substring(BeginServerIndex + 1);
                        eemServerDatabase = GlobalSystemDatabaseServer.Substring(0, BeginServerIndex);
                        // Example: SYS\EEM gives instance EEM, agent SQLAgent$EEM and service
                        // MSSQL$EEM.
                        agentName = "SQLAgent$" + eemServerInstance;
                        sqlServiceName = "MSSQL$" + eemServerInstance;
                    }
                }

                // Compares only the host part of the system database server, so SYS\EEM counts as
                // local when SYS matches the machine name. A null host, meaning no system server
                // is set, equals none of the candidates and gives false.
                bool isSelectedSqlLocal = IsSelectedSqlLocal(eemServerDatabase);
                // deal with the report server just like the database server

                // default to empty properties
                string reportServerDatabase = null;
                string reportServerTempDatabase = null;

                // The report server is parsed like the database server. Unlike it, a named
                // instance also overwrites GlobalReportServerInstanceName and
                // GlobalReportServerMachineName on this store.
                if (GlobalReportServer != null)
                {
                    int beginRSServerIndex = GlobalReportServer.LastIndexOf('\\');
                    //Look for default instance for the report server case
                    if (beginRSServerIndex == -1)
                    {
                        // No backslash: the default database names are used, and the stored
                        // report-server machine and instance properties are left as they were.
                        // When GlobalReportServer is null both names stay null, and their
                        // attributes are omitted.
                        reportServerDatabase = "ReportServer";
                        reportServerTempDatabase = "ReportServerTempDB";
                    }
                    else
                    {
                        // Change the GlobalReportServerMachine and GlobalReportServerInstance names to 
                        // reflect the machine and instance name
                        GlobalReportServerInstanceName = GlobalReportServer.Substring(beginRSServerIndex + 1);
                        GlobalReportServerMachineName = GlobalReportServer.Substring(0, beginRSServerIndex);

                        // The special machine name (local), in any letter case, becomes localhost.
                        // Example: (Local)\RS gives machine localhost and instance RS.
                        if (GlobalReportServerMachineName.ToUpper(CultureInfo.InvariantCulture) == "(LOCAL)")
                        {
                            GlobalReportServerMachineName = "localhost";
                        }

                        // The exact, case-sensitive text MSSQLSERVER keeps the default database
                        // names.
                        if (GlobalReportServerInstanceName == "MSSQLSERVER")
                        {
                            reportServerDatabase = "ReportServer";
                            reportServerTempDatabase = "ReportServerTempDB";
                        }
                        else
                        {
                            // Example: SRV\RS1 gives database ReportServer$RS1 and temp database
                            // ReportServer$RS1TempDB; the suffix is appended directly after the
                            // instance name.
                            reportServerDatabase = "ReportServer$" + GlobalReportServerInstanceName;
                            reportServerTempDatabase = "ReportServer$" + GlobalReportServerInstanceName + "TempDB";
                        }
                    }
                }

                // default to empty properties if null - xml attribute must always exist
                if (GlobalReportServerVirtualDir == null)
                {
                    // Changes the store: after any export the virtual dir is empty instead of
                    // null, so globalEnteredRSVDir is always written.
                    GlobalReportServerVirtualDir = string.Empty;
                }

                // create xml element to be returned
                XElement returnElement = new XElement("InstallGlobal");

                // set up custom values first to make sure that we do not overwrite data
                ExportCustomValues(this.CustomPropertiesDictionary, returnElement);

                // right off the server names as needed
                SetValueWithNullCheck("globalMachineName", machineName, returnElement); // ignore the input and use the local value
                // Written after the custom entries, so a custom key with this name is replaced.
                // The same holds for every named attribute below.
                SetValueWithNullCheck("globalMachineFQDN", machineFQDN, returnElement); // install and repair set a core product guid

                // from above - this is to always save all entries
                SetValueWithNullCheck("globalSetupType", GlobalSetupType, returnElement);
                // Written only when non-null. An absent attribute then leaves the importing
                // store's value unchanged rather than clearing it.
                SetValueWithNullCheck("globalServerType", GlobalServerType, returnElement);
                SetValueWithNullCheck("globalSqlType", GlobalSqlType, returnElement);
                SetValueWithNullCheck("globalSqlLogOnMode", GlobalSqlLogOnMode, returnElement);
                SetValueWithNullCheck("GlobalDsdSqlLogOnMode", GlobalDsdSqlLogOnMode, returnElement);
                SetValueWithNullCheck("globalUserName", GlobalUserName, returnElement);
                SetValueWithNullCheck("globalSupervisorName", GlobalSupervisorName, returnElement);
                SetValueWithNullCheck("globalUserName1", GlobalUserName1, returnElement);
                SetValueWithNullCheck("globalUserName2", GlobalUserName2, returnElement);
                SetValueWithNullCheck("globalUserName3", GlobalUserName3, returnElement);
                SetValueWithNullCheck("globalUserPassword1", GlobalUserPassword1, returnElement);
                SetValueWithNullCheck("globalUserPassword2", GlobalUserPassword2, returnElement);
                SetValueWithNullCheck("globalUserPassword3", GlobalUserPassword3, returnElement);
                SetValueWithNullCheck("globalCompanyName", GlobalCompanyName, returnElement);
                // Written in clear text in both exports. On import, a changed key resets the
                // verify status to NeedVerify.
                SetValueWithNullCheck("globalProductKey", GlobalProductKey, returnElement);
                SetValueWithNullCheck("globalNonInstallSetupTypes", GlobalNonInstallSetupTypes, returnElement);
                // The true flag lets SetAttributeValue run even for null. LINQ to XML treats a
                // null value as removing the attribute, so a null property still produces no
                // attribute, and also removes a custom entry of the same name.
                SetValueWithNullCheck("globalIonDataSourceSignature", GlobalIonDataSourceSignature, returnElement, true);
                SetValueWithNullCheck("globalAppModsUserPassword", GlobalAppModsUserPassword, returnElement, true);
                SetValueWithNullCheck("globalPreviousIonVersion", GlobalPreviousIonVersion, returnElement, true);
                SetValueWithNullCheck("globalPreviousIonVersionOnRestore", GlobalPreviousIonVersionOnRestore, returnElement, true);
                SetValueWithNullCheck("globalPreviousIonServerName", GlobalPreviousIonServerName, returnElement, true);
                SetValueWithNullCheck("globalPreviousIonServicePack", GlobalPreviousIonServicePack, returnElement, true);
                SetValueWithNullCheck("globalPreviousIonServicePackOnRestore", GlobalPreviousIonServicePackOnRestore, returnElement, true);
                SetValueWithNullCheck("globalPreviousIonReportServerPath", GlobalPreviousIonReportServerPath, returnElement, true);
                SetValueWithNullCheck("globalPreviousIonSystemPath", GlobalPreviousIonSystemPath, returnElement, true);
                SetValueWithNullCheck("globalPreviousIonConfigPath", GlobalPreviousIonConfigPath, returnElement, true);
                SetValueWithNullCheck("globalIonDataDBPhysicalPath", GlobalIonDataDBPhysicalPath, returnElement, true);
                SetValueWithNullCheck("globalPreviousDBServer", GlobalPreviousDBServer, returnElement, true);
                SetValueWithNullCheck("globalIonNetworkDBPhysicalPath", GlobalIonNetworkDBPhysicalPath, returnElement, true);
                SetValueWithNullCheck("globalIonSystemLogDBPhysicalPath", GlobalIonSystemLogDBPhysicalPath, returnElement, true);
                SetValueWithNullCheck("globalIonDataDBLogicalDataName", GlobalIonDataDBLogicalDataName, returnElement, true);
                SetValueWithNullCheck("globalIonNetworkDBLogicalDataName", GlobalIonNetworkDBLogicalDataName, returnElement, true);
                SetValueWithNullCheck("globalIonSystemLogDBLogicalDataName", GlobalIonSystemLogDBLogicalDataName, returnElement, true);
                SetValueWithNullCheck("globalIonDataDBLogicalLogName", GlobalIonDataDBLogicalLogName, returnElement, true);
                SetValueWithNullCheck("globalIonNetworkDBLogicalLogName", GlobalIonNetworkDBLogicalLogName, returnElement, true);
                SetValueWithNullCheck("globalIonSystemLogDBLogicalLogName", GlobalIonSystemLogDBLogicalLogName, returnElement, true);
                SetValueWithNullCheck("globalDetectedSetupType", GlobalDetectedSetupType, returnElement, true);

                // A null server becomes an empty attribute, so import always finds globalDBServer
                // and sets GlobalDatabaseServer to empty rather than leaving it null.
                if (GlobalDatabaseServer != null)
                    SetValueWithNullCheck("globalDBServer", GlobalDatabaseServer, returnElement);
                else
                    SetValueWithNullCheck("globalDBServer", "", returnElement);

                // Built from the locals above, so these carry the split parts even when the server
                // string was entered with an instance.
                SetValueWithNullCheck("globalDBName", dbServerDatabase, returnElement);
                SetValueWithNullCheck("globalSqlInstanceName", dbServerInstance, returnElement);
                SetValueWithNullCheck("globalRSDBName", reportServerDatabase, returnElement);
                SetValueWithNullCheck("globalRSTempDBName", reportServerTempDatabase, returnElement);
                // Written before the empty-to-MSSQLSERVER substitution below, so the XML keeps the
                // empty name while the store afterwards holds MSSQLSERVER. Import applies the same
                // substitution when it reads an empty attribute.
                SetValueWithNullCheck("globalRSInstanceName", GlobalReportServerInstanceName, returnElement);
                if (GlobalReportServerInstanceName == string.Empty)
                {
                    GlobalReportServerInstanceName = "MSSQLSERVER";
                }
                // Holds either the value parsed from GlobalReportServer above or the value kept
                // from before, including localhost when (local) was entered.
                SetValueWithNullCheck("globalRSMachineName", GlobalReportServerMachineName, returnElement);

                SetValueWithNullCheck("globalSQLEdition", GlobalSQLEdition, returnElement);
                // Written from the derived flag. Import does not read it back; it recomputes the
                // flag from globalSQLEdition.
                SetValueWithNullCheck("globalIsSQLExpress", GlobalIsSQLExpress, returnElement, true);

                SetValueWithNullCheck("globalEnteredRSVDir", GlobalReportServerVirtualDir, returnElement, true);
                SetValueWithNullCheck("globalForceRSConfiguration", GlobalForceReportServerConfiguration, returnElement, true);
                SetValueWithNullCheck("globalEnableInstallationRestart", GlobalEnableInstallationModification, returnElement, true);  // We need to see if need to set GlobalEnableInstallationModification either during repair or during upgrade/restore
                SetValueWithNullCheck("globalDisableInstallationRestart", GlobalDisableInstallationModication, returnElement, true);
                SetValueWithNullCheck("globalRSSelected", GlobalReportServerSelected, returnElement, true);
                SetValueWithNullCheck("globalSystemManagerSoftwareInstalled", GlobalSystemManagerSoftwareInstalled, returnElement, true);
                SetValueWithNullCheck("globalPowerLogicScadaInstalled", GlobalPowerLogicInstalled, returnElement, true);
                SetValueWithNullCheck("globalIsIonLangPackInstalled", GlobalIsIonLangPackInstalled, returnElement, true);
                // Written without the ignore flag, but a bool is never null, so the flag changes
                // nothing for value types. Every bool and int attribute in this method is always
                // present.
                SetValueWithNullCheck("globalIsDsdConfigured", GlobalIsDsdConfigured, returnElement);
                SetValueWithNullCheck("globalIonEnterpriseInstalled", GlobalIonEnterpriseInstalled, returnElement, true);
                SetValueWithNullCheck("globalPreviousIonInstalled", GlobalPreviousIonInstalled, returnElement, true);
                SetValueWithNullCheck("globalIsCurrentDataBackupFileExists", GlobalIsCurrentDataBackupFileExists, returnElement, true);
                SetValueWithNullCheck("globalIsSubscriptionAvailable", GlobalIsSubscriptionAvailable, returnElement, true);
                SetValueWithNullCheck("globalIsCurrentNetworkBackupFileExists", GlobalIsCurrentNetworkBackupFileExists, returnElement, true);
                SetValueWithNullCheck("globalIsCurrentSystemlogBackupFileExists", GlobalIsCurrentSystemlogBackupFileExists, returnElement, true);
                SetValueWithNullCheck("globalIsCurrentConfigFolderExists", GlobalIsCurrentConfigFolderExists, returnElement, true);
                // Written from the local computed while splitting the system database server. It
                // is false whenever that server is null or names an instance.
                SetValueWithNullCheck("globalIsDBServerDefault", isDbServerDefault, returnElement, true);
                SetValueWithNullCheck("globalIsCurrentVersionInstalled", GlobalIsCurrentVersionInstalled, returnElement, true);

                // Present even before a folder is chosen, because the backing field starts empty.
                SetValueWithNullCheck("globalProgramFileFolder", GlobalProgramFileFolder, returnElement, true);
                SetValueWithNullCheck("globalDatabaseFolder", GlobalDatabaseFolder, returnElement);
                SetValueWithNullCheck("globalSystemDriveFolder", GlobalSystemDriveFolder, returnElement);
                SetValueWithNullCheck("globalIonDataConnectionString", GlobalIonDataConnectionString, returnElement);
                SetValueWithNullCheck("globalIonNetworkConnectionString", GlobalIonNetworkConnectionString, returnElement);
                SetValueWithNullCheck("globalWebReportAddress", GlobalWebReportAddress, returnElement);
                SetValueWithNullCheck("globalVirtualRoot", GlobalVirtualRoot, returnElement);
                SetValueWithNullCheck("globalSecondaryVirtualRoot", GlobalSecondaryVirtualRoot, returnElement);
                SetValueWithNullCheck("globalNetworkShareName", GlobalNetworkShareName, returnElement, true);
                // The language attributes are stored as given; nothing here checks them against
                // GlobalSupportedLanguages.
                SetValueWithNullCheck("globalApplicationLanguage", GlobalApplicationLanguage, returnElement, true);
                SetValueWithNullCheck("globalApplicationLanguageId", GlobalApplicationLanguageID, returnElement, true);
                SetValueWithNullCheck("globalLanguageSpecificCulture", GlobalLanguageSpecificCulture, returnElement, true);
                SetValueWithNullCheck("globalRegionalSetting", GlobalRegionalSetting, returnElement, true);
                SetValueWithNullCheck("globalSupportedLanguages", GlobalSupportedLanguages, returnElement, true);
                SetValueWithNullCheck("globalRemoteServer", GlobalRemoteServer, returnElement);
                SetValueWithNullCheck("globalDatabaseBackupFolder", GlobalDatabaseBackupFolder, returnElement);
                SetValueWithNullCheck("globalGenericFileDestination", GlobalGenericFileLocation, returnElement);
                SetValueWithNullCheck("globalValidUser", GlobalValidUser, returnElement, true);
                SetValueWithNullCheck("globalLocalUser", GlobalLocalUser, returnElement, true);
                SetValueWithNullCheck("globalShowHelp", GlobalShowHelp, returnElement, true);
                SetValueWithNullCheck("globalValidOperatingSystem", GlobalValidOperatingSystem, returnElement, true);

                // A null log-on or external DB name becomes an empty attribute, so the importing
                // side reads empty text, not null.
                if (GlobalLogOn != null)
                    SetValueWithNullCheck("globalLoginId", GlobalLogOn, returnElement);
                else
                    SetValueWithNullCheck("globalLoginId", "", returnElement);

                if (GlobalExternalDBName != null)
                    SetValueWithNullCheck("globalIONDBName", GlobalExternalDBName, returnElement);
                else
                    SetValueWithNullCheck("globalIONDBName", "", returnElement);

                // Only a non-null password is encrypted. A null password is written as an empty
                // attribute without encryption, and import treats an empty encrypted value as
                // empty text instead of decrypting it, so the round trip stays consistent.
                if (GlobalDBPassword != null)
                {
                    if (IsEncrypted)
                    {
                        SetValueWithNullCheck("globalDbPassword", EncryptDecrypt.EncryptString(GlobalDBPassword), returnElement, true);
                    }
                    else
                        SetValueWithNullCheck("globalDbPassword", GlobalDBPassword, returnElement, true);
                }
                else
                    SetValueWithNullCheck("globalDbPassword", "", returnElement);

                // Unlike the DB password, a null connection string produces no attribute. Import
                // then keeps whatever connection string the reading store already had.
                if (GlobalConnectionString != null)
                {
                    if (IsEncrypted)
                    {
                        SetValueWithNullCheck("globalConnectionString", EncryptDecrypt.EncryptString(GlobalConnectionString), returnElement, true);
                    }
                    else
                        SetValueWithNullCheck("globalConnectionString", GlobalConnectionString, returnElement, true);
                }

                // Same rule as globalConnectionString: encrypted only in the encrypted export, and
                // omitted when null.
                if (GlobalAppModsConnectionString != null)
                {
                    if (IsEncrypted)
                    {
                        SetValueWithNullCheck("globalAppModsConnectionString", EncryptDecrypt.EncryptString(GlobalAppModsConnectionString), returnElement, true);
                    }
                    else
                        SetValueWithNullCheck("globalAppModsConnectionString", GlobalAppModsConnectionString, returnElement, true);
                }

                // The EEM name parts from the split above. They are omitted when no system
                // database server is set.
                SetValueWithNullCheck("globalEEMDBName", eemServerDatabase, returnElement);
                SetValueWithNullCheck("globalEEMAgent", agentName, returnElement);
                SetValueWithNullCheck("globalSQLServiceName", sqlServiceName, returnElement);
                // Written from the local computed above. The GlobalIsSelectedSqlInstanceLocal
                // property is neither read nor set here, and import does not read this attribute.
                SetValueWithNullCheck("globalIsSelectedSqlInstanceLocal", isSelectedSqlLocal, returnElement, true);
                SetValueWithNullCheck("globalEEMSqlInstanceName", eemServerInstance, returnElement);
                SetValueWithNullCheck("globalReportServer", GlobalReportServer, returnElement);
                SetValueWithNullCheck("globalReportServerVersion", GlobalReportServerVersion, returnElement);
                // The unsplit system server. Import reads it after recombining globalEEMDBName and
                // globalEEMSqlInstanceName, so when present it decides GlobalSystemDatabaseServer.
                SetValueWithNullCheck("globalEEMDbServer", GlobalSystemDatabaseServer, returnElement);
                SetValueWithNullCheck("globalSystemServerMachine", GlobalSystemServerMachine, returnElement);
                SetValueWithNullCheck("globalNetworkServiceLocalizedName", GlobalNetworkServiceLocalizedName, returnElement);
                SetValueWithNullCheck("globalNetworkServiceLocalizedNameNoDomain", GlobalNetworkServiceLocalizedNameNoDomain, returnElement);
                SetValueWithNullCheck("globalEEMDbLoginId", GlobalSystemDatabaseLogOn, returnElement);

                // Omitted when null, so import keeps its existing EEM password. Otherwise
                // encrypted or clear according to IsEncrypted.
                if (GlobalSystemDatabasePassword != null)
                {
                    if (IsEncrypted)
                    {
                        SetValueWithNullCheck("globalEEMDbLoginPassword", EncryptDecrypt.EncryptString(GlobalSystemDatabasePassword), returnElement, true);
                    }
                    else
                        SetValueWithNullCheck("globalEEMDbLoginPassword", GlobalSystemDatabasePassword, returnElement, true);
                }

                // Same null and encryption rule as the EEM password.
                if (GlobalSupervisorPassword != null)
                {
                    if (IsEncrypted)
                    {
                        SetValueWithNullCheck("globalSupervisorPassword", EncryptDecrypt.EncryptString(GlobalSupervisorPassword), returnElement, true);
                    }
                    else
                        SetValueWithNullCheck("globalSupervisorPassword", GlobalSupervisorPassword, returnElement, true);
                }

                // Because the backing field starts non-null, this attribute is written on every
                // export unless a caller has assigned null.
                if (GlobalDsdSystemDatabasePassword != null)  //9.0
                {
                    if (IsEncrypted)
                    {
                        SetValueWithNullCheck("globalDsdDbLoginPassword", EncryptDecrypt.EncryptString(GlobalDsdSystemDatabasePassword), returnElement, true);
                    }
                    else
                        SetValueWithNullCheck("globalDsdDbLoginPassword", GlobalDsdSystemDatabasePassword, returnElement, true);
                }

                // Size strings are copied as text and not parsed. Null values are omitted through
                // the null-removal behaviour of SetAttributeValue.
                SetValueWithNullCheck("globalIonNetworkDBSize", GlobalIonNetworkDBSize, returnElement, true);
                SetValueWithNullCheck("globalIonDataDBSize", GlobalIonDataDBSize, returnElement, true);
                SetValueWithNullCheck("globalIonSystemLogDBSize", GlobalIonSystemLogDBSize, returnElement, true);
                SetValueWithNullCheck("globalIonConfigFolderSize", GlobalIonConfigFolderSize, returnElement, true);
                SetValueWithNullCheck("globalSpaceRequired", GlobalSpaceRequired, returnElement, true);
                // Ints are written in invariant digits. Import parses them with Int32.Parse and
                // needs plain numeric text.
                SetValueWithNullCheck("globalEEMDataGrowDataFile", GlobalDataGrowDataFile, returnElement, true);
                SetValueWithNullCheck("globalEEMDataGrowLogFile", GlobalDataGrowLogFile, returnElement, true);
                SetValueWithNullCheck("globalEEMSyslogGrowDataFile", GlobalSystemLogGrowDataFile, returnElement, true);
                SetValueWithNullCheck("globalEEMSyslogGrowLogFile", GlobalSystemLogGrowLogFile, returnElement, true);
                SetValueWithNullCheck("globalEEMDataMDFLocation", GlobalDataFileLocation, returnElement);
                SetValueWithNullCheck("globalEEMDataLDFLocation", GlobalDataLogFileLocation, returnElement);
                SetValueWithNullCheck("globalEEMSyslogMDFlocation", GlobalSystemLogDataLocation, returnElement);
                SetValueWithNullCheck("globalEEMSyslogLDFLocation", GlobalSystemLogLocation, returnElement);
                SetValueWithNullCheck("globalEEMBackupDir", GlobalBackupDir, returnElement);
                SetValueWithNullCheck("globalSQLDataRoot", GlobalSQLDataRoot, returnElement);
                SetValueWithNullCheck("globalEEMArchieveDir", GlobalArchiveDir, returnElement);
                // The brand values that follow are written only when non-null, matching the
                // fallback reads in SetValueByXml.
                SetValueWithNullCheck("globalBrandRegistryRoot", GlobalBrandRegistryRoot, returnElement);
                SetValueWithNullCheck("globalRegistryUninstallRoot", GlobalRegistryUninstallRoot, returnElement);
                SetValueWithNullCheck("globalBrandEEMUser", GlobalBrandSystemUser, returnElement);
                SetValueWithNullCheck("globalBrandCompanyName", GlobalBrandCompanyName, returnElement);
                SetValueWithNullCheck("globalBrandProductName", GlobalBrandProductName, returnElement);
                SetValueWithNullCheck("globalBrandPreviousProductName", GlobalBrandPreviousProductName, returnElement);
                SetValueWithNullCheck("globalBrandProductFormalName", GlobalBrandProductFormalName, returnElement);
                SetValueWithNullCheck("globalBrandProductRangeName", GlobalBrandProductRangeName, returnElement);
                SetValueWithNullCheck("globalBrandProductRangeAndFormalName", GlobalBrandProductRangeAndFormalName, returnElement);
                SetValueWithNullCheck("globalBrandProductTitle", GlobalBrandProductTitle, returnElement);
                SetValueWithNullCheck("globalBrandSQLUser", GlobalBrandSqlUser, returnElement);

                // Written as an int and parsed back with SetNonNullPropertyInt. A non-numeric
                // value edited into the XML makes import throw.
                SetValueWithNullCheck("globalEstimatedSize", GlobalEstimatedSize, returnElement, true);

                // Both passwords must be non-null. If one is missing, neither attribute is
                // written, and import likewise requires both before reading either.
                if (GlobalBrandSqlPassword != null && GlobalBrandIonSqlPassword != null)
                {
                    if (IsEncrypted)
                    {
                        SetValueWithNullCheck("globalBrandSQLPwd", EncryptDecrypt.EncryptString(GlobalBrandSqlPassword), returnElement, true);
                        SetValueWithNullCheck("globalBrandIONSQLPwd", EncryptDecrypt.EncryptString(GlobalBrandIonSqlPassword), returnElement, true);
                    }
                    else
                    {
                        SetValueWithNullCheck("globalBrandSQLPwd", GlobalBrandSqlPassword, returnElement, true);
                        SetValueWithNullCheck("globalBrandIONSQLPwd", GlobalBrandIonSqlPassword, returnElement, true);
                    }
                }

                SetValueWithNullEmptyCheck("globalUpgradeFromRegKey", GlobalUpgradeFromRegKey, returnElement);
                // SetValueWithNullEmptyCheck has already skipped an empty key. This branch runs
                // only for a real key string.
                if (!string.IsNullOrEmpty(GlobalUpgradeFromRegKey))
                {
                    // Splits on backslashes; the last segment is taken as the previous version.
                    // Example: A\B\C gives C. A key ending in a backslash gives an empty last
                    // segment.
                    string[] regKeyArray = GlobalUpgradeFromRegKey.Split('\\');

                    // Written into the shared dictionary after ExportCustomValues has already
                    // copied it. The entry therefore appears as an attribute only on a later
                    // export of this store.
                    CustomPropertiesDictionary["globalPreviousVersion"] = regKeyArray[regKeyArray.Count() - 1];

                    // Upgrade is written first. The setup-type branch below can replace it,
                    // because a second SetAttributeValue with the same name overwrites the first.
                    SetValueWithNullEmptyCheck("globalAction", "Upgrade", returnElement);  // Set globalAction to Upgrade if this is a upgrade installation
                }
                else
                {
                    // Omitted when GlobalAction is null or empty, so no globalAction attribute
                    // appears unless a later branch writes one.
                    SetValueWithNullEmptyCheck("globalAction", GlobalAction, returnElement);
                }

                // Runs after the upgrade decision and takes precedence over it. Example: with an
                // upgrade key set and setup type Backup|BackupFiles, the final attribute is
                // Backup.
                if (!string.IsNullOrEmpty(GlobalSetupType))
                {
                    if (IsCurrentSetupType("Backup|BackupDatabase|BackupFiles"))
                    {
                        // IsCurrentSetupType matches any one of the pipe-separated names, ignoring
                        // case.
                        SetValueWithNullEmptyCheck("globalAction", "Backup", returnElement);  // Set globalAction to Backup if this is a backup operation
                    }
                    else if (IsCurrentSetupType("Restore|RestoreDatabase|RestoreFiles"))
                    {
                        SetValueWithNullEmptyCheck("globalAction", "Restore", returnElement);  // Set globalAction to Restore if this is a restore operation
                    }
                    else
                    {
                        // Overwrites an earlier Upgrade with GlobalAction only when GlobalAction
                        // is non-empty. Example: with an upgrade key, setup type Install and an
                        // empty GlobalAction, Upgrade stays.
                        SetValueWithNullEmptyCheck("globalAction", GlobalAction, returnElement);
                    }
                }

                // These attributes are skipped when null or empty, so an empty value never
                // round-trips as empty. Import then keeps the reader's current value.
                SetValueWithNullEmptyCheck("globalUpgradeInstLangGuid", GlobalUpgradeInstLangGuid, returnElement);
                SetValueWithNullEmptyCheck("globalUpgradeLangPackGuid", GlobalUpgradeLangPackGuid, returnElement);
                SetValueWithNullEmptyCheck("globalUpgradeInstLangCultureName", GlobalUpgradeInstLangCultureName, returnElement);
                SetValueWithNullEmptyCheck("globalSetupPath", GlobalSetupPath, returnElement);
                SetValueWithNullEmptyCheck("globalProductGuid", GlobalProductGuid, returnElement);
                SetValueWithNullEmptyCheck("globalWindowsInstallerGuids", GlobalWindowsInstallerGuids, returnElement);
                SetValueWithNullEmptyCheck("globalPublisher", GlobalPublisher, returnElement);
                SetValueWithNullEmptyCheck("globalDisplayVersion", GlobalDisplayVersion, returnElement);
                SetValueWithNullEmptyCheck("globalInstallProductName", GlobalInstallProductName, returnElement);
                // With ignoreNull false, null is skipped but an empty string is still written,
                // unlike the null-or-empty checks around it.
                SetValueWithNullCheck("globalPreviousInstallProductName", this.GlobalPreviousInstallProductName, returnElement, false);
                // The Uri is formatted with its ToString text. Import rebuilds it with new Uri,
                // which needs an absolute address.
                SetValueWithNullCheck("globalURLInfoAbout", this.GlobalUrlInfoAbout, returnElement, false);
                // Reads the registry on every export, through the static property.
                SetValueWithNullCheck("globalIsx64", GlobalIs64Bit, returnElement, true);
                SetValueWithNullEmptyCheck("globalValidUpgradeGuids", GlobalValidUpgradeGuids, returnElement);
                SetValueWithNullEmptyCheck("globalValidUpgradeVersions", GlobalValidUpgradeVersions, returnElement);
                SetValueWithNullEmptyCheck("globalValidUpgradeServicePacks", GlobalValidUpgradeServicePacks, returnElement);
                SetValueWithNullEmptyCheck("globalIgnoreServicePackCheck", GlobalIgnoreServicePackCheck, returnElement);
                SetValueWithNullEmptyCheck("globalValidUpgradeServicePack", GlobalValidUpgradeServicePack, returnElement);
                SetValueWithNullEmptyCheck("globalInvalidUpgradeVersions", GlobalInvalidUpgradeVersions, returnElement);
                SetValueWithNullEmptyCheck("globalInvalidUpgradeGuids", GlobalInvalidUpgradeGuids, returnElement);
                SetValueWithNullEmptyCheck("globalUpgradeFromVersion", GlobalUpgradeFromVersion, returnElement);
                SetValueWithNullEmptyCheck("globalUpgradeFromGuid", GlobalUpgradeFromGuid, returnElement);
                SetValueWithNullEmptyCheck("globalInvalidProductFound", GlobalInvalidProductFound, returnElement);

                // WMI is queried only when the edition is blank, and the answer is cached on the
                // store. A failed query returns empty, so the next export tries again.
                if (string.IsNullOrWhiteSpace(GlobalOSProductType))
                {
                    var tempProdType = GetOSEdition();
                    GlobalOSProductType = tempProdType;
                }
                SetValueWithNullCheck("globalOSEdition", GlobalOSProductType, returnElement, true);

                // Detection runs only while the type is NotSet. A NotSet result repeats detection
                // on the next export, while NotValid from a failed query is stored and stops
                // further attempts.
                if (GlobalSystemType == OSType.NotSet)
                {
                    var temp = GetOSType();
                    GlobalSystemType = temp;
                }
                SetValueWithNullCheck("globalOSType", GlobalSystemType, returnElement, true);

                // Always re-queried, overwriting any stored value. A failed query stores 0.
                GlobalOSServicePack = GetOsServicePack();
                SetValueWithNullCheck("globalOsServicePack", GlobalOSServicePack, returnElement, true);

                // Reading GlobalBuildNumber fills its cache from the assembly version when no
                // value was set.
                SetValueWithNullEmptyCheck("globalBuildNumber", GlobalBuildNumber, returnElement);
                // Formatted as true or false. Import reads it back through bool.TryParse, which
                // accepts that form.
                SetValueWithNullCheck("SpecifyDBServerCheckBox", SpecifyDBServerCheckBox, returnElement, true);
                // Same bool form, but import compares it case-insensitively to True and changes
                // the stored value only when the attribute exists.
                SetValueWithNullCheck("SpecifyDsdDBServerCheckBox", SpecifyDsdDBServerCheckBox, returnElement, true);//PowerLogic4.0  03.300.0003 Additional Retention type Changes

                // Holds every attribute whose value was non-null, plus the derived and forced ones
                // above.
                return returnElement;
            }
            catch (NullReferenceException ex)
            {
                // Returning null makes GlobalElement and GlobalEncrypted null. The partly built
                // element is dropped, but property changes already made above remain on the store.
                GlobalLog.Log(this, GlobalLog.LogLevel.Error, "ExportGlobalToXml has Null Reference exception: " + ex, (XElement)null);
                return null;
            }
            catch (ApplicationException ex)
            {
                // Only ApplicationException and its subclasses land here. Other exception types
                // propagate to the caller, such as an XmlException from an invalid custom key
                // name.
                GlobalLog.Log(this, GlobalLog.LogLevel.Error, "ExportGlobalToXml has exception: " + ex, (XElement)null);
                return null;
            }
        }

        /// <summary>
        /// IsSelectedSqlLocal
        /// </summary>
        /// <param name="currDBMachine"></param>
        /// <returns></returns>
        private static bool IsSelectedSqlLocal(string currDBMachine)
        {
            // Check the machine name
            if (string.Compare(currDBMachine, Environment.MachineName, true, CultureInfo.InvariantCulture) == 0)
            {
                // Case-insensitive invariant match against this machine's name.
                return true;
            }

            // Does it have the word localhost
            if (string.Compare(currDBMachine, "localhost", true, CultureInfo.InvariantCulture) == 0)
            {
                // The literal localhost, in any case, counts as local.
                return true;
            }

            // Just a "dot" will be assumed to be local
            if (string.Compare(currDBMachine, ".", true, CultureInfo.InvariantCulture) == 0)
            {
                // A lone dot counts as local.
                return true;
            }

            // Just a "(local)" will be assumed to be local
            if (string.Compare(currDBMachine, "(local)", true, CultureInfo.InvariantCulture) == 0)
            {
                // (local) in any case counts as local.
                return true;
            }

            // Only exact matches count. A fully qualified name of this machine or an IP address
            // returns false, and so does null.
            return false;
        }

        private static void SetValueWithNullCheck(string valueToSet, object attibuteObject, XElement returnElement, bool ignoreNull = false)
        {
            // The non-short-circuit | gives the same result as || here, because both operands are
            // plain bools. With ignoreNull true, a null value still reaches SetAttributeValue.
            if (attibuteObject != null | ignoreNull)
            {
                // SetAttributeValue adds or replaces the attribute. A null value removes any
                // attribute of that name. Non-string values are formatted by LINQ to XML: bools as
                // true or false, enums by member name.
                returnElement.SetAttributeValue(valueToSet, attibuteObject);
            }
        }

        private void LoadCustomValuesToDictionary(IEnumerable<XAttribute> customValuesX, Dictionary<string, string> customPropertiesDictionary)
        {
            //ISSUE - There is a known issue where if values are saved at different layers they may not be deleted when passing down to lower layers since there is not 
            //reset at each layer, it keeps the custom values given by the CLP.
            foreach (var x in customValuesX)
            {
                // Keys keep the full attribute name, prefix included. An existing key is
                // overwritten, and keys not in the new XML are never removed, so entries
                // accumulate across imports into the same store.
                customPropertiesDictionary[x.Name.ToString()] = x.Value;
            }
        }

        private static void ExportCustomValues(Dictionary<string, string> customValues, XElement returnElement)
        {
            // Writes every entry whatever its name. A named attribute written later with the same
            // name replaces it.
            foreach (var customPair in customValues)
            {
                // The string key is converted to an XName. A key that is not a valid XML name
                // throws at this point.
                returnElement.SetAttributeValue(customPair.Key, customPair.Value);
            }
        }

        private static void SetValueWithNullEmptyCheck(string valueToSet, string attibuteString, XElement returnElement)
        {
            // Both null and empty skip the write, so an empty property produces no attribute at
            // all.
            if (!string.IsNullOrEmpty(attibuteString))
            {
                returnElement.SetAttributeValue(valueToSet, attibuteString);
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// GlobalPropertyStore
        /// </summary>
        /// <remarks>Constructor loads defaults in to all </remarks>
        public GlobalPropertyStore()
        {
            // The only place the dictionary is created. The XML constructor chains here before
            // reading attributes, so the custom-value load in SetValueByXml always has a
            // dictionary to fill.
            _customPropertiesDictionaryPriv = new Dictionary<string, string>();
        }

        /// <summary>
        /// GlobalPropertyStore
        /// </summary>
        /// <param name="globalProperty"></param>
        /// <param name="isEncrypted"></param>
        public GlobalPropertyStore(XElement globalProperty, bool isEncrypted) : this()
        {
            // set class members that are not application unique
            SetValueByXml(globalProperty, isEncrypted);
        }
        #endregion

        /// ported from bui.cs
        /// <summary>
        /// SetValueByXml
        /// </summary>
        /// <param name="globalProperty"></param>
        /// <param name="isEncrypted"></param>
        public void SetValueByXml(XElement globalProperty, bool isEncrypted)
        {
            // Rejected before any property changes. When called from the XML constructor, the
            // exception leaves the constructor.
            if (null == globalProperty)
            {
                throw new ArgumentNullException("globalProperty");
            }

            // Catches only NullReferenceException and ApplicationException; it logs them and
            // returns, leaving the properties assigned so far in place. Other exceptions
            // propagate: FormatException or OverflowException from Int32.Parse, UriFormatException
            // from new Uri, and NotImplementedException from SetGlobalOSType.
            try
            {
                //we must do this first to make sure we don'tF overwrite  HardcodedProperties
                IEnumerable<XAttribute> propertiesX = from attribute in globalProperty.Attributes()
                                                      where attribute.Name.ToString().StartsWith("Custom_")
                                                      select attribute;

                // Custom values are loaded before the named ones. Only attributes whose names
                // start with Custom_ enter the dictionary; attributes with other unknown names are
                // ignored.
                LoadCustomValuesToDictionary(propertiesX, CustomPropertiesDictionary);

                // Each SetNonNullProperty call passes the current value as its fallback. A missing
                // attribute leaves the property untouched, while an attribute present with empty
                // text sets the property to empty.
                GlobalProductGuid = SetNonNullProperty(globalProperty, "globalProductGuid", GlobalProductGuid);
                GlobalWindowsInstallerGuids = SetNonNullProperty(globalProperty, "globalWindowsInstallerGuids", GlobalWindowsInstallerGuids);
                // Goes through the change-checking setter, so subscribers hear about the setup
                // type only when it differs. The globalAction logic below depends on this value
                // already being set.
                GlobalSetupType = SetNonNullProperty(globalProperty, "globalSetupType", GlobalSetupType);
                GlobalServerType = SetNonNullProperty(globalProperty, "globalServerType", GlobalServerType);
                GlobalSqlType = SetNonNullProperty(globalProperty, "globalSqlType", GlobalSqlType);
                GlobalSqlLogOnMode = SetNonNullProperty(globalProperty, "globalSqlLogOnMode", GlobalSqlLogOnMode);
                GlobalDsdSqlLogOnMode = SetNonNullProperty(globalProperty, "GlobalDsdSqlLogOnMode", GlobalDsdSqlLogOnMode);
                GlobalUserName = SetNonNullProperty(globalProperty, "globalUserName", GlobalUserName);
                GlobalSupervisorName = SetNonNullProperty(globalProperty, "globalSupervisorName", GlobalSupervisorName);
                GlobalUserName1 = SetNonNullProperty(globalProperty, "globalUserName1", GlobalUserName1);
                GlobalUserName2 = SetNonNullProperty(globalProperty, "globalUserName2", GlobalUserName2);
                GlobalUserName3 = SetNonNullProperty(globalProperty, "globalUserName3", GlobalUserName3);
                GlobalUserPassword1 = SetNonNullProperty(globalProperty, "globalUserPassword1", GlobalUserPassword1);
                GlobalUserPassword2 = SetNonNullProperty(globalProperty, "globalUserPassword2", GlobalUserPassword2);
                GlobalUserPassword3 = SetNonNullProperty(globalProperty, "globalUserPassword3", GlobalUserPassword3);
                GlobalCompanyName = SetNonNullProperty(globalProperty, "globalCompanyName", GlobalCompanyName);
                // A different key resets GlobalProductKeyVerifyStatus to NeedVerify. An unchanged
                // key leaves the status alone.
                GlobalProductKey = SetNonNullProperty(globalProperty, "globalProductKey", GlobalProductKey);
                GlobalIonDataSourceSignature = SetNonNullProperty(globalProperty, "globalIonDataSourceSignature", GlobalIonDataSourceSignature);
                GlobalAppModsUserPassword = SetNonNullProperty(globalProperty, "globalAppModsUserPassword", GlobalAppModsUserPassword);
                GlobalPreviousIonVersion = SetNonNullProperty(globalProperty, "globalPreviousIonVersion", GlobalPreviousIonVersion);
                GlobalPreviousIonVersionOnRestore = SetNonNullProperty(globalProperty, "globalPreviousIonVersionOnRestore", GlobalPreviousIonVersionOnRestore);
                GlobalPreviousIonServerName = SetNonNullProperty(globalProperty, "globalPreviousIonServerName", GlobalPreviousIonServerName);
                GlobalPreviousIonServicePack = SetNonNullProperty(globalProperty, "globalPreviousIonServicePack", GlobalPreviousIonServicePack);
                GlobalPreviousIonServicePackOnRestore = SetNonNullProperty(globalProperty, "globalPreviousIonServicePackOnRestore", GlobalPreviousIonServicePackOnRestore);
                GlobalPreviousIonReportServerPath = SetNonNullProperty(globalProperty, "globalPreviousIonReportServerPath", GlobalPreviousIonReportServerPath);
                GlobalPreviousIonSystemPath = SetNonNullProperty(globalProperty, "globalPreviousIonSystemPath", GlobalPreviousIonSystemPath);
                GlobalPreviousIonConfigPath = SetNonNullProperty(globalProperty, "globalPreviousIonConfigPath", GlobalPreviousIonConfigPath);
                GlobalIonDataDBPhysicalPath = SetNonNullProperty(globalProperty, "globalIonDataDBPhysicalPath", GlobalIonDataDBPhysicalPath);
                GlobalPreviousDBServer = SetNonNullProperty(globalProperty, "globalPreviousDBServer", GlobalPreviousDBServer);
                GlobalIonNetworkDBPhysicalPath = SetNonNullProperty(globalProperty, "globalIonNetworkDBPhysicalPath", GlobalIonNetworkDBPhysicalPath);
                GlobalIonSystemLogDBPhysicalPath = SetNonNullProperty(globalProperty, "globalIonSystemLogDBPhysicalPath", GlobalIonSystemLogDBPhysicalPath);
                GlobalIonDataDBLogicalDataName = SetNonNullProperty(globalProperty, "globalIonDataDBLogicalDataName", GlobalIonDataDBLogicalDataName);
                GlobalIonNetworkDBLogicalDataName = SetNonNullProperty(globalProperty, "globalIonNetworkDBLogicalDataName", GlobalIonNetworkDBLogicalDataName);
                GlobalIonSystemLogDBLogicalDataName = SetNonNullProperty(globalProperty, "globalIonSystemLogDBLogicalDataName", GlobalIonSystemLogDBLogicalDataName);
                GlobalIonDataDBLogicalLogName = SetNonNullProperty(globalProperty, "globalIonDataDBLogicalLogName", GlobalIonDataDBLogicalLogName);
                GlobalIonNetworkDBLogicalLogName = SetNonNullProperty(globalProperty, "globalIonNetworkDBLogicalLogName", GlobalIonNetworkDBLogicalLogName);
                GlobalIonSystemLogDBLogicalLogName = SetNonNullProperty(globalProperty, "globalIonSystemLogDBLogicalLogName", GlobalIonSystemLogDBLogicalLogName);
                GlobalDetectedSetupType = SetNonNullProperty(globalProperty, "globalDetectedSetupType", GlobalDetectedSetupType);
                // First assignment of the database server. It is replaced below when
                // globalSqlInstanceName is present.
                GlobalDatabaseServer = SetNonNullProperty(globalProperty, "globalDBServer", GlobalDatabaseServer);
                GlobalValidUpgradeGuids = SetNonNullProperty(globalProperty, "globalValidUpgradeGuids", GlobalValidUpgradeGuids);
                GlobalValidUpgradeVersions = SetNonNullProperty(globalProperty, "globalValidUpgradeVersions", GlobalValidUpgradeVersions);
                GlobalValidUpgradeServicePacks = SetNonNullProperty(globalProperty, "globalValidUpgradeServicePacks", GlobalValidUpgradeServicePacks);
                GlobalIgnoreServicePackCheck = SetNonNullProperty(globalProperty, "globalIgnoreServicePackCheck", GlobalIgnoreServicePackCheck);
                GlobalValidUpgradeServicePack = SetNonNullProperty(globalProperty, "globalValidUpgradeServicePack", GlobalValidUpgradeServicePack);
                GlobalInvalidUpgradeVersions = SetNonNullProperty(globalProperty, "globalInvalidUpgradeVersions", GlobalInvalidUpgradeVersions);
                GlobalInvalidUpgradeGuids = SetNonNullProperty(globalProperty, "globalInvalidUpgradeGuids", GlobalInvalidUpgradeGuids);
                GlobalUpgradeFromVersion = SetNonNullProperty(globalProperty, "globalUpgradeFromVersion", GlobalUpgradeFromVersion);
                // Read before the globalAction logic, so the upgrade key from this XML, or the one
                // kept from before, decides the Upgrade default.
                GlobalUpgradeFromRegKey = SetNonNullProperty(globalProperty, "globalUpgradeFromRegKey", GlobalUpgradeFromRegKey);
                GlobalUpgradeInstLangGuid = SetNonNullProperty(globalProperty, "globalUpgradeInstLangGuid", GlobalUpgradeInstLangGuid);
                GlobalUpgradeLangPackGuid = SetNonNullProperty(globalProperty, "globalUpgradeLangPackGuid", GlobalUpgradeLangPackGuid);
                GlobalUpgradeInstLangCultureName = SetNonNullProperty(globalProperty, "globalUpgradeInstLangCultureName", GlobalUpgradeInstLangCultureName);
                GlobalNonInstallSetupTypes = SetNonNullProperty(globalProperty, "globalNonInstallSetupTypes", GlobalNonInstallSetupTypes);

                if (!string.IsNullOrEmpty(GlobalUpgradeFromRegKey))
                {
                    // An explicit globalAction attribute wins over Upgrade. Upgrade applies only
                    // when the attribute is absent.
                    GlobalAction = SetNonNullProperty(globalProperty, "globalAction", "Upgrade"); // Set globalAction to Upgrade if this is a upgrade installation
                }
                else
                {
                    // Without an upgrade key, the attribute or the current GlobalAction is used.
                    GlobalAction = SetNonNullProperty(globalProperty, "globalAction", GlobalAction);
                }

                // With globalAction present in the XML, every branch ends with that attribute's
                // value. The computed Backup or Restore applies only when the attribute is absent.
                // Example: no globalAction and setup type Restore|RestoreFiles gives Restore, even
                // if Upgrade was set just above.
                if (!string.IsNullOrEmpty(GlobalSetupType))
                {
                    if (IsCurrentSetupType("Backup|BackupDatabase|BackupFiles"))
                    {
                        GlobalAction = SetNonNullProperty(globalProperty, "globalAction", "Backup");  // Set globalAction to Backup if this is a backup operation
                    }
                    else if (IsCurrentSetupType("Restore|RestoreDatabase|RestoreFiles"))
                    {
                        GlobalAction = SetNonNullProperty(globalProperty, "globalAction", "Restore");  // Set globalAction to Restore if this is a restore operation
                    }
                    else
                    {
                        // Without a Backup or Restore type, the value chosen above is passed as
                        // the fallback, so it survives when the attribute is missing.
                        GlobalAction = SetNonNullProperty(globalProperty, "globalAction", GlobalAction);
                    }
                }

                // Read after the action logic. It has no effect on it.
                GlobalUpgradeFromGuid = SetNonNullProperty(globalProperty, "globalUpgradeFromGuid", GlobalUpgradeFromGuid);
                GlobalInvalidProductFound = SetNonNullProperty(globalProperty, "globalInvalidProductFound", GlobalInvalidProductFound);

                if (globalProperty.Attribute("globalIsDsdConfigured") != null)
                {
                    // Case-insensitive comparison with True. Example: true, TRUE and True give
                    // true; any other text, including 1, gives false.
                    GlobalIsDsdConfigured = globalProperty.Attribute("globalIsDsdConfigured").Value.ToUpper(CultureInfo.InvariantCulture) == bool.TrueString.ToUpper(CultureInfo.InvariantCulture);
                }

                //
                // Modify the database server names as needed
                //
                #region handle sql db server
                // the variables to use in connecting to the database
                string globalSqlDB_DBName = null;
                string globalSqlDB_DBInst = null;

                // get string values
                globalSqlDB_DBName = SetNonNullProperty(globalProperty, "globalDBName", globalSqlDB_DBName);
                // The instance is read into a local only. It is used to rebuild
                // GlobalDatabaseServer, not stored separately.
                globalSqlDB_DBInst = SetNonNullProperty(globalProperty, "globalSqlInstanceName", globalSqlDB_DBInst);
                // combine into the database server
                if (globalSqlDB_DBInst != null)
                {
                    // if the instance is the default, use just the DB
                    if (globalSqlDB_DBInst == "MSSQLSERVER")
                    {
                        // Example: name SRV with instance MSSQLSERVER gives SRV, the inverse of
                        // the split done on export.
                        GlobalDatabaseServer = globalSqlDB_DBName;
                    }
                    else
                    {
                        // Example: name SRV with instance SQL1 gives SRV\SQL1. This overrides the
                        // globalDBServer value read earlier.
                        GlobalDatabaseServer = globalSqlDB_DBName + "\\" + globalSqlDB_DBInst;
                    }
                }
                #endregion

                #region handle SQL report server
                // the variables to use in connecting to the database
                string globalReportDB_DBName = null;
                string globalReportDB_DBTempName = null;

                // get string values
                globalReportDB_DBName = SetNonNullProperty(globalProperty, "globalRSDBName", globalReportDB_DBName);
                // Both database names stay in locals. SetReportServerValues uses them only to
                // choose between the default and the named-instance server string.
                globalReportDB_DBTempName = SetNonNullProperty(globalProperty, "globalRSTempDBName", globalReportDB_DBTempName);

                //Need to set this global variables while repairing...
                GlobalReportServerInstanceName = SetNonNullProperty(globalProperty, "globalRSInstanceName", GlobalReportServerInstanceName);
                if (GlobalReportServerInstanceName == string.Empty)
                {
                    // An empty instance becomes the default name. A missing attribute leaves the
                    // previous value, which may still be null.
                    GlobalReportServerInstanceName = "MSSQLSERVER"; // default name
                }
                // Must be read before SetReportServerValues, which composes GlobalReportServer
                // from this machine name and the instance.
                GlobalReportServerMachineName = SetNonNullProperty(globalProperty, "globalRSMachineName", GlobalReportServerMachineName);
                GlobalReportServerVirtualDir = SetNonNullProperty(globalProperty, "globalEnteredRSVDir", GlobalReportServerVirtualDir);
                GlobalReportServerVersion = SetNonNullProperty(globalProperty, "globalReportServerVersion", GlobalReportServerVersion); //PowerLogic - Report Server Version

                // Runs after the machine and instance are read, because it combines them.
                // globalReportServer, read later, overrides its result when present.
                SetReportServerValues(globalProperty, globalReportDB_DBName, globalReportDB_DBTempName);
                #endregion

                // The folder and connection-string values that follow are plain copies with
                // keep-current fallback. No decryption applies to the data connection strings.
                GlobalProgramFileFolder = SetNonNullProperty(globalProperty, "globalProgramFileFolder", GlobalProgramFileFolder);
                GlobalDatabaseFolder = SetNonNullProperty(globalProperty, "globalDatabaseFolder", GlobalDatabaseFolder);
                GlobalSystemDriveFolder = SetNonNullProperty(globalProperty, "globalSystemDriveFolder", GlobalSystemDriveFolder);
                GlobalDatabaseBackupFolder = SetNonNullProperty(globalProperty, "globalDatabaseBackupFolder", GlobalDatabaseBackupFolder);
                GlobalGenericFileLocation = SetNonNullProperty(globalProperty, "globalGenericFileDestination", GlobalGenericFileLocation);
                GlobalIonDataConnectionString = SetNonNullProperty(globalProperty, "globalIonDataConnectionString", GlobalIonDataConnectionString);
                GlobalIonNetworkConnectionString = SetNonNullProperty(globalProperty, "globalIonNetworkConnectionString", GlobalIonNetworkConnectionString);
                GlobalWebReportAddress = SetNonNullProperty(globalProperty, "globalWebReportAddress", GlobalWebReportAddress);
                GlobalVirtualRoot = SetNonNullProperty(globalProperty, "globalVirtualRoot", GlobalVirtualRoot);
                GlobalSecondaryVirtualRoot = SetNonNullProperty(globalProperty, "globalSecondaryVirtualRoot", GlobalSecondaryVirtualRoot);
                GlobalNetworkShareName = SetNonNullProperty(globalProperty, "globalNetworkShareName", GlobalNetworkShareName);
                // The language settings are stored as given, with no validation.
                GlobalApplicationLanguage = SetNonNullProperty(globalProperty, "globalApplicationLanguage", GlobalApplicationLanguage);
                GlobalApplicationLanguageID = SetNonNullProperty(globalProperty, "globalApplicationLanguageId", GlobalApplicationLanguageID);
                GlobalLanguageSpecificCulture = SetNonNullProperty(globalProperty, "globalLanguageSpecificCulture", GlobalLanguageSpecificCulture);
                GlobalRegionalSetting = SetNonNullProperty(globalProperty, "globalRegionalSetting", GlobalRegionalSetting);
                GlobalRegionalSetting = SetNonNullProperty(globalProperty, "globalRegionalSetting", GlobalRegionalSetting);
                GlobalSupportedLanguages = SetNonNullProperty(globalProperty, "globalSupportedLanguages", GlobalSupportedLanguages);
                GlobalRemoteServer = SetNonNullProperty(globalProperty, "globalRemoteServer", GlobalRemoteServer);
                // Changing the edition changes GlobalIsSQLExpress, which is derived from it on
                // every read.
                GlobalSQLEdition = SetNonNullProperty(globalProperty, "globalSQLEdition", GlobalSQLEdition);
                // globalIONDBName is always present in exported XML, empty when unset, so a round
                // trip sets this to empty rather than null.
                GlobalExternalDBName = SetNonNullProperty(globalProperty, "globalIONDBName", GlobalExternalDBName);
                GlobalLogOn = SetNonNullProperty(globalProperty, "globalLoginId", GlobalLogOn);

                if (globalProperty.Attribute("globalDbPassword") != null)
                {
                    if (isEncrypted)
                    {
                        // The attribute is known to exist, so .Value here does not throw.
                        var valueToSet = globalProperty.Attribute("globalDbPassword").Value;
                        // An empty encrypted value is taken as empty text and not passed to
                        // DecryptString. This matches export, which writes an unencrypted empty
                        // value for a null password.
                        if (String.IsNullOrEmpty(valueToSet))
                        {
                            GlobalDBPassword = String.Empty;
                        }
                        else
                            GlobalDBPassword = EncryptDecrypt.DecryptString(valueToSet);

                    }
                    else
                        GlobalDBPassword = globalProperty.Attribute("globalDbPassword").Value;
                }

                // Same pattern as the DB password: a present attribute is decrypted when
                // isEncrypted is set, except when it is empty; an absent attribute keeps the
                // current value.
                if (globalProperty.Attribute("globalConnectionString") != null)
                {
                    if (isEncrypted)
                    {
                        var valueToSet = globalProperty.Attribute("globalConnectionString").Value;
                        if (String.IsNullOrEmpty(valueToSet))
                        {
                            GlobalConnectionString = String.Empty;
                        }
                        else
                            GlobalConnectionString = EncryptDecrypt.DecryptString(valueToSet);
                    }
                    else
                        GlobalConnectionString = globalProperty.Attribute("globalConnectionString").Value;
                }

                // Same decrypt-or-copy handling for the application-modules connection string.
                if (globalProperty.Attribute("globalAppModsConnectionString") != null)
                {
                    if (isEncrypted)
                    {
                        var valueToSet = globalProperty.Attribute("globalAppModsConnectionString").Value;

                        if (String.IsNullOrEmpty(valueToSet))
                        {
                            GlobalAppModsConnectionString = String.Empty;
                        }
                        else
                            GlobalAppModsConnectionString = EncryptDecrypt.DecryptString(valueToSet);
                    }
                    else
                        GlobalAppModsConnectionString = globalProperty.Attribute("globalAppModsConnectionString").Value;
                }

                #region handle sql system EEM DB
                // the variables to use in connecting to the EEM database
                string globalSyslogDB_DBName = null;
                string globalSyslogDB_DBInst = null;

                // get string values
                globalSyslogDB_DBName = SetNonNullProperty(globalProperty, "globalEEMDBName", globalSyslogDB_DBName);
                // The EEM name parts are recombined exactly like the database server.
                globalSyslogDB_DBInst = SetNonNullProperty(globalProperty, "globalEEMSqlInstanceName", globalSyslogDB_DBInst);
                // combine into the database server
                if (globalSyslogDB_DBInst != null)
                {
                    // if the instance is the default, use just the DB
                    if (globalSyslogDB_DBInst == "MSSQLSERVER")
                    {
                        // The default instance yields just the host name. Example: SYS with
                        // MSSQLSERVER gives SYS.
                        GlobalSystemDatabaseServer = globalSyslogDB_DBName;
                    }
                    else
                    {
                        // Example: SYS with EEM gives SYS\EEM.
                        GlobalSystemDatabaseServer = globalSyslogDB_DBName + "\\" + globalSyslogDB_DBInst;
                    }
                }
                #endregion

                // An explicit globalReportServer replaces whatever SetReportServerValues composed
                // above.
                GlobalReportServer = SetNonNullProperty(globalProperty, "globalReportServer", GlobalReportServer);
                // Read after the recombination, so an exported globalEEMDbServer, which is always
                // present when the server was non-null, has the final say.
                GlobalSystemDatabaseServer = SetNonNullProperty(globalProperty, "globalEEMDbServer", GlobalSystemDatabaseServer);
                GlobalSystemServerMachine = SetNonNullProperty(globalProperty, "globalSystemServerMachine", GlobalSystemServerMachine);
                GlobalNetworkServiceLocalizedName = SetNonNullProperty(globalProperty, "globalNetworkServiceLocalizedName", GlobalNetworkServiceLocalizedName);
                GlobalNetworkServiceLocalizedNameNoDomain = SetNonNullProperty(globalProperty, "globalNetworkServiceLocalizedNameNoDomain", GlobalNetworkServiceLocalizedNameNoDomain);
                // Log-on names are copied in clear. Only the password attributes below are
                // decrypted.
                GlobalSystemDatabaseLogOn = SetNonNullProperty(globalProperty, "globalEEMDbLoginId", GlobalSystemDatabaseLogOn);

                // The EEM password is decrypted only when present, non-empty and flagged as
                // encrypted. An absent attribute keeps the current value.
                if (globalProperty.Attribute("globalEEMDbLoginPassword") != null)
                {
                    if (isEncrypted)
                    {
                        var valueToSet = globalProperty.Attribute("globalEEMDbLoginPassword").Value;

                        if (String.IsNullOrEmpty(valueToSet))
                        {
                            GlobalSystemDatabasePassword = String.Empty;
                        }
                        else
                            GlobalSystemDatabasePassword = EncryptDecrypt.DecryptString(valueToSet);
                    }
                    else
                        GlobalSystemDatabasePassword = globalProperty.Attribute("globalEEMDbLoginPassword").Value;
                }
                // Same handling for the supervisor password.
                if (globalProperty.Attribute("globalSupervisorPassword") != null)
                {
                    if (isEncrypted)
                    {
                        var valueToSet = globalProperty.Attribute("globalSupervisorPassword").Value;

                        if (String.IsNullOrEmpty(valueToSet))
                        {
                            GlobalSupervisorPassword = String.Empty;
                        }
                        else
                            GlobalSupervisorPassword = EncryptDecrypt.DecryptString(valueToSet);
                    }
                    else
                        GlobalSupervisorPassword = globalProperty.Attribute("globalSupervisorPassword").Value;
                }
                // Same handling for the DSD password. When absent, the constructor's initial value
                // or the previous value remains.
                if (globalProperty.Attribute("globalDsdDbLoginPassword") != null)  //9.0
                {
                    if (isEncrypted)
                    {
                        var valueToSet = globalProperty.Attribute("globalDsdDbLoginPassword").Value;

                        if (String.IsNullOrEmpty(valueToSet))
                        {
                            GlobalDsdSystemDatabasePassword = String.Empty;
                        }
                        else
                            GlobalDsdSystemDatabasePassword = EncryptDecrypt.DecryptString(valueToSet);
                    }
                    else
                        GlobalDsdSystemDatabasePassword = globalProperty.Attribute("globalDsdDbLoginPassword").Value;
                }

                // Size values stay text, matching how they are exported.
                GlobalIonNetworkDBSize = SetNonNullProperty(globalProperty, "globalIonNetworkDBSize", GlobalIonNetworkDBSize);
                GlobalIonDataDBSize = SetNonNullProperty(globalProperty, "globalIonDataDBSize", GlobalIonDataDBSize);
                GlobalIonSystemLogDBSize = SetNonNullProperty(globalProperty, "globalIonSystemLogDBSize", GlobalIonSystemLogDBSize);
                GlobalIonConfigFolderSize = SetNonNullProperty(globalProperty, "globalIonConfigFolderSize", GlobalIonConfigFolderSize);
                GlobalSpaceRequired = SetNonNullProperty(globalProperty, "globalSpaceRequired", GlobalSpaceRequired);
                // Int32.Parse with the current culture. Non-numeric text throws FormatException,
                // which the catch blocks here do not handle.
                GlobalDataGrowDataFile = SetNonNullPropertyInt(globalProperty, "globalEEMDataGrowDataFile", GlobalDataGrowDataFile);
                GlobalDataGrowLogFile = SetNonNullPropertyInt(globalProperty, "globalEEMDataGrowLogFile", GlobalDataGrowLogFile);
                GlobalSystemLogGrowDataFile = SetNonNullPropertyInt(globalProperty, "globalEEMSyslogGrowDataFile", GlobalSystemLogGrowDataFile);
                GlobalSystemLogGrowLogFile = SetNonNullPropertyInt(globalProperty, "globalEEMSyslogGrowLogFile", GlobalSystemLogGrowLogFile);
                GlobalDataFileLocation = SetNonNullProperty(globalProperty, "globalEEMDataMDFLocation", GlobalDataFileLocation);
                GlobalDataLogFileLocation = SetNonNullProperty(globalProperty, "globalEEMDataLDFLocation", GlobalDataLogFileLocation);
                GlobalSystemLogDataLocation = SetNonNullProperty(globalProperty, "globalEEMSyslogMDFlocation", GlobalSystemLogDataLocation);
                GlobalSystemLogLocation = SetNonNullProperty(globalProperty, "globalEEMSyslogLDFLocation", GlobalSystemLogLocation);
                GlobalBackupDir = SetNonNullProperty(globalProperty, "globalEEMBackupDir", GlobalBackupDir);
                GlobalSQLDataRoot = SetNonNullProperty(globalProperty, "globalSQLDataRoot", GlobalSQLDataRoot);
                // Attribute name spelt globalEEMArchieveDir, identical on export, so the round
                // trip matches.
                GlobalArchiveDir = SetNonNullProperty(globalProperty, "globalEEMArchieveDir", GlobalArchiveDir);
                GlobalBrandRegistryRoot = SetNonNullProperty(globalProperty, "globalBrandRegistryRoot", GlobalBrandRegistryRoot);
                GlobalRegistryUninstallRoot = SetNonNullProperty(globalProperty, "globalRegistryUninstallRoot", GlobalRegistryUninstallRoot);
                GlobalBrandSystemUser = SetNonNullProperty(globalProperty, "globalBrandEEMUser", GlobalBrandSystemUser);
                GlobalBrandSqlUser = SetNonNullProperty(globalProperty, "globalBrandSQLUser", GlobalBrandSqlUser);
                // Parsed like the growth settings. A missing attribute keeps the current size.
                GlobalEstimatedSize = SetNonNullPropertyInt(globalProperty, "globalEstimatedSize", GlobalEstimatedSize);

                // Both attributes must exist; with only one present, neither password changes.
                if (globalProperty.Attribute("globalBrandSQLPwd") != null && globalProperty.Attribute("globalBrandIONSQLPwd") != null)
                {
                    if (isEncrypted)
                    {
                        // Each of the two passwords checks for empty text on its own, so one can
                        // be empty while the other is decrypted.
                        var valueToSet = globalProperty.Attribute("globalBrandSQLPwd").Value;

                        if (String.IsNullOrEmpty(valueToSet))
                        {
                            GlobalBrandSqlPassword = String.Empty;
                        }
                        else
                            GlobalBrandSqlPassword = EncryptDecrypt.DecryptString(globalProperty.Attribute("globalBrandSQLPwd").Value);
                        var valueToSetOne = globalProperty.Attribute("globalBrandIONSQLPwd").Value;

                        if (String.IsNullOrEmpty(valueToSetOne))
                        {
                            GlobalBrandIonSqlPassword = String.Empty;
                        }
                        else
                            GlobalBrandIonSqlPassword = EncryptDecrypt.DecryptString(globalProperty.Attribute("globalBrandIONSQLPwd").Value);
                    }
                    else
                    {
                        // In clear mode the values are copied unchanged, empty ones included.
                        GlobalBrandSqlPassword = globalProperty.Attribute("globalBrandSQLPwd").Value;
                        GlobalBrandIonSqlPassword = globalProperty.Attribute("globalBrandIONSQLPwd").Value;
                    }
                }

                // The brand names are plain copies with keep-current fallback.
                GlobalBrandCompanyName = SetNonNullProperty(globalProperty, "globalBrandCompanyName", GlobalBrandCompanyName);
                GlobalBrandProductName = SetNonNullProperty(globalProperty, "globalBrandProductName", GlobalBrandProductName);
                GlobalBrandPreviousProductName = SetNonNullProperty(globalProperty, "globalBrandPreviousProductName", GlobalBrandPreviousProductName);
                GlobalBrandProductFormalName = SetNonNullProperty(globalProperty, "globalBrandProductFormalName", GlobalBrandProductFormalName);
                GlobalBrandProductRangeName = SetNonNullProperty(globalProperty, "globalBrandProductRangeName", GlobalBrandProductRangeName);
                GlobalBrandProductRangeAndFormalName = SetNonNullProperty(globalProperty, "globalBrandProductRangeAndFormalName", GlobalBrandProductRangeAndFormalName);
                GlobalBrandProductTitle = SetNonNullProperty(globalProperty, "globalBrandProductTitle", GlobalBrandProductTitle);

                // ported over from Install.cs
                GlobalSetupPath = SetNonNullProperty(globalProperty, "globalSetupPath", GlobalSetupPath);
                GlobalPublisher = SetNonNullProperty(globalProperty, "globalPublisher", GlobalPublisher);
                GlobalDisplayVersion = SetNonNullProperty(globalProperty, "globalDisplayVersion", GlobalDisplayVersion);
                GlobalInstallProductName = SetNonNullProperty(globalProperty, "globalInstallProductName", GlobalInstallProductName);
                GlobalPreviousInstallProductName = SetNonNullProperty(globalProperty, "globalPreviousInstallProductName", GlobalPreviousInstallProductName);
                // Reading GlobalBuildNumber as the fallback fills its cache from the assembly
                // version, so after import it is never empty.
                GlobalBuildNumber = SetNonNullProperty(globalProperty, "globalBuildNumber", GlobalBuildNumber);
                // A blank edition here makes the next export query WMI for it.
                GlobalOSProductType = SetNonNullProperty(globalProperty, "globalOSEdition", GlobalOSProductType);

                if (globalProperty.Attribute("globalURLInfoAbout") != null)
                {
                    // new Uri needs an absolute address. Empty or relative text throws
                    // UriFormatException, which is not caught here.
                    GlobalUrlInfoAbout = new Uri(globalProperty.Attribute("globalURLInfoAbout").Value);
                }

                // Maps the globalOSType text back to the enum.
                SetGlobalOSType(globalProperty);

                // Unlike most settings, an absent or unparseable attribute resets this to false
                // instead of keeping the current value.
                SpecifyDBServerCheckBox = GetSpecifyDbServerCheckBoxValue(globalProperty);

                if (globalProperty.Attribute("SpecifyDsdDBServerCheckBox") != null)
                {
                    // Case-insensitive True check. The default of true stays when the attribute is
                    // absent.
                    SpecifyDsdDBServerCheckBox = globalProperty.Attribute("SpecifyDsdDBServerCheckBox").Value.ToUpper(CultureInfo.InvariantCulture) == bool.TrueString.ToUpper(CultureInfo.InvariantCulture);
                }
            }
            catch (NullReferenceException ex)
            {
                // Logged only. Properties assigned before the exception keep their new values, and
                // the rest stay as they were.
                GlobalLog.Log(this, GlobalLog.LogLevel.Error, "SetValueByXml Null Reference exception" + ex, (XElement)null);
            }
            catch (ApplicationException ex)
            {
                GlobalLog.Log(this, GlobalLog.LogLevel.Error, "SetValueByXml Application exception" + ex, (XElement)null);
            }
        }

        /// <summary>
        /// IsCurrentSetupType
        /// </summary>
        /// <param name="setupTypes"></param>
        /// <returns></returns>
        public bool IsCurrentSetupType(string setupTypes)
        {
            // A null or empty argument, or no current setup type, returns false.
            if (string.IsNullOrEmpty(setupTypes) || string.IsNullOrEmpty(this.GlobalSetupType))
            {
                return false;
            }

            // Both strings can hold several pipe-separated names. Empty segments, for example from
            // a trailing pipe, are kept and can match each other.
            string[] currentSetupTypes = this.GlobalSetupType.Split(new char[] { '|' });
            string[] inputSetupTypes = setupTypes.Split(new char[] { '|' });

            foreach (string currentSetupType in currentSetupTypes)
            {
                foreach (string inputSetupType in inputSetupTypes)
                {
                    // Case-insensitive comparison of every pair. Example: current
                    // Install|BackupFiles against Backup|BackupDatabase|BackupFiles matches on
                    // BackupFiles and returns true.
                    if (currentSetupType.ToLowerInvariant() == inputSetupType.ToLowerInvariant())
                    {
                        return true;
                    }
                }
            }

            // No name was shared between the two lists.
            return false;
        }

        private static string SetNonNullProperty(XElement globalProperty, string attributeString, string attributeValue)
        {
            // Only the presence of the attribute matters. An empty attribute still replaces the
            // current value.
            if (globalProperty.Attribute(attributeString) != null)
            {
                return globalProperty.Attribute(attributeString).Value;
            }
            else
            {
                // Missing attribute: the caller's current value is returned, so assigning it back
                // through a change-checking setter raises no event.
                return attributeValue;
            }
        }

        private static int SetNonNullPropertyInt(XElement globalProperty, string attributeString)
        {
            if (globalProperty.Attribute(attributeString) != null)
            {
                // Int32.Parse with the current culture. Non-numeric or out-of-range text throws.
                return Int32.Parse(globalProperty.Attribute(attributeString).Value);
            }
            else
            {
                // This overload returns 0 for a missing attribute, not a current value.
                return 0;
            }
        }

        private static int SetNonNullPropertyInt(XElement globalProperty, string attributeString, int attributeValue)
        {
            if (globalProperty.Attribute(attributeString) != null)
            {
                // Same parse rule as above.
                return Int32.Parse(globalProperty.Attribute(attributeString).Value);
            }
            else
            {
                // Missing attribute: the current value is kept.
                return attributeValue;
            }
        }

        private static long SetNonNullPropertyLong(XElement globalProperty, string attributeString)
        {
            if (globalProperty.Attribute(attributeString) != null)
            {
                // Same rule as the int version, widened to long. Text outside the long range
                // throws OverflowException.
                return long.Parse(globalProperty.Attribute(attributeString).Value);
            }
            else
            {
                // A missing attribute gives 0.
                return 0;
            }
        }

        private void SetGlobalOSType(XElement globalProperty)
        {
            // An absent attribute leaves GlobalSystemType unchanged, so the next export may detect
            // it again.
            if (globalProperty.Attribute("globalOSType") != null)
            {
                // The text must equal an OSType member name exactly, in the same case, as produced
                // by export through the enum's name.
                switch (globalProperty.Attribute("globalOSType").Value)
                {
                    case "NotSet":
                        {
                            GlobalSystemType = OSType.NotSet;
                            break;
                        }
                    case "WindowsXP":
                        {
                            GlobalSystemType = OSType.WindowsXP;
                            break;
                        }
                    case "WindowsServer2003":
                        {
                            GlobalSystemType = OSType.WindowsServer2003;
                            break;
                        }
                    case "WindowsVista":
                        {
                            GlobalSystemType = OSType.WindowsVista;
                            break;
                        }
                    case "WindowsServer2008":
                        {
                            GlobalSystemType = OSType.WindowsServer2008;
                            break;
                        }
                    case "Windows7":
                        {
                            GlobalSystemType = OSType.Windows7;
                            break;
                        }
                    case "WindowsServer2008R2":
                        {
                            GlobalSystemType = OSType.WindowsServer2008R2;
                            break;
                        }
                    case "Windows8":
                        {
                            GlobalSystemType = OSType.Windows8;
                            break;
                        }
                    case "Windows8_1":
                        {
                            GlobalSystemType = OSType.Windows8_1;
                            break;
                        }
                    case "Windows10":
                        {
                            GlobalSystemType = OSType.Windows10;
                            break;
                        }
                    case "WindowsServer2012":
                        {
                            GlobalSystemType = OSType.WindowsServer2012;
                            break;
                        }
                    case "WindowsServer2012R2":
                        {
                            GlobalSystemType = OSType.WindowsServer2012R2;
                            break;
                        }
                    // Any other text reaches this case, including NotValid, the name export writes
                    // after a failed WMI query.
                    default:
                        {
                            // SetValueByXml does not catch NotImplementedException, so this
                            // reaches the caller of the import.
                            throw new NotImplementedException("Operating System type enum value not handled");
                        }
                }
            }
        }

        private void SetReportServerValues(XElement globalProperty, string globalRSDBName, string globalRSTempDBName)
        {
            // Runs only when both report-server database names were present in the XML. Otherwise
            // GlobalReportServer keeps its value until globalReportServer is read.
            if (globalRSDBName != null && globalRSTempDBName != null)
            {
                // The exact default pair means the server is just the machine. Example: machine
                // SRV gives SRV.
                if (globalRSDBName == "ReportServer" && globalRSTempDBName == "ReportServerTempDB")
                {
                    GlobalReportServer = GlobalReportServerMachineName;
                }
                else  // This is the case where we have non-default names for the report server
                {
                    // Example: machine SRV with instance RS1 gives SRV\RS1. The instance is
                    // MSSQLSERVER here if the XML carried an empty instance name.
                    GlobalReportServer = GlobalReportServerMachineName + "\\" + GlobalReportServerInstanceName;
                }
            }

            if (globalProperty.Attribute("globalForceRSConfiguration") != null)
            {
                // Each flag below changes only when its attribute exists. The test is a
                // case-insensitive comparison with True: true, TRUE and True give true, and any
                // other text, such as 1 or yes, gives false.
                String strToTestAgainst = true.ToString();

                if (globalProperty.Attribute("globalForceRSConfiguration").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalForceReportServerConfiguration = true;
                }
                else
                {
                    GlobalForceReportServerConfiguration = false;
                }
            }

            // This method also reads installation and environment flags that are unrelated to the
            // report server, using the same True comparison.
            if (globalProperty.Attribute("globalEnableInstallationRestart") != null)
            {
                String strToTestAgainst = true.ToString();

                GlobalEnableInstallationModification = (globalProperty.Attribute("globalEnableInstallationRestart").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture));
            }

            if (globalProperty.Attribute("globalDisableInstallationRestart") != null)
            {
                String strToTestAgainst = true.ToString();

                GlobalDisableInstallationModication = (globalProperty.Attribute("globalDisableInstallationRestart").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture));
            }

            // The if/else form and the direct assignment used for other flags give the same
            // result.
            if (globalProperty.Attribute("globalIsCurrentVersionInstalled") != null)
            {
                String strToTestAgainst = true.ToString();
                if (globalProperty.Attribute("globalIsCurrentVersionInstalled").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalIsCurrentVersionInstalled = true;
                }
                else
                {
                    GlobalIsCurrentVersionInstalled = false;
                }
            }

            // globalRSSelected becomes GlobalReportServerSelected.
            if (globalProperty.Attribute("globalRSSelected") != null)
            {
                String strToTestAgainst = true.ToString();

                if (globalProperty.Attribute("globalRSSelected").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalReportServerSelected = true;
                }
                else
                {
                    GlobalReportServerSelected = false;
                }
            }

            if (globalProperty.Attribute("globalSystemManagerSoftwareInstalled") != null)
            {
                String strToTestAgainst = true.ToString();

                if (globalProperty.Attribute("globalSystemManagerSoftwareInstalled").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalSystemManagerSoftwareInstalled = true;
                }
                else
                {
                    GlobalSystemManagerSoftwareInstalled = false;
                }
            }

            // The attribute is spelt globalPowerLogicScadaInstalled on both import and export,
            // while the property is GlobalPowerLogicInstalled.
            if (globalProperty.Attribute("globalPowerLogicScadaInstalled") != null)
            {
                String strToTestAgainst = true.ToString();

                if (globalProperty.Attribute("globalPowerLogicScadaInstalled").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalPowerLogicInstalled = true;
                }
                else
                {
                    GlobalPowerLogicInstalled = false;
                }
            }

            if (globalProperty.Attribute("globalIsIonLangPackInstalled") != null)
            {
                String strToTestAgainst = true.ToString();

                if (globalProperty.Attribute("globalIsIonLangPackInstalled").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalIsIonLangPackInstalled = true;
                }
                else
                {
                    GlobalIsIonLangPackInstalled = false;
                }
            }

            // Direct boolean assignment, equivalent to the if/else form above.
            if (globalProperty.Attribute("globalIonEnterpriseInstalled") != null)
            {
                string strToTestAgainst = true.ToString();

                GlobalIonEnterpriseInstalled = (globalProperty.Attribute("globalIonEnterpriseInstalled").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture));
            }

            // The validity and user flags below are written with the ignore flag on export, so
            // they are always present when the XML came from ExportGlobalToXml.
            if (globalProperty.Attribute("globalValidOperatingSystem") != null)
            {
                String strToTestAgainst = true.ToString();
                if (globalProperty.Attribute("globalValidOperatingSystem").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalValidOperatingSystem = true;
                }
                else
                {
                    GlobalValidOperatingSystem = false;
                }
            }
            if (globalProperty.Attribute("globalValidUser") != null)
            {
                String strToTestAgainst = true.ToString();
                if (globalProperty.Attribute("globalValidUser").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalValidUser = true;
                }
                else
                {
                    GlobalValidUser = false;
                }
            }
            if (globalProperty.Attribute("globalLocalUser") != null)
            {
                String strToTestAgainst = true.ToString();
                if (globalProperty.Attribute("globalLocalUser").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalLocalUser = true;
                }
                else
                {
                    GlobalLocalUser = false;
                }
            }
            if (globalProperty.Attribute("globalShowHelp") != null)
            {
                String strToTestAgainst = true.ToString();
                if (globalProperty.Attribute("globalShowHelp").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture))
                {
                    GlobalShowHelp = true;
                }
                else
                {
                    GlobalShowHelp = false;
                }
            }

            // The previous-install and backup-existence flags that follow each set their property
            // only when their attribute exists.
            if (globalProperty.Attribute("globalPreviousIonInstalled") != null)
            {
                string strToTestAgainst = true.ToString();

                GlobalPreviousIonInstalled = (globalProperty.Attribute("globalPreviousIonInstalled").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture));
            }

            if (globalProperty.Attribute("globalIsCurrentDataBackupFileExists") != null)
            {
                string strToTestAgainst = true.ToString();

                GlobalIsCurrentDataBackupFileExists = (globalProperty.Attribute("globalIsCurrentDataBackupFileExists").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture));
            }
            if (globalProperty.Attribute("globalIsSubscriptionAvailable") != null)
            {
                String strToTestAgainst = true.ToString();

                GlobalIsSubscriptionAvailable = (globalProperty.Attribute("globalIsSubscriptionAvailable").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture));
            }

            if (globalProperty.Attribute("globalIsCurrentNetworkBackupFileExists") != null)
            {
                string strToTestAgainst = true.ToString();

                GlobalIsCurrentNetworkBackupFileExists = (globalProperty.Attribute("globalIsCurrentNetworkBackupFileExists").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture));
            }

            if (globalProperty.Attribute("globalIsCurrentSystemlogBackupFileExists") != null)
            {
                string strToTestAgainst = true.ToString();

                GlobalIsCurrentSystemlogBackupFileExists = (globalProperty.Attribute("globalIsCurrentSystemlogBackupFileExists").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture));
            }

            if (globalProperty.Attribute("globalIsCurrentConfigFolderExists") != null)
            {
                string strToTestAgainst = true.ToString();

                // Last flag read. Flags absent from the XML keep their previous values; none are
                // reset to false here.
                GlobalIsCurrentConfigFolderExists = (globalProperty.Attribute("globalIsCurrentConfigFolderExists").Value.ToUpper(CultureInfo.InvariantCulture) == strToTestAgainst.ToUpper(CultureInfo.InvariantCulture));
            }
        }

        private static bool GetSpecifyDbServerCheckBoxValue(XElement globalProperty)
        {
            // Read once into a local, avoiding a second attribute lookup.
            XAttribute specifyDbServerCheckBoxXml = globalProperty.Attribute("SpecifyDBServerCheckBox");
            bool specifyDbServerCheckBoxResult;
            if (specifyDbServerCheckBoxXml != null)
            {
                // bool.TryParse accepts true or false in any case, with surrounding whitespace.
                // Any other text falls through to false.
                if (bool.TryParse(specifyDbServerCheckBoxXml.Value, out specifyDbServerCheckBoxResult))
                {
                    return specifyDbServerCheckBoxResult;
                }
            }

            // default behavior is to set this to false
            return false;
        }

        #region GetOSMembers

        /// <summary>
        /// Declares the kernel32 GetProductInfo entry point. It takes the OS and service-pack major
        /// and minor versions and returns a product type through the out parameter; the bool result
        /// reports success.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool GetProductInfo(
                            int dwOSMajorVersion,
                            int dwOSMinorVersion,
                            int dwSpMajorVersion,
                            int dwSpMinorVersion,
                            out int pdwReturnedProductType);

        /// <summary>
        /// Compared with the WMI ProductType value in GetOSType.
        /// </summary>
        private const int VER_NT_WORKSTATION = 1;
        /// <summary>
        /// A ProductType of 2 matches neither constant, so such a machine falls through to NotSet.
        /// </summary>
        private const int VER_NT_SERVER = 3;

        /// <summary>
        /// GetOSType
        /// </summary>
        /// <returns></returns>
        private static OSType GetOSType()
        {
            int profuctType = 0;
            // Major and minor come from Environment.OSVersion, while the product type comes from
            // WMI. The two sources are combined below.
            int majorVersion = Environment.OSVersion.Version.Major;
            int minorVersion = Environment.OSVersion.Version.Minor;

            try
            {
                // Selects only ProductType. If several objects are returned, the loop keeps the
                // last one's value.
                using (var myOperatingSystemSearcher = new ManagementObjectSearcher("SELECT ProductType FROM Win32_OperatingSystem"))
                {
                    foreach (ManagementObject managementObject in myOperatingSystemSearcher.Get())
                    {
                        // Convert.ToInt32 turns a null WMI value into 0, which matches neither
                        // constant.
                        profuctType = Convert.ToInt32(managementObject["ProductType"]);
                    }
                }
            }
            catch (Exception ex)
            {
                GlobalLog.LogError(ex, "GlobalPropertyStore.GetOSType encoutered a problem.");
                // A failed query returns NotValid rather than guessing from the version alone.
                return OSType.NotValid;
            }


            //Windows XP
            if (majorVersion == 5 && minorVersion == 1 && profuctType == VER_NT_WORKSTATION)
            {
                // Example: version 5.1 with ProductType 1 maps to WindowsXP. Each check below
                // needs both the version pair and the product type to match.
                return OSType.WindowsXP;
            }

            //Windows 2003 8500/9G
            if (majorVersion == 5 && minorVersion == 2 && profuctType == VER_NT_SERVER)
            {
                return OSType.WindowsServer2003;
            }
            //Windows Vista 5000e
            if (majorVersion == 6 && minorVersion == 0 && profuctType == VER_NT_WORKSTATION)
            {
                // Version 6.0 is split by product type: 1 gives Vista, 3 gives Server 2008.
                return OSType.WindowsVista;
            }

            //Windows 2008 6500e
            if (majorVersion == 6 && minorVersion == 0 && profuctType == VER_NT_SERVER)
            {
                return OSType.WindowsServer2008;
            }
            //Windows 7 7500e
            if (majorVersion == 6 && minorVersion == 1 && profuctType == VER_NT_WORKSTATION)
            {
                // Version 6.1 with ProductType 1 gives Windows7, and with 3 gives
                // WindowsServer2008R2.
                return OSType.Windows7;
            }

            //NorsaTra 4.0.000.0008
            // Windows 2008 R2 cymevia
            if (majorVersion == 6 && minorVersion == 1 && profuctType == VER_NT_SERVER)
            {
                return OSType.WindowsServer2008R2;
            }

            //NorsaTra 4.0.000.0008
            // Windows 8 cymevia
            if (majorVersion == 6 && minorVersion == 2 && profuctType == VER_NT_WORKSTATION)
            {
                // Version 6.2 with ProductType 1 gives Windows8; the server form is checked
                // further down.
                return OSType.Windows8;
            }

            //NorsaTra 4.0.000.0008
            // Windows 8.1 cymevia
            if (majorVersion == 6 && minorVersion == 3 && profuctType == VER_NT_WORKSTATION)
            {
                // Version 6.3 with ProductType 1 gives Windows8_1.
                return OSType.Windows8_1;
            }

            //NorsaTra 4.0.000.0008
            // Windows 2012 cymevia
            if (majorVersion == 6 && minorVersion == 2 && profuctType == VER_NT_SERVER)
            {
                // Version 6.2 with ProductType 3 gives WindowsServer2012.
                return OSType.WindowsServer2012;
            }

            //NorsaTra 4.0.000.0008
            // Windows 2012 R2 cymevia
            if (majorVersion == 6 && minorVersion == 3 && profuctType == VER_NT_SERVER)
            {
                return OSType.WindowsServer2012R2;
            }
            // Any other combination, for example a major version of 10, or 5.2 with ProductType 1,
            // returns NotSet. Export then tries detection again next time.
            return OSType.NotSet;
        }

        /// <summary>
        /// GetOsServicePack
        /// </summary>
        /// <returns></returns>
        private static uint GetOsServicePack()
        {
            // Stays 0 when WMI returns no objects.
            uint servicePack = 0;

            try
            {
                using (var myOperatingSystemSearcher = new ManagementObjectSearcher("SELECT ServicePackMajorVersion FROM Win32_OperatingSystem"))
                {
                    foreach (ManagementObject managementObject in myOperatingSystemSearcher.Get())
                    {
                        // The loop keeps the last object's service-pack major version. A null
                        // value converts to 0.
                        servicePack = Convert.ToUInt32(managementObject["ServicePackMajorVersion"]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure is logged and reported as 0, the same as no service pack.
                GlobalLog.LogError(ex, "GlobalPropertyStore.GetOsServicePack encoutered a problem.");
                return 0;
            }

            return servicePack;
        }

        /// <summary>
        /// GetOSEdition
        /// </summary>
        /// <returns></returns>
        /// WI 316123
        private static string GetOSEdition()
        {
            try
            {
                // Returns the Caption of the first object found. It is written to globalOSEdition
                // as given.
                using (var myOperatingSystemSearcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
                {
                    foreach (ManagementObject managementObject in myOperatingSystemSearcher.Get())
                    {
                        // Convert.ToString turns a null Caption into an empty string.
                        return Convert.ToString(managementObject["Caption"]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure is logged. The empty result makes the next export query again.
                GlobalLog.LogError(ex, "GlobalPropertyStore.GetOSEdition encoutered a problem.");
                return string.Empty;
            }


            // Reached only when WMI returned no objects.
            return string.Empty;
        }
        #endregion GetOSMembers
        #region Notification
        private void FirePropChangedEvent(string propName, object newValue)
        {
            // No subscribers means no payload is built.
            if (this.GlobalPropChangedEvent != null)
            {
                // The payload is an element named GlobalPropChangedEvent with PropertyName and
                // PropertyValue attributes. Null becomes empty text because an XAttribute cannot
                // hold a null value; an enum value becomes its member name.
                this.GlobalPropChangedEvent(this,
                    new XElementArgs(new XElement("GlobalPropChangedEvent", new XAttribute("PropertyName", propName),
                            new XAttribute("PropertyValue", newValue ?? string.Empty))));
            }
        }

        private void FirePropChangedEvent(string propName, XElement xElement)
        {
            // Variant that nests a whole XElement under the payload in place of a PropertyValue
            // attribute.
            if (this.GlobalPropChangedEvent != null)
            {
                // The caller's element is added as a child. If it already has a parent, LINQ to
                // XML adds a copy, leaving the original in place.
                this.GlobalPropChangedEvent(this,
                    new XElementArgs(new XElement("GlobalPropChangedEvent", new XAttribute("PropertyName", propName), xElement)));
            }
        }
        #endregion Notification
    }
}
