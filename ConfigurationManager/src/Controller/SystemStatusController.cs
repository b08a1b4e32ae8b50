/*
 * Declares SystemStatusController as a ControllerBase implementing ISystemStatusController, with
 * no members of its own.
 */
namespace ConfigurationManager.Controller
{
    public class SystemStatusController : ControllerBase, ISystemStatusController
    {
    }
}
