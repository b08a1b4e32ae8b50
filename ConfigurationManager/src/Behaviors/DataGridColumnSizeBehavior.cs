using ConfigurationManager.ViewModels;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;

namespace ConfigurationManager.Behaviors
{
    /// <summary>
    /// Keeps the first column filling whatever width the other columns leave after they size to
    /// their content.
    /// </summary>
    public class DataGridColumnSizeBehavior : Behavior<DataGrid>
    {
        private ICollectionView _attachmentCollectionView;

        protected override void OnAttached()
        {
            base.OnAttached();

            // Subscribes on Loaded because that is where the DataContext is read.
            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            if (AssociatedObject.DataContext != null && AssociatedObject.DataContext is AttachmentsUCVM)
            {
                AttachmentsUCVM context = AssociatedObject.DataContext as AttachmentsUCVM;

                _attachmentCollectionView = CollectionViewSource.GetDefaultView(context.AttachmentCollection);
                _attachmentCollectionView.CollectionChanged += Attachment_CollectionChanged;
                // Runs once now so the columns are sized before the first change to the
                // collection.
                Attachment_CollectionChanged(null, null);
            }
        }

        /// <summary>
        ///When the DataGrid reloads, this method will use the available space after the initial long
        ///path to fill the remaining space. If no attachments exist, then the column will size to the measurement of
        ///the column header.
        /// </summary>
        /// <param name="sender">Depends on the method calling the collection changed event. Holds who called the collection changed event.</param>
        /// <param name="e">The event the collection changed event is used for. 
        /// Options include Add, Move, Remove, Replace, and Reset - see CollectionChangedEventArgs for more details</param>
        private void Attachment_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //First set the width of each cell to 0 before resizing the columns to make sure that the width values autosizes to its contents.
            foreach(var cell in AssociatedObject.Columns)
            {
                // Setting zero first forces the Auto columns to remeasure; otherwise they would
                // keep an earlier, wider width.
                cell.Width = 0;
            }

            //Rerun the Measure(available size) method, which is called when the UI is initially loaded
            foreach (var cell in AssociatedObject.Columns)
            {
                // Columns[0] is skipped here and set to star after layout, so the grid must have
                // at least one column.
                if (cell != AssociatedObject.Columns[0])
                    cell.Width = DataGridLength.Auto;
            }

            // Forces the Auto widths to be measured before the star column takes the rest.
            AssociatedObject.UpdateLayout();

            //Set the first cell's width to all of the remaining space. The * will size it to take up all remaining width even if the window is resized.
            AssociatedObject.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // The handler is removed only if Loaded found an AttachmentsUCVM.
            if (_attachmentCollectionView != null)
                _attachmentCollectionView.CollectionChanged -= Attachment_CollectionChanged;
        }
    }
}
