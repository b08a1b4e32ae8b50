/*
 * A message naming a sender and a nullable dialog result, which may be true, false or unset.
 */
namespace ConfigurationManager.Messages
{
    public class CloseDialogMessage
    {
        public object Sender { set; get; }
        public bool? Result { set; get; }
    }
}
