using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using ConfigurationManager.Framework.SharedTypes.Messages;
using Microsoft.Win32;

namespace ConfigurationManager.UIBase
{
    /// <summary>
    /// Interface for opening dialogs using viewmodels
    /// </summary>
    public class DialogService
    {
        #region Members

        /// <summary>
        /// Shared by every caller for the whole process, so a dialog type must be registered here
        /// before any Resolve with its key.
        /// </summary>
        private static DialogContainer _container = new DialogContainer();
        private  static IWindow _mainWindow = null;

        #endregion

        #region Ctor

        /// <summary>
        /// Only static members are used, so no instance is ever created.
        /// </summary>
        private DialogService()
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Registers dialog type before it is opened
        /// </summary>
        /// <typeparam name="TConcrete">The type of the dialog</typeparam>
        /// <param name="typeKey">The key for the dialog type</param>
        public static void Register<TConcrete>(DialogType typeKey)
        {
            _container.Register<TConcrete>(typeKey);
        }

        /// <summary>
        /// Set MainWindow property
        /// </summary>
        /// <param name="window">The MainWindow</param>
        public static void RegisterMainWindow(IWindow window)
        {
           _mainWindow = window;
        }

        /// <summary>
        /// Gets current instance of the MainWindow if exists
        /// </summary>
        /// <returns>Instance of the current MainWindow</returns>
        public static IWindow GetMainWindow()
        {
            return _mainWindow;
        }

        /// <summary>
        /// Resolves dialog for registred type key
        /// </summary>
        /// <param name="typeKey">The key for the dialog</param>
        /// <param name="args">Arguments passed to dialog, this is an optional param</param>
        /// <returns>Dialog</returns>
        public static IDialogWindow Resolve(DialogType typeKey, params object[] args)
        {
            // Returns null when the resolved object does not implement IDialogWindow.
            return _container.Resolve(typeKey, args) as IDialogWindow;
        }

        /// <summary>
        /// Resolves dialog for registred type key
        /// </summary>
        /// <param name="typeKey">The key for the dialog</param>
        /// <param name="viewModel">viewmodel for dialog</param>
        /// <param name="args">Arguments passed to dialog, this is an optional param</param>
        /// <returns>Dialog</returns>
        public static IDialogWindow Resolve(DialogType typeKey, ViewModelBase viewModel, params object[] args)
        {
            // Same resolution as the overload without a view model; the data context is set only
            // when a window came back, so callers still need a null check.
            var window = _container.Resolve(typeKey, args) as IDialogWindow;
            if (window != null)
            {
                window.SetDataContext(viewModel);
            }
            return window;
        }


        /// <summary>
        /// Open a file dialog
        /// </summary>
        /// <param name="fileName"></param>
        public static string OpenSaveFileDialog(string fileName)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = fileName;

            // Uses the app domain base directory, while the other pickers build the path from the
            // executing assembly location. The Archives folder is created first so the dialog can
            // open inside it.
            var directoryInfo = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, StaticMessageTypes.Archives));
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }

            saveFileDialog.InitialDirectory = directoryInfo.FullName;

            // On cancel this overload returns string.Empty, while the overload taking an extension
            // returns null; callers must handle both.
            if (saveFileDialog.ShowDialog().Value)
            {
                return saveFileDialog.FileName;
            }

            return string.Empty;
        }

        public static string OpenSaveFileDialog(string fileName, string fileExtension)
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = fileName;
            // Must use the FileDialog filter format of description and pattern separated by a
            // vertical bar, such as "Zip Files (*.zip)|*.zip", or setting it throws.
            saveFileDialog.Filter = fileExtension;

            var directoryInfo = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StaticMessageTypes.Archives));
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }

            saveFileDialog.InitialDirectory = directoryInfo.FullName;

            if (saveFileDialog.ShowDialog().Value)
            {
                return saveFileDialog.FileName;
            }

            // Null signals cancel here, unlike the empty string from the single-argument overload.
            return null;
        }

        /// <summary>
        /// Opens the Browse zip dialog
        /// </summary>
        /// <param name="param">Param for passing to open file dialog</param>
        /// <returns>String with file path</returns>
        public static string OpenBrowseZipFileDialog(object param)
        {
            var dialog = new OpenFileDialog { Multiselect = false, Filter = "Zip Files (*.zip)|*zip" };
            var directoryInfo = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), StaticMessageTypes.Archives));
            // The folder is not created here; if it is missing, the dialog starts in its parent,
            // the assembly's own folder.
            if (directoryInfo.Exists)
            {
                dialog.InitialDirectory = directoryInfo.FullName;
            }
            else
            {
                dialog.InitialDirectory = Path.GetDirectoryName(directoryInfo.FullName);
            }

            // The result is ignored; FileName stays empty on cancel. When no main window is
            // registered, the owner is null and the dialog has no owner.
            dialog.ShowDialog(_mainWindow as System.Windows.Window);
            return dialog.FileName;
        }

        /// <summary>
        /// Opens the Browse backup dialog
        /// </summary>
        /// <param name="param">Param for passing to open file dialog</param>
        /// <returns>String with file path</returns>
        public static string OpenBrowseBackupFileDialog(object param)
        {
            // No initial directory is set, so the dialog opens in its default location.
            var dialog = new OpenFileDialog { Multiselect = false, Filter = "Backup Files (*.bak)|*bak|All Files (*.*)|*.*" };
            dialog.ShowDialog(_mainWindow as System.Windows.Window);
            return dialog.FileName;

        }
        #endregion
    }
}
