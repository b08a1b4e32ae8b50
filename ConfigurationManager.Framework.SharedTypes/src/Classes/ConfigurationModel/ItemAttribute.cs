/*
 * A name/value pair of a ComponentItem; lookups match Name ignoring case.
 */
namespace ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel
{
    public class ItemAttribute
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
