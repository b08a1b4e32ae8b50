/*
 * Exposes five read-only strings through one shared instance; each getter reads the setting under
 * its own property name, and when App.config does not set it the DefaultSettingValue string is
 * returned instead.
 */
using System.Configuration;

namespace ConfigurationManager.Properties
{
    /// <summary>
    /// Application settings of the program (App.config, section
    /// applicationSettings/ConfigurationManager.Properties.Settings): the assembly-qualified names of
    /// the business implementations that ProductActivator creates. The defaults name the classes of
    /// ConfigurationManager.Business.Core, so a host without these settings finds them too.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance for reading from several threads, and Default hands out
        /// this same instance every time.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Application-scoped settings have no setter and are not saved per user, so changing one
        /// means editing the configuration file.
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("ConfigurationManager.Business.Core.ConfigurationManager, ConfigurationManager.Business.Core")]
        public string BusinessCore
        {
            // The indexer name must match the property name exactly; a mismatch throws
            // SettingsPropertyNotFoundException instead of returning null.
            get { return (string)this["BusinessCore"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("ConfigurationManager.Business.Core.AttachmentManager, ConfigurationManager.Business.Core")]
        public string BusinessAttachment
        {
            get { return (string)this["BusinessAttachment"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("ConfigurationManager.Business.Core.NotesManager, ConfigurationManager.Business.Core")]
        public string BusinessNotes
        {
            get { return (string)this["BusinessNotes"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("ConfigurationManager.Business.Core.UpgradeAdviceManager, ConfigurationManager.Business.Core")]
        public string BusinessUpgradeAdvisor
        {
            get { return (string)this["BusinessUpgradeAdvisor"]; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("ConfigurationManager.Business.Core.SystemStatusManager, ConfigurationManager.Business.Core")]
        public string BusinessSystemStatus
        {
            get { return (string)this["BusinessSystemStatus"]; }
        }
    }
}
