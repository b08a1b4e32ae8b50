/*
 * Names two component filter modes, Content and Progress, with default values 0 and 1.
 */
namespace ConfigurationManager.UIBase
{
    public enum ComponentFilter
    {
        Content,
        Progress
    }
}
