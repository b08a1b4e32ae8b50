namespace ConfigurationManager.Controller
{
    /// <summary>
    /// Common base of the controllers; it holds nothing of its own yet.
    /// </summary>
    public abstract class ControllerBase
    {
    }
}
