/*
 * Tests that drive a UI state manager through operation-complete messages on the shared messenger
 * and check which buttons end up enabled and what reason text they show. Each test first writes a
 * product release key under LocalMachine so the manager finds an installed version, then builds a
 * fresh manager. It then sends ReadFromSystem and/or LoadFromArchive messages in the order a user
 * would trigger them. Dispose removes the messenger registrations and deletes only the registry
 * keys a test created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Business.Utilities.VersionSupport;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Helper;
using ConfigurationManager.Localization;
using ConfigurationManager.UIBase;
using Microsoft.Win32;
using Xunit;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;

namespace ConfigurationManager.Tests.Ui
{
    /// <summary>
    /// The button states the UI state manager works out after the operations complete, with the
    /// program's supported versions (SupportedVersions.xml) and an installed product stood up in the
    /// registry.
    /// </summary>
    public class UiStateManagerTests : IDisposable
    {
        /// <summary>
        /// Paths are relative to Registry.LocalMachine, so creating them needs write access to that
        /// hive.
        /// </summary>
        private const string VendorKey = @"SOFTWARE\Zallanex Electric";
        private const string ProductKey = VendorKey + @"\Power Monitoring Expert";
        /// <summary>
        /// Holds only keys this class created, parent first, so keys that already existed on the
        /// machine are never deleted.
        /// </summary>
        private readonly List<string> _createdKeys = new List<string>();

        public void Dispose()
        {
            // Each manager registers on Messenger.Default; none outlives its test.
            Messenger.Default.UnRegister<OperationCompleteMessage>();
            // Deletes the deepest key first; passing false means a key already removed with its
            // parent does not throw.
            foreach (string key in Enumerable.Reverse(_createdKeys))
            {
                Registry.LocalMachine.DeleteSubKeyTree(key, false);
            }
        }

        /// <summary>Installs the product release (only the keys that are not there yet).</summary>
        private void InstallProduct(string release)
        {
            foreach (string key in new[] { VendorKey, ProductKey, ProductKey + @"\" + release })
            {
                // OpenSubKey returns null when the key is missing, so existing keys are neither
                // recreated nor recorded.
                if (Registry.LocalMachine.OpenSubKey(key) == null)
                {
                    // The handle is closed at once because the tests only need the key to exist.
                    Registry.LocalMachine.CreateSubKey(key).Dispose();
                    _createdKeys.Add(key);
                }
            }
        }

        [Fact]
        public void ReadFromSystem_EnablesSaveButNotWrite_AndTellsTheButtons()
        {
            // 8.2 is the release these tests treat as supported, so reading from the system stays
            // enabled.
            InstallProduct("8.2");
            var manager = NewManager();
            Assert.True(manager.ReadFromSystemState.IsEnabled);
            Assert.False(manager.SaveToArchiveState.IsEnabled);
            // Before any read, save is disabled and its description gives the reason.
            Assert.Equal(ResXLocalization.GetString("StateReadFromSystemFirst"), manager.SaveToArchiveState.Description);

            int stateChanges = 0;
            // Counts UiStateChanged notifications; the handler returns null because nothing
            // consumes its result.
            Messenger.Default.Register(SharedMessageTypes.UiStateChanged, o => { stateChanges++; return null; });
            try
            {
                // An empty collection is enough, since only the operation kind drives the button
                // states checked here.
                Messenger.Default.Notify(new OperationCompleteMessage { Operation = ConfigurationManagerOperation.ReadFromSystem, ComponentCollection = new ComponentCollection<Component>() });
            }
            finally
            {
                // Unregistered in finally so a failing notify does not leave the counting handler
                // attached for later tests.
                Messenger.Default.UnRegister(SharedMessageTypes.UiStateChanged);
            }

            Assert.True(stateChanges > 0);
            Assert.True(manager.SaveToArchiveState.IsEnabled);
            Assert.True(manager.LoadFromArchiveState.IsEnabled);
            // Write stays disabled after a read until an archive has been loaded.
            Assert.False(manager.WriteToSystemState.IsEnabled);
            Assert.Equal(ResXLocalization.GetString("StateLoadFromArchiveFirst"), manager.WriteToSystemState.Description);
        }

        [Fact]
        public void LoadFromArchive_EnablesWriteForSupportedSource_AndDisablesSave()
        {
            InstallProduct("8.2");
            var manager = NewManager();
            // Read comes before load, so the test sees load disabling save, which the read had
            // enabled.
            Messenger.Default.Notify(new OperationCompleteMessage { Operation = ConfigurationManagerOperation.ReadFromSystem, ComponentCollection = new ComponentCollection<Component>() });
            Messenger.Default.Notify(new OperationCompleteMessage { Operation = ConfigurationManagerOperation.LoadFromArchive, ComponentCollection = ArchiveComponents("Standard") });

            Assert.True(manager.WriteToSystemState.IsEnabled);
            // An enabled button carries an empty description rather than a reason.
            Assert.Equal(string.Empty, manager.WriteToSystemState.Description);
            Assert.False(manager.SaveToArchiveState.IsEnabled);
            Assert.True(manager.ReadFromSystemState.IsEnabled);
        }

        [Fact]
        public void UnsupportedVersions_DisableReadAndWrite_WithTheReasons()
        {
            // 9.0 is treated as an unsupported installed release, which disables reading from the
            // system.
            InstallProduct("9.0");
            var manager = NewManager();
            // No read is done first; only the archive load is sent.
            Messenger.Default.Notify(new OperationCompleteMessage { Operation = ConfigurationManagerOperation.LoadFromArchive, ComponentCollection = ArchiveComponents("Enterprise") });

            Assert.False(manager.ReadFromSystemState.IsEnabled);
            Assert.Equal(ResXLocalization.GetString("StateUnsupportedReadFromSystemVersion"), manager.ReadFromSystemState.Description);
            Assert.False(manager.WriteToSystemState.IsEnabled);
            // The write reason is the localized text, a newline, then the archive's edition, for
            // example the text followed by "\r\n" and "Enterprise" on Windows.
            Assert.Equal(ResXLocalization.GetString("StateUnsupportedWriteToSystemVersion") + Environment.NewLine + "Enterprise", manager.WriteToSystemState.Description);
        }

        private static UiStateManager NewManager()
        {
            // Every manager shares the ZipHelper and Logger singletons.
            return new UiStateManager(new SupportedVersionManager(), new DistributedSystemManager(ZipHelper.Instance, Logger.Instance), ZipHelper.Instance, Logger.Instance);
        }

        /// <summary>Components of an archive saved from a standalone English 8.2 system.</summary>
        private static ComponentCollection<Component> ArchiveComponents(string edition)
        {
            // The product-information item carries version, culture and build attributes; only the
            // build value changes between tests.
            var item = new ComponentItem { Name = Constants.ProductInfoJobName };
            item.Attributes.Add(new ItemAttribute { Name = Constants.ProductInfoAttributeProdVersion, Value = "8.2" });
            item.Attributes.Add(new ItemAttribute { Name = Constants.ProductInfoAttributeCultureInfoName, Value = "en" });
            item.Attributes.Add(new ItemAttribute { Name = Constants.ProductInfoAttributeSolutionBuild, Value = edition });
            // The component Type uses the same job name as the item inside it.
            var productInformation = new UIComponent { Type = Constants.ProductInfoJobName };
            productInformation.ComponentItems.Add(item);
            var components = new ComponentCollection<Component>();
            components.Components.Add(productInformation);
            return components;
        }
    }
}
