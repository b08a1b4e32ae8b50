using System;
using System.Windows.Markup;

namespace ConfigurationManager.Localization
{
    /// <summary>
    /// Label text from the program's resources for XAML: {loc:ResX KEY}.
    /// </summary>
    public class ResXExtension : MarkupExtension
    {
        public ResXExtension()
        {
        }

        public ResXExtension(string key)
        {
            Key = key;
        }

        public string Key { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ResXLocalization.GetString(Key);
        }
    }
}
