// Stand-in for System.Windows.Interactivity (Blend SDK, served by no package registry):
// Behavior<T> with AssociatedObject/OnAttached/OnDetaching. Only what 014's behaviors use.
namespace System.Windows.Interactivity
{
    /// <summary>
    /// A piece of behaviour attached to one element.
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
}
