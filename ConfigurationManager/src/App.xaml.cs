using System;
using System.Windows;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Localization;
using ConfigurationManager.UIBase;
using ConfigurationManager.ViewModels;
using ConfigurationManager.Views;
using ConfigurationManager.Views.Dialogs;

namespace ConfigurationManager
{
    /// <summary>
    /// Start-up: dialogs are registered, the user signs in where the product asks for it, then the
    /// main window opens with its view model.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            RegisterDialogs();

            // Only the login window is open until the main window exists.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            if (!Authenticate())
            {
                Shutdown();
                return;
            }

            // The view model hooks MainWindow.Closing in its constructor, so the window is the
            // application's main window before the view model is created.
            var mainWindow = new MainWindow();
            MainWindow = mainWindow;
            ShutdownMode = ShutdownMode.OnMainWindowClose;

            var viewModel = new ConfigurationManagerVM();
            mainWindow.DataContext = viewModel;
            mainWindow.Loaded += (sender, args) => viewModel.OnWindowLoaded();
            mainWindow.Show();

            // Owner of every dialog from now on; a window that was never shown cannot own one, so
            // start-up errors of the view model are shown without owner.
            DialogService.RegisterMainWindow(mainWindow);
        }

        /// <summary>
        /// Every dialog the program resolves; the message dialog first, as every error is reported
        /// through it.
        /// </summary>
        private static void RegisterDialogs()
        {
            DialogService.Register<GeneralMessageDialog>(DialogType.GeneralMessageDialog);
            DialogService.Register<ConfirmationDialog>(DialogType.ConfirmationDialog);
            DialogService.Register<ProgressDialog>(DialogType.ProgressDialog);
            DialogService.Register<ErrorDialog>(DialogType.ErrorDialog);
            DialogService.Register<LoginDialog>(DialogType.LoginDialog);
            DialogService.Register<TargetSystemErrors>(DialogType.TargetSystemErrosAndWarningsDialog);
            DialogService.Register<PromptDialog>(DialogType.PromptDialog);
            DialogService.Register<WarningDialog>(DialogType.WarningDialog);
            DialogService.Register<GeneralConfirmationDialog>(DialogType.GeneralConfirmationDialog);
            DialogService.Register<BusyIndicatorDialog>(DialogType.BusyIndicatorDialog);
            DialogService.Register<DiskSpaceMessageDialog>(DialogType.DiskSpaceMessageDialog);
            DialogService.Register<UnsupportedComponents>(DialogType.UnsupportedComponentsDialog);
        }

        /// <summary>
        /// True when the product needs no sign-in or the user signed in; a failure to ask is shown
        /// and counts as not signed in.
        /// </summary>
        private static bool Authenticate()
        {
            try
            {
                IConfigurationManager configManager = ProductActivator.ProductActivator.GetConfigurationManager(ConfigurationManagerUseCases.UserInterface);
                if (!configManager.IsAuthenticationRequired())
                {
                    return true;
                }

                return DialogService.Resolve(DialogType.LoginDialog, new LoginDialogVM(configManager)).ShowDialog(null) == true;
            }
            catch (Exception exception)
            {
                DialogService.Resolve(DialogType.GeneralMessageDialog,
                    new GeneralMessageBoxVM(new[] { ResXLocalization.GetString("ERROR_INITIALIZATION_DETAIL"), exception.Message }, ResXLocalization.GetString("ERROR_INITIALIZATION_TITLE"))).ShowDialog(null);
                return false;
            }
        }
    }
}
