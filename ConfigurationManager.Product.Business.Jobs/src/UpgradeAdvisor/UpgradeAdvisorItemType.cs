/*
 * Severity levels for upgrade-advisor items, plus NotApplicable for items that do not apply.
 */
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor
{
    public enum UpgradeAdvisorItemType
    {
        Information,
        Warning,
        Error,
        NotApplicable
    }
}
