/*
 * Smallest window contract, holding only Close, which IDialogWindow builds on.
 */
namespace ConfigurationManager.UIBase
{
    public interface IWindow
    {
        void Close();
    }
}
