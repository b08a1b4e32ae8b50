/*
 * Reacts to archive saves and loads, and to component lists, when the running product or an
 * archive is a distributed system. Two checks drive it: ProductIdentifier checks the running
 * system, and the zip helper reads system information from an archive's components. When a check
 * holds, the class either shows a localized further-actions dialog on the UI thread, or flags
 * database backup/restore components as disabled and logs each one. The read path decides from the
 * running system, and the write path decides from the archive.
 */
using System.Linq;
using System.Windows;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Localization;
using ConfigurationManager.UIBase;
using ConfigurationManager.ViewModels;

namespace ConfigurationManager.Helper;

public class DistributedSystemManager : IDistributedSystemManager
{
    private readonly IZipHelper _zipHelper;
    private readonly ILogger _logger;

    public DistributedSystemManager(IZipHelper zipHelper, ILogger logger)
    {
        _zipHelper = zipHelper;
        _logger = logger;
    }

    /// <summary>
    /// After a save, whether the dialog appears depends on the running system, not on the archive's
    /// contents.
    /// </summary>
    public void OnArchiveSaved()
    {
        if (IsDistributedSystem())
        {
            ShowDistributedMessage();
        }
    }

    /// <summary>
    /// After a load, whether the dialog appears depends on whether the loaded archive came from a
    /// distributed system.
    /// </summary>
    public void OnArchiveLoaded(ComponentCollection<Component> archiveComponentCollection)
    {
        if (IsDistributedArchive(archiveComponentCollection))
        {
            ShowDistributedMessage();
        }
    }

    public void DisableIrrelevantReadComponents(ComponentCollection<Component> componentCollection)
    {
        if (IsDistributedSystem())
        {
            DisableDbBackupRestoreComponents(componentCollection);
        }
    }

    /// <summary>
    /// The archive collection decides the case, but the components are disabled in the separate
    /// write collection.
    /// </summary>
    public void DisableIrrelevantWriteComponents(ComponentCollection<Component> archiveComponentCollection,
        ComponentCollection<Component> writeComponentCollection)
    {
        if (IsDistributedArchive(archiveComponentCollection))
        {
            DisableDbBackupRestoreComponents(writeComponentCollection);
        }
    }

    public bool IsDistributedArchive(ComponentCollection<Component> archiveComponentCollection)
    {
        var archiveProductInfo =
            _zipHelper.GetSystemInformationFromArchiveComponents(archiveComponentCollection);
        return archiveProductInfo.IsDistributedSystem;
    }

    /// <summary>
    /// Only UIComponent items whose OperationType carries the DatabaseBackupRestore flag are
    /// selected. Disabled is OR-ed into the existing flags, so the other flags are kept and a
    /// second run leaves the value unchanged, although it logs again.
    /// </summary>
    private void DisableDbBackupRestoreComponents(ComponentCollection<Component> componentCollection)
    {
        var dbBackupRestoreComponents = componentCollection.Components
            .Where(item => item is UIComponent &&
                           (item as UIComponent)!.OperationType.HasFlag(OperationType.DatabaseBackupRestore))
            .ToList();

        foreach (var item in dbBackupRestoreComponents)
        {
            (item as UIComponent).OperationType |= OperationType.Disabled;
            _logger.Write($"Disabling database backup/restore component job '{item.Type}' on distributed system.",
                item.Type, Module.ConfigurationManager, LogType.Info);
        }
    }

    private void ShowDistributedMessage()
    {
        ShowMessageDialog(ResXLocalization.GetString("DISTSYSTEM_FURTHERACTIONS_MESSAGE"),
            ResXLocalization.GetString("DISTSYSTEM_FURTHERACTIONS_TITLE"));
    }

    private bool IsDistributedSystem()
    {
        return ProductIdentifier.IsDistributedSystem();
    }

    /// <summary>
    /// Dispatcher.Invoke runs the modal dialog synchronously on the UI thread, so a caller on a
    /// background thread waits until the dialog closes. The main window owns the dialog.
    /// </summary>
    private void ShowMessageDialog(string message, string title)
    {
        Application.Current.Dispatcher.Invoke(() =>
        {
            var optionsMsgBox = new GeneralMessageBoxVM(message, title);
            var view = DialogService.Resolve(DialogType.GeneralMessageDialog, optionsMsgBox);
            view.ShowDialog(DialogService.GetMainWindow());
        });
    }
}
