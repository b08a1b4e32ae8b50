using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
    /// <summary>
    /// A prerequisite the target system failed or warned about.
    /// </summary>
    public class TargetError
    {
        public PrequisiteStatus Status { get; set; }
    }
}
