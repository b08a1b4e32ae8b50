// Stand-in for System.Windows.Interactivity (Blend SDK, served by no package registry):
// the Interaction.Behaviors attached collection through which 014's XAML attaches its behaviors.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Behaviors of an element in XAML: &lt;i:Interaction.Behaviors&gt;&lt;b:SomeBehavior /&gt;&lt;/i:Interaction.Behaviors&gt;.
    /// </summary>
    public static class Interaction
    {
        // Registered under another name than "Behaviors", so XAML reaches the collection through
        // GetBehaviors, which creates it, and not through the property's (empty) value.
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ElementBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        /// <summary>The element's behaviors; created, empty, on first use.</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject element)
        {
            var behaviors = (BehaviorCollection)element.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(element);
                element.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }

    /// <summary>
    /// The behaviors of one element: each is attached to the element as it is added.
    /// </summary>
    public sealed class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject _element;

        internal BehaviorCollection(DependencyObject element)
        {
            _element = element;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(_element);
        }
    }
}
