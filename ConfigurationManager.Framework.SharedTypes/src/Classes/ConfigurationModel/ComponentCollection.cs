using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;

namespace ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel
{
    /// <summary>
    /// The components of an operation. Not enumerable itself, so serializers write it as an
    /// object with a Components array.
    /// </summary>
    public class ComponentCollection<T> where T : Component
    {
        public ComponentCollection()
        {
            Components = new ObservableCollection<T>();
        }

        public ComponentCollection(IEnumerable<T> components)
        {
            Components = new ObservableCollection<T>(components);
        }

        public ObservableCollection<T> Components { get; set; }

        /// <summary>
        /// The components as a JSON array (the archive's ComponentCollection.json).
        /// </summary>
        public string GetJSON()
        {
            return JsonConvert.SerializeObject(Components);
        }

        /// <summary>
        /// Replaces the components in place, so views bound to Components see the new ones.
        /// </summary>
        public void ReplaceComponents(ObservableCollection<T> components)
        {
            var newComponents = components.ToList();
            Components.Clear();
            foreach (var component in newComponents)
            {
                Components.Add(component);
            }
        }

        /// <summary>
        /// Drops the items read for every component; the components themselves stay.
        /// </summary>
        public void ClearAllItems()
        {
            foreach (var component in Components)
            {
                component.ComponentItems.Clear();
            }
        }
    }
}
