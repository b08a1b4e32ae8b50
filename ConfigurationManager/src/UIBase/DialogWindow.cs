/*
 * Declares the kinds of dialog window as DialogType, and IDialogWindow, which extends IWindow with
 * a data context, modal display over an owner, dispatcher access, a result, activation and
 * visibility.
 */
using System;
using System.Windows;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.UIBase;
using ConfigurationManager.ViewModels;
using System.Windows.Interop;

namespace ConfigurationManager.UIBase
{
    /// <summary>
    /// Lists each dialog kind; the values are implicit and start at 0 with Window.
    /// </summary>
    public enum DialogType
    {
        Window,
        GeneralMessageDialog,
        ConfirmationDialog,
        LoadFromSystemDialog,
        LoadFromArchiveDialog,
        SaveToSystemDialog,
        SaveToArchiveDialog,
        ProgressDialog,
        OperationCompleted,
        ErrorDialog,
        LoginDialog,
        TargetSystemErrosAndWarningsDialog,
        UnsupportedComponentsDialog,
        PromptDialog,
        WarningDialog,
        GeneralConfirmationDialog,
        DiskSpaceMessageDialog,
        BusyIndicatorDialog
    }


    public interface IDialogWindow : IWindow
    {
        /// <summary>
        /// Sets the view model the dialog binds to.
        /// </summary>
        void SetDataContext(ViewModelBase viewModel);
        /// <summary>
        /// Shows the window  dialog.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <returns></returns>
        Nullable<bool> ShowDialog(object owner);
        /// <summary>
        /// Exposes the window's dispatcher so callers can run work on its UI thread.
        /// </summary>
        System.Windows.Threading.Dispatcher Dispatcher { get; }
        /// <summary>
        /// Nullable like WPF's DialogResult, where null means no result has been set.
        /// </summary>
        Nullable<bool> DialogResult { get; set; }
        bool IsActive { get; }
        void SetVisibity(bool visibity);
        bool Activate();
    }
}
