using System;
using System.ComponentModel;
using System.Windows;
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Utilities;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using Component = ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component;
using ConfigurationManager.UIBase;
using ConfigurationManager.Utilities;
using ConfigurationManager.ViewModels;
using ConfigurationManager.Messages;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Model;

namespace ConfigurationManager.Controller
{
    /// <summary>
    /// Surface the views and other controllers use to drive the main window: button view models,
    /// progress and busy dialogs, notes, attachments and operation status.
    /// </summary>
    public interface IConfigManagerUiController
    {
        /// <summary>
        /// Give a handle to Read From System button view model.
        /// </summary>
        ReadFromSystemButtonVM ReadFromSystemBtnVm { get; }

        /// <summary>
        /// Give a handle to Write To System button view model.
        /// </summary>
        WriteToSystemButtonVM WriteToSystemBtnVm { get;}

        /// <summary>
        /// Give a handle to Save To Archive button view model.
        /// </summary>
        SaveToArchiveButtonVM SaveToArchiveBtnVm { get;}

        /// <summary>
        /// Give a handle to Load From Archive button view model.
        /// </summary>
        LoadFromArchiveButtonVM LoadFromArchiveBtnVm { get; }
       
        /// <summary>
        /// Gets attachments list associated with Archive
        /// </summary>
        AsyncObservableCollection<Attachment> GetAttachments();

        /// <summary>
        /// Get Component Progress vm
        /// </summary>
        /// <param name="componentList"></param>
        /// <param name="cts"></param>
        ViewModelBase GetComponentProgressVM(ComponentCollection<Component> componentList, CancellationTokenSource cts);

        /// <summary>
        /// Sets the type of the job.
        /// </summary>
        /// <param name="jobType">Type of the job.</param>
        void SetJobType(string jobType);


        void PopulateTargetversions();

        void ShowWelcomeScreen(bool state);

        void DisplayAttachments(Component component);

        void ClearNotesAndAttachments();

        /// <summary>
        /// cancelParam is untyped; its meaning is up to the implementation.
        /// </summary>
        void SaveChangesForNotesAndAttachments(object cancelParam);

        /// <summary>
        /// data is untyped; its meaning is up to the implementation.
        /// </summary>
        void UpdateNotesHeader(object data);

        /// <summary>
        /// Clear Upgrade analyzer data when user opens a new archive
        /// </summary>
        void ClearAnalyzedUpgradeData();

        /// <summary>
        /// Calls to get system status details to be displayed along with write to system component table on confirmation dialog
        /// </summary>
        void GetSystemStatusDetails();

        void SwitchToDefaultView();

        /// <summary>
        /// Sets busy indicator
        /// </summary>
        /// <param name="state"></param>
        void SetApplicationBusyState(bool state);

        /// <summary>
        /// Receives state messages from the Save To Archive operation.
        /// </summary>
        void UpdateSaveToArchiveOperationStatus(SaveToArchiveStateMessage message);

        
        /// <summary>
        /// Receives state messages from the Write To System operation.
        /// </summary>
        void UpdateWriteToSystemOperationStatus(WriteToSystemStateMessage message);
    }
}
