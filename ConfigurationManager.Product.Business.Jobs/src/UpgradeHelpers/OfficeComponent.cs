/*
 * Names four Office applications: Word, Excel, PowerPoint and Outlook.
 */
namespace ConfigurationManager.Product.Business.Jobs.UpgradeHelpers
{
    public enum OfficeComponent
    {
        Word,
        Excel,
        PowerPoint,
        Outlook
    }
}
