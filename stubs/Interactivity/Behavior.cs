// Stand-in for System.Windows.Interactivity (Blend SDK, served by no package registry):
// Behavior<T> with AssociatedObject/OnAttached/OnDetaching, and the Interaction.Behaviors
// attached collection that XAML fills. Only what 014's behaviors and views use.
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A piece of behaviour attached to one element. The element is set when the behaviour is
    /// added to the element's Interaction.Behaviors collection.
    /// </summary>
    public abstract class Behavior : DependencyObject
    {
        private DependencyObject _associatedObject;

        protected DependencyObject AssociatedObjectBase => _associatedObject;

        /// <summary>Attaches to the element and calls OnAttached.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            if (ReferenceEquals(_associatedObject, dependencyObject))
            {
                return;
            }
            _associatedObject = dependencyObject;
            OnAttached();
        }

        /// <summary>Calls OnDetaching and forgets the element.</summary>
        public void Detach()
        {
            if (_associatedObject == null)
            {
                return;
            }
            OnDetaching();
            _associatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }

    /// <summary>Behaviour for elements of type T.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject => (T)AssociatedObjectBase;
    }

    /// <summary>
    /// Behaviours of one element; each one added is attached to the element, each one removed is
    /// detached.
    /// </summary>
    public sealed class BehaviorCollection : ObservableCollection<Behavior>
    {
        private readonly DependencyObject _owner;

        public BehaviorCollection(DependencyObject owner)
        {
            _owner = owner;
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Behavior behavior in e.OldItems)
                {
                    behavior.Detach();
                }
            }
            if (e.NewItems != null)
            {
                foreach (Behavior behavior in e.NewItems)
                {
                    behavior.Attach(_owner);
                }
            }
            base.OnCollectionChanged(e);
        }

        protected override void ClearItems()
        {
            foreach (Behavior behavior in this)
            {
                behavior.Detach();
            }
            base.ClearItems();
        }
    }

    /// <summary>
    /// Holds the Behaviors attached collection: &lt;i:Interaction.Behaviors&gt; in XAML.
    /// </summary>
    public static class Interaction
    {
        // Registered under another name than "Behaviors", so XAML only calls GetBehaviors and adds
        // to the collection it returns.
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
