namespace ConfigurationManager.Controller
{
    /// <summary>
    /// Controller of the System Status tab; the tab calls the business layer itself, so the
    /// interface has no members.
    /// </summary>
    public interface ISystemStatusController
    {
    }
}
