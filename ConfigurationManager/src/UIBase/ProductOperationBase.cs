/*
 * Base view model for product operations that reads archive, product and hardware details out of a
 * component collection and broadcasts them through Messenger.Default. Each Update method finds the
 * first UIComponent whose OperationType carries a given flag and takes that component's first
 * item. When no such component or item exists, the method sends nothing. UpdateComponentCollection
 * merges processed state and items from one collection into another, matching by component type.
 * The UI state manager is supplied at construction and exposed only to derived classes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Messages;

namespace ConfigurationManager.UIBase
{
    public class ProductOperationBase : DiskSpaceCheckViewModelBase
    {
        #region Variables

        /// <summary>
        /// Not assigned in this class; derived classes set it, and InvariantComponents returns
        /// whatever they stored, possibly null.
        /// </summary>
        protected ComponentCollection<Component> _invariantComponents;

        #endregion

        #region Properties

        public ComponentCollection<Component> InvariantComponents
        {
            get { return _invariantComponents; }
        }

        protected IUiStateManager UiStateManager { get; private set; }
        #endregion

        #region Constructors
        public ProductOperationBase(IUiStateManager uiStateManager)
        {
            UiStateManager = uiStateManager;
        }
        #endregion

        #region Methods

        protected void UpdateArchiveInformation(ComponentCollection<Component> collection, string archivePath)
        {
            // OperationType is a flags value, so HasFlag also matches components that carry other
            // flags besides the archive-file one; only the first match is used.
            var fileItem = collection.Components.Where(c => c is UIComponent && ((UIComponent)c).OperationType.HasFlag(OperationType.ArchiveFileDetailsComponent)).FirstOrDefault();
            // A null archive path skips the whole update, so no message is sent.
            if (fileItem != null && archivePath != null)
            {
                var itemCollection = fileItem.ComponentItems.FirstOrDefault();
                if (itemCollection != null)
                {
                    var archiveMsg = new ArchiveDetailsMessage();

                    // Only the file name is kept, so a path ending in \Archives\backup.zip gives
                    // backup.zip.
                    archiveMsg.ArchiveName = Path.GetFileName(archivePath);
                    ItemAttribute item = itemCollection.Attributes.FirstOrDefault(p => p.Name.Equals("ArchiveDate", StringComparison.InvariantCultureIgnoreCase));
                    // Attribute names match case-insensitively. A missing ArchiveDate yields
                    // DateTime.MinValue, while a present but unparsable value makes DateTime.Parse
                    // throw.
                    archiveMsg.ArchiveDate = (item != null) ? DateTime.Parse(item.Value, null, DateTimeStyles.RoundtripKind) : DateTime.MinValue;

                    item = itemCollection.Attributes.FirstOrDefault(p => p.Name.Equals("ArchiveSize", StringComparison.InvariantCultureIgnoreCase));
                    // Size is parsed with invariant culture, so a value such as 1048576 must have
                    // no group separators; a missing attribute gives 0.
                    archiveMsg.ArchiveSize = (item != null) ? Int64.Parse(item.Value, CultureInfo.InvariantCulture) : 0L;

                    item = itemCollection.Attributes.FirstOrDefault(p => p.Name.Equals("ArchivePasswordProtected", StringComparison.InvariantCultureIgnoreCase));
                    // Convert.ToBoolean accepts True or False in any letter case; any other text
                    // throws.
                    archiveMsg.IsPasswordProtected = (item != null) ? Convert.ToBoolean(item.Value) : false;

                    // Product details are optional: without this component, the product name,
                    // version and service pack fields keep the new message's defaults.
                    var productItem = collection.Components.Where(c => c is UIComponent && ((UIComponent)c).OperationType.HasFlag(OperationType.ArchiveProductDetailsComponent)).FirstOrDefault();
                    if (productItem != null)
                    {
                        itemCollection = productItem.ComponentItems.FirstOrDefault();
                        if (itemCollection != null)
                        {
                            item = itemCollection.Attributes.FirstOrDefault(p => p.Name.Equals("FormalProductName", StringComparison.InvariantCultureIgnoreCase));
                            archiveMsg.ArchiveFromProductName = (item != null) ? item.Value : string.Empty;

                            item = itemCollection.Attributes.FirstOrDefault(p => p.Name.Equals("ProductVersion", StringComparison.InvariantCultureIgnoreCase));
                            archiveMsg.ArchiveFromProductVersion = (item != null) ? item.Value : string.Empty;

                            item = itemCollection.Attributes.FirstOrDefault(p => p.Name.Equals("ServicePack", StringComparison.InvariantCultureIgnoreCase));
                            archiveMsg.ArchiveFromProductSpVersion = (item != null) ? item.Value : string.Empty;
                        }
                    }

                    // Sent whenever the archive-file component has an item, even if the product
                    // fields were never filled.
                    Messenger.Default.Notify(archiveMsg);
                }
            }
        }

        protected void UpdateOSInformation(ComponentCollection<Component> collection, SummaryContent contentType)
        {
            // Same lookup as in the archive case but for the hardware flag; the item's attribute
            // collection is handed over as is rather than read field by field.
            var fileItem = collection.Components.Where(c => c is UIComponent && ((UIComponent)c).OperationType.HasFlag(OperationType.HardwareComponent)).FirstOrDefault();
            if (fileItem != null)
            {
                var itemCollection = fileItem.ComponentItems.FirstOrDefault();
                if (itemCollection != null)
                {
                    var osMsg = new OSInformationMessage();
                    osMsg.ItemAttributes = itemCollection.Attributes;

                    // contentType is passed through unchanged alongside the message.
                    Messenger.Default.Notify(osMsg, contentType);
                }
            }
        }

        protected void UpdateComponentCollection(ComponentCollection<Component> source, ComponentCollection<Component> target)
        {
            foreach (Component sourceComponent in source.Components)
            {
                // Types match ignoring case, and only the first matching target is updated; source
                // components with no match are skipped.
                Component targetComponent = target.Components.Where(c => c.Type.Equals(sourceComponent.Type, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (targetComponent != null)
                {
                    targetComponent.Processed = sourceComponent.Processed;

                    //copy component items
                    foreach (var item in sourceComponent.ComponentItems)
                    {
                        // Items are appended, not replaced, so merging the same source twice adds
                        // each item twice.
                        targetComponent.ComponentItems.Add(item);
                    }
                }
            }
        }

        #endregion
    }
}
