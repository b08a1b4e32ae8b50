/*
 * A message carrying a single IsEnabled flag.
 */
namespace ConfigurationManager.Messages
{
    public class SaveToArchiveStateMessage
    {
        public bool IsEnabled { get; set; }
    }
}
