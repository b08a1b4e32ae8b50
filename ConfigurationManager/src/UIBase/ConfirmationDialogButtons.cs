/*
 * Names a confirmation dialog button: None, Button1 or Button2.
 */
namespace ConfigurationManager.UIBase
{
    public enum ConfirmationDialogButtons
    {
        None,
        Button1,
        Button2
    }
}
