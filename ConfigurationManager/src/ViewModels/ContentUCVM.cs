using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ConfigurationManager.UIBase;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Model;
using ConfigurationManager.Localization;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Messages;
namespace ConfigurationManager.ViewModels
{    
    /// <summary>
    /// ContentUCVM view model class needed to update the summary screen/log
    /// </summary>
    public class ContentUCVM : ViewModelBase
    {
        #region Members
        private ContentModel _model;
        private bool _updateByProcessed;
        #endregion

        #region Constructor
       
        /// <summary>
        /// This leaves Model null, so Model must be assigned before UpdateByProcessed is set.
        /// </summary>
        public ContentUCVM()
        {            
        }

        /// <summary>
        /// Constructor for ContentUCVM
        /// </summary>
        /// <param name="componentTypes">Collection of Components</param>
        /// <param name="isArchiveContent">If true - the summary screen is for the archive</param>
        /// <param name="productName">Name of the product</param>
        /// <param name="productVersion">version of the product</param>
        public ContentUCVM(IList<Component> componentTypes, bool isArchiveContent, string productName, string productVersion)
            : this()
        {                       
            // Archive and system summaries register for OS information under different keys. Each
            // instance therefore only receives OS details for its own source.
            _model = new ContentModel(componentTypes);
            _model.IsArchiveContentModel = isArchiveContent;
            if (isArchiveContent)
            {                
                _model.SourceType = ResXLocalization.GetString("TEXT_ARCHIVE");
                // Only the archive summary listens for archive details and size updates.
                Messenger.Default.Register<ArchiveDetailsMessage>(UpdateArchiveDetails);

                Messenger.Default.Register<OSInformationMessage>(UIBase.SummaryContent.Archive, UpdateOSInfo);
            }
            else
            {
                _model.SourceType = ResXLocalization.GetString("TEXT_SYSTEM");
                // A system summary is named after the local machine.
                _model.SourceName = Environment.MachineName;
                Messenger.Default.Register<OSInformationMessage>(UIBase.SummaryContent.System, UpdateOSInfo);               
            }

            _model.SourceVersionUILabel = ResXLocalization.GetString("TEXT_LABEL_SOURCE_VERSION");
            // For example, product name "P" and version "2.1" give "P 2.1".
            _model.SourceVersion = string.Format("{0} {1}", productName, productVersion);
        }        
        #endregion

        #region Public Properties
        /// <summary>
        /// Content model
        /// </summary>
        public ContentModel Model
        {
            get
            {
                return _model;
            }
            set
            {
                _model = value;
                NotifyPropertyChanged(() => Model);
            }
        }
        /// <summary>
        /// Update the log with info received from worker thread 
        /// </summary>
        /// <remarks>Skipping logging for UI</remarks>
        public bool UpdateByProcessed
        {
            get { return _updateByProcessed; }
            set
            {
                _updateByProcessed = value;
                // The flag is pushed to the model before notifying, so bindings read the updated
                // model value.
                Model.UpdateByProcessed = value;
                NotifyPropertyChanged(() => UpdateByProcessed);
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Update archive details in the content area
        /// </summary>
        /// <param name="obj">ArchiveDetailsMessage instance</param>
        /// <returns>null</returns>
        private object UpdateArchiveDetails(object obj)
        {
            // The message must be an ArchiveDetailsMessage; any other object gives null and fails
            // on the next line.
            ArchiveDetailsMessage aMessage = obj as ArchiveDetailsMessage;
                      
            // A size-only message updates just the archive size and leaves the other details
            // unchanged.
            if (!aMessage.UpdateArchiveSize)
            {
                _model.UpdateArchiveDetails(aMessage);
            }else
            {
                _model.UpdateArchiveSize(aMessage.ArchiveSize);
            }            
            return null;
        }

        /// <summary>
        /// Update system/archive OS information
        /// </summary>
        /// <param name="obj">OSInformationMessage instance</param>
        /// <returns>null</returns>
        private object UpdateOSInfo(object obj)
        {
            OSInformationMessage aMessage = obj as OSInformationMessage;
            _model.UpdateOSInformation(aMessage);
            return null;
        }

        #endregion
    }
}
