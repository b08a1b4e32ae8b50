/*
 * Holds the display state for one content source: its component types, OS item attributes, and
 * archive details such as name, size, date, password text and source product version. Properties
 * raise change notifications when set, so bound views update. UpdateOSInformation appends item
 * attributes on the WPF application dispatcher. UpdateArchiveDetails maps an ArchiveDetailsMessage
 * onto the archive and source properties and turns the password flag into localized text through
 * ResXLocalization. Only the list constructor creates the two collections; after the parameterless
 * constructor both stay null.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Localization;
using ConfigurationManager.Messages;
using ConfigurationManager.UIBase;

using Utilities = ConfigurationManager.Business.Utilities;
using System.IO;
using System.Windows;

namespace ConfigurationManager.Model
{
    public class ContentModel : ModelBase
    {
        #region Member variables

        /// <summary>
        /// Stays null unless the list constructor ran. Only this class can replace it, through the
        /// private setter.
        /// </summary>
        ObservableCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component> _componentTypes;
        private string _archiveFileName = string.Empty;
        private long _archiveSize;
        private DateTime _archiveDate;
        private string _sourceType = string.Empty;
        private string _sourceName = string.Empty;
        private string _sourceVersionUILabel = string.Empty;
        private string _sourceVersion = string.Empty;
        private bool _updateByProcessed;
        /// <summary>
        /// Holds localized display text rather than a bool. UpdateArchiveDetails sets it to either
        /// the password-protected text or the no-password text.
        /// </summary>
        private string _isPasswordProtected;
        private bool _isArchiveContentModel;

        /// <summary>
        /// UpdateOSInformation only appends to this collection and nothing here removes entries, so
        /// each call adds its attributes after earlier ones, including repeats.
        /// </summary>
        private ObservableCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.ItemAttribute> _itemAttribues;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ContentModel class
        /// </summary>
        public ContentModel()
        {

        }

        /// <summary>
        /// Initializes a new instance of the ContentModel for the provided component types
        /// </summary>
        /// <param name="componentTypes">A collection of componentTypes</param>
        public ContentModel(IList<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component> componentTypes) : this()
        {
            // The given list is copied into a new collection, so later changes to the caller's
            // list are not reflected here. A null list throws.
            this.ComponentTypes = new ObservableCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component>(componentTypes);
            // Created empty so that UpdateOSInformation has a collection to append to.
            this.ItemAttribues = new ObservableCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.ItemAttribute>();
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets the component types
        /// </summary>
        public ObservableCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Component> ComponentTypes
        {
            get { return _componentTypes; }
            private set { _componentTypes = value; }
        }

        /// <summary>
        /// Gets or sets the item attributes
        /// </summary>
        public ObservableCollection<ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.ItemAttribute> ItemAttribues
        {
            get { return _itemAttribues; }
            private set { _itemAttribues = value; }
        }

        /// <summary>
        /// Gets the falcon archive name
        /// </summary>
        public string ArchiveFileName 
        {
            get { return _archiveFileName; }
            set { _archiveFileName = value; NotifyPropertyChanged(() => ArchiveFileName); }
        }

        /// <summary>
        /// Gets the falcon archive date
        /// </summary>
        public DateTime ArchiveDate 
        { 
            get { return _archiveDate; } 
            set 
            { 
                _archiveDate = value; 
                NotifyPropertyChanged(() => ArchiveDate); 
            } 
        }

        /// <summary>
        /// Gets the archive size
        /// </summary>
        public long ArchiveSize 
        { 
            get { return _archiveSize; } 
            set 
            { 
                _archiveSize = value; 
                NotifyPropertyChanged(() => ArchiveSize); 
            } 
        }

        /// <summary>
        /// Gets the information about archive password protection.
        /// </summary>
        public string IsPasswordProtected
        {
            get { return _isPasswordProtected; }
            set
            {
                _isPasswordProtected = value;
                NotifyPropertyChanged(() => IsPasswordProtected);
            }
        }

        public string SourceName
        {
            get { return _sourceName; }
            set { _sourceName = value; NotifyPropertyChanged(() => SourceName); }
        }

        public string SourceType
        {
            get { return _sourceType; }
            set { _sourceType = value; NotifyPropertyChanged(() => SourceType); }
        }

        public string SourceVersionUILabel
        {
            get { return _sourceVersionUILabel; }
            set { _sourceVersionUILabel = value; NotifyPropertyChanged(() => SourceVersionUILabel); }
        }

        public string SourceVersion
        {
            get { return _sourceVersion; }
            set { _sourceVersion = value; NotifyPropertyChanged(() => SourceVersion); }
        }

        public bool UpdateByProcessed
        {
            get { return _updateByProcessed; }
            set { _updateByProcessed = value; NotifyPropertyChanged(() => UpdateByProcessed); }
        }

        /// <summary>
        /// Returns true when the model is build for an loaded archive, false otherwise.
        /// </summary>
        public bool IsArchiveContentModel
        {
            get { return _isArchiveContentModel; }
            set
            {
                // UpdateArchiveDetails does not touch this flag; it changes only through this
                // setter.
                _isArchiveContentModel = value;
                NotifyPropertyChanged(() => IsArchiveContentModel);
            }
        }

        #endregion

        #region Public member methods

        /// <summary>
        /// Updates OS related information.
        /// </summary>
        /// <param name="message"></param>
        public void UpdateOSInformation(OSInformationMessage message)
        {
            // A null message is ignored. A non-null message needs ItemAttribues to exist, which
            // only the list constructor guarantees.
            if (message != null)
            {
                // Invoke runs the additions synchronously on the UI thread. Each Add raises
                // CollectionChanged, and views bound to the collection must receive that on the
                // dispatcher thread. Application.Current must be non-null, which means a running
                // WPF application.
                Application.Current.Dispatcher.Invoke(new Action(delegate
                    {
                        foreach (var item in message.ItemAttributes)
                        {
                            ItemAttribues.Add(item);
                        }
                    }));
            }
        }

        /// <summary>
        /// Updates archive related information.
        /// </summary>
        /// <param name="message"></param>
        public void UpdateArchiveDetails(ArchiveDetailsMessage message)
        {
            if (message != null)
            {
                ArchiveFileName = message.ArchiveName;
                // The directory and last extension are stripped. For example,
                // "D:\\saves\\site.2020.zip" gives SourceName "site.2020".
                SourceName = Path.GetFileNameWithoutExtension(message.ArchiveName);
                // UpdateArchiveSize can later overwrite this value without touching the other
                // archive fields.
                ArchiveSize = message.ArchiveSize;
                ArchiveDate = message.ArchiveDate;

                // Update IsPasswordProtected object.
                IsPasswordProtected = message.IsPasswordProtected ? 
                    ResXLocalization.GetString("TEXT_PASSWORD_PROTECTED") : ResXLocalization.GetString("TEXT_NO_PASSWORD");
                
                // The product version and service-pack version are combined by the business
                // helper, and SourceVersion becomes the product name, one space, then that string.
                // A null product name therefore leaves a leading space, for example " 2.1".
                var version = global::ConfigurationManager.Business.Utilities.ProductIdentifier.GetVersionString(message.ArchiveFromProductVersion, message.ArchiveFromProductSpVersion);

                // Name & version.
                this.SourceVersion = string.Format("{0} {1}", message.ArchiveFromProductName, version);
            }
        }

        /// <summary>
        /// Changes only the size, through the notifying setter, so views showing ArchiveSize
        /// refresh while the name, date and source fields stay as they are.
        /// </summary>
        internal void UpdateArchiveSize(long archiveSize)
        {
            ArchiveSize = archiveSize;
        }

        #endregion
    }
}
