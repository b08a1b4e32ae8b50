/*
 * Keeps the items of an ItemsControl scrolled into view as they are flagged. Each time the control
 * finishes generating item containers and has items, it marks the first ten items as in view, then
 * subscribes to every item's PropertyChanged. When an item's View property turns true, that item's
 * container is scrolled into view on the application dispatcher. Items are reached by reflection,
 * so each one must derive from ObservableObject and expose a writable boolean View property.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Utilities;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.ComponentModel;

namespace ConfigurationManager.Behaviors
{
    public class ItemsControlAutoScrollBehavior : Behavior<ItemsControl>
    {
        private ItemsControl _container;
        protected override void OnAttached()
        {
            base.OnAttached();
            _container = this.AssociatedObject;
            _container.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }

        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Containers exist only once the generator reports ContainersGenerated, so item
            // containers can be looked up from here on.
            if (_container.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated &&
                _container.Items.Count > 0)
            {
                SetItemsInView();
                foreach (var item in _container.Items)
                {
                    (item as ObservableObject).PropertyChanged += ItemsControlAutoScrollBehavior_PropertyChanged;
                }
            }
        }

        private void ItemsControlAutoScrollBehavior_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The View value is read by reflection, turned into a string and converted, so "True"
            // gives true; a change to false, or to any other property, is ignored.
            if (e.PropertyName.Equals("View") && DataTypeConverter.Convert<bool>(sender.GetType().GetProperty(e.PropertyName).GetValue(sender, null).ToString()))
            {
                // Invoke runs the scroll synchronously on the UI thread, because the property
                // change may be raised from another thread.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                                                                  {
                                                                      GetContainerItem(sender).BringIntoView();
                                                                     
                                                                  }));
            }
        }

        void SetItemsInView()
        {
            foreach (var item in _container.Items)
            {
                // Indexes 0 through 9 count as in view, so for 25 items the first 10 get true and
                // the other 15 get false; IndexOf returns the first match, so a repeated item
                // takes the first one's index.
                bool inView = _container.Items.IndexOf(item) <= 9;
                SetViewStateForItem(item, inView);
            }
        }

        void SetViewStateForItem(object item, bool isinview)
        {
            item.GetType().GetProperty("View").SetValue(item, isinview, null);
        }

        FrameworkElement GetContainerItem(object item)
        {
            // ContainerFromItem returns null when no container has been generated for the item.
            return _container.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement; 
        }
    }
}
