using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.ComponentModel;
using ConfigurationManager.Localization;

namespace ConfigurationManager.Behaviors
{
    /// <summary>
    /// Adds a "clear sort" entry to the column header context menu of the attached DataGrid. The
    /// entry is enabled only when the header last right-clicked had a sort direction.
    /// </summary>
    public class DataGridCustomSortBehavior : Behavior<DataGrid>
    {
        /// <summary>
        /// Data Grid
        /// </summary>
        private DataGrid _dataGrid;

        /// <summary>
        /// The context Menu
        /// </summary>
        private ContextMenu _contextMenu;

        /// <summary>
        /// Sort Direction
        /// </summary>
        private ListSortDirection? SortDirection;

        #region Overrides of Behavior

        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>Override this to hook up functionality to the AssociatedObject.</remarks>
        protected override void OnAttached()
        {
            base.OnAttached();

            // One menu instance is created per behavior and shared by every header of this grid.
            _contextMenu = new ContextMenu();

            var clearSortCommand = new RoutedCommand();
            // The binding sits on the menu item itself, so the handler and CanExecute are resolved
            // at the item and not by routing out of the popup.
            var clearCommandBinding = new CommandBinding(clearSortCommand, ExecutedCustomCommand, CanExecuteCustomCommand);
            var menuItem = new MenuItem()
                                {
                                    Header = ResXLocalization.GetString("ACTION_CLEAR_SORT"),
                                    Command = clearSortCommand
                            };
            menuItem.CommandBindings.Add(clearCommandBinding);
            _contextMenu.Items.Add(menuItem);
            

            _dataGrid = AssociatedObject;
            _dataGrid.MouseRightButtonDown += dataGrid_MouseRightButtonDown;
        }

        /// <summary>
        /// Data_Grid MouseRightButtonDown
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGrid_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked element until it reaches a column header or the grid.
            // Stopping at the grid keeps clicks on rows and cells from matching a header.
            var dependencyObject = (DependencyObject)e.OriginalSource;
            while ((dependencyObject != null) && !(dependencyObject is DataGridColumnHeader) && !(dependencyObject is DataGrid))
            {
                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }

            if (dependencyObject != null && dependencyObject is DataGridColumnHeader)
            {
                var dataGridColumnHeader = dependencyObject as DataGridColumnHeader;
                // A header that already has its own menu keeps it and does not get the clear-sort
                // entry.
                if (dataGridColumnHeader.ContextMenu == null)
                {
                    dataGridColumnHeader.ContextMenu = _contextMenu;
                }
                // Taken on right-button down, before the menu opens, so CanExecute reflects the
                // header the menu was opened on.
                SortDirection = dataGridColumnHeader.SortDirection;
            }
        }

        /// <summary>
        /// Executes Custom Command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExecutedCustomCommand(object sender, ExecutedRoutedEventArgs e)
        {
            // Both the column arrows and the view's SortDescriptions are reset; clearing only one
            // would leave the header arrows out of step with the item order.
            foreach (var column in _dataGrid.Columns)
            {
                column.SortDirection = null;
            }
            // A comparer sort (the Attachments grid's Size column) is cleared as well.
            var view = CollectionViewSource.GetDefaultView(_dataGrid.ItemsSource) as ListCollectionView;
            if (view != null) view.CustomSort = null;
            _dataGrid.Items.SortDescriptions.Clear();
            _dataGrid.Items.Refresh();
        }

        /// <summary>
        ///  Can Custom Command execute ?
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CanExecuteCustomCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            // Null means the clicked header is unsorted, or no header has been right-clicked yet.
            e.CanExecute = SortDirection.HasValue;
        }

        /// <summary>
        /// Called when the behavior is being detached from its AssociatedObject, but before it has actually occurred.
        /// </summary>
        /// <remarks>Override this to unhook functionality from the AssociatedObject.</remarks>
        protected override void OnDetaching()
        {
            base.OnDetaching();
            _dataGrid.MouseRightButtonDown -= dataGrid_MouseRightButtonDown;
        }
        #endregion
    }
}
