using System.Collections.ObjectModel;

namespace ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel
{
    /// <summary>
    /// One configurable part of the product (a job's output): its type name and the items read
    /// for it. A plain class, so Newtonsoft.Json, DataContractJsonSerializer and XmlSerializer all
    /// read and write it.
    /// </summary>
    public class Component
    {
        public Component()
        {
            ComponentItems = new ObservableCollection<ComponentItem>();
        }

        public string Type { get; set; }

        public bool Processed { get; set; }

        public ObservableCollection<ComponentItem> ComponentItems { get; set; }
    }
}
