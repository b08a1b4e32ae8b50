/*
 * Lists the outcomes a provider method can report; Unknown is zero, so an unset value reads
 * Unknown.
 */
namespace Framework.Interfaces.ProviderEngine
{
    public enum ProviderMethodStatus
    {
        Unknown   = 0,
        Running   = 1,
        Completed = 2,
        Failed    = 3,
        TimedOut  = 4
    } // enum ProviderMethodStatus
} // namespace Framework.Interfaces.ProviderEngine
