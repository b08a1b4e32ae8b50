using ConfigurationManager.Framework.SharedTypes.Classes;

namespace ConfigurationManager.UIBase
{
    /// <summary>
    /// Base of the display models; change notification comes from ObservableObject.
    /// </summary>
    public class ModelBase : ObservableObject
    {
    }
}
