using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using ConfigurationManager.Behaviors;
using ConfigurationManager.Model;

namespace ConfigurationManager.Views
{
    /// <summary>
    /// Attachments tab. The Size column ("1.5 MB") sorts by unit and number (FileSizeComparer),
    /// not as text.
    /// </summary>
    public partial class AttachmentsView : UserControl
    {
        public AttachmentsView()
        {
            InitializeComponent();
        }

        private void AttachmentGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            var view = CollectionViewSource.GetDefaultView(AttachmentGrid.ItemsSource) as ListCollectionView;
            if (view == null || e.Column.SortMemberPath != nameof(Attachment.Size))
            {
                return;
            }

            // The arrows are set after CustomSort, which clears the grid's sort descriptions.
            var direction = e.Column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            view.CustomSort = new FileSizeComparer { SortDirection = direction };
            foreach (var column in AttachmentGrid.Columns)
            {
                column.SortDirection = null;
            }
            e.Column.SortDirection = direction;
            e.Handled = true;
        }
    }
}
