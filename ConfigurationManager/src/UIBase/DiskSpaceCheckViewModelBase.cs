using System;
using System.Collections.Generic;
using System.Windows;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Helper;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModels;

namespace ConfigurationManager.UIBase
{
    /// <summary>
    /// Base of the view models whose operations check disk space. While registered it answers the
    /// business layer's DiskSpaceMessage with the user's choice (true = go on) and
    /// GetAllAttachmentSize with the byte count of the attachments.
    /// </summary>
    public class DiskSpaceCheckViewModelBase : ViewModelBase
    {
        private bool _canProceedWithOperation = true;

        /// <summary>
        /// False once the user cancelled at a disk space warning during the current operation.
        /// </summary>
        public bool CanProceedWithOperation
        {
            get { return _canProceedWithOperation; }
            protected set { _canProceedWithOperation = value; }
        }

        /// <summary>
        /// Starts answering the disk space requests for a new operation. Earlier handlers are
        /// dropped first: the first reply wins, and it must be this operation's.
        /// </summary>
        protected void RegistryDiskSpaceMessage()
        {
            CanProceedWithOperation = true;
            UnregistryDiskSpaceMessage();
            Messenger.Default.Register<DiskSpaceMessage>(OnDiskSpaceMessage);
            Messenger.Default.Register(SharedMessageTypes.GetAllAttachmentSize, GetAllAttachmentSize);
        }

        protected void UnregistryDiskSpaceMessage()
        {
            Messenger.Default.UnRegister<DiskSpaceMessage>();
            Messenger.Default.UnRegister(SharedMessageTypes.GetAllAttachmentSize);
        }

        /// <summary>
        /// Runs a report's export (System Status, Upgrade Advisor) with the disk space requests
        /// answered while it runs, as for Save To Archive; a report holds no database.
        /// </summary>
        protected void ExportReport(Action export)
        {
            RegistryDiskSpaceMessage();
            Messenger.Default.Register(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved, arg => 0L);
            try
            {
                export();
            }
            finally
            {
                UnregistryDiskSpaceMessage();
                Messenger.Default.UnRegister(SharedMessageTypes.GetDiskConsumptionInBytesForDatabasesToBeSaved);
            }
        }

        /// <summary>
        /// Enough space goes on without asking; otherwise the disk space dialog asks the user, on
        /// the UI thread, whether to continue.
        /// </summary>
        private object OnDiskSpaceMessage(object arg)
        {
            var message = arg as DiskSpaceMessage;
            if (message == null || message.DiskSpaceCheckStatus == DiskSpaceStatus.Ok)
            {
                return true;
            }

            bool? result = (bool?)Application.Current.Dispatcher.Invoke(new Func<bool?>(() =>
                DialogService.Resolve(DialogType.DiskSpaceMessageDialog, new DiskSpaceMessageDialogVM(message)).ShowDialog(DialogService.GetMainWindow())));
            CanProceedWithOperation = result == true;
            return CanProceedWithOperation;
        }

        /// <summary>
        /// Sum of the attachment sizes shown in the Attachments tab, in bytes.
        /// </summary>
        private object GetAllAttachmentSize(object arg)
        {
            long totalSize = 0;
            var attachments = Messenger.Default.Notify(SharedMessageTypes.GetAttachments, null) as List<Attachment>;
            if (attachments != null)
            {
                foreach (Attachment attachment in attachments)
                {
                    if (!string.IsNullOrEmpty(attachment.Size))
                    {
                        totalSize += GenericHelper.ConvertToBytes(attachment.Size);
                    }
                }
            }
            return totalSize;
        }
    }
}
