/*
 * A message carrying a single IsEnabled flag.
 */
namespace ConfigurationManager.Messages
{
    public class WriteToSystemStateMessage
    {
        public bool IsEnabled { get; set; }
    }
}
