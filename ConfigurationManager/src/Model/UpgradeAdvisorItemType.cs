/*
 * Severity of an upgrade advisor item, with fixed integer values 0 to 3 that rise from information
 * to error.
 */
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Classes;

namespace ConfigurationManager.Model
{
    public enum UpgradeAdvisorItemType : int
    {
        Information = 0,
        Warning = 1,
        Error = 2,
        NotApplicable = 3,
    }
}
