/*
 * Names the states of a request, and gives Pending and InProgress each a separate canceled form;
 * Unknown is zero, so an unset field reads Unknown.
 */
namespace Framework.Interfaces.ProviderEngine
{
    public enum RequestState
    {
        Unknown             = 0,
        Initial             = 1,
        Pending             = 2,
        PendingCanceled     = 3,
        InProgress          = 4,
        InProgressCanceled  = 5,
        Completed           = 6,
        Failed              = 7,
        Removable           = 8
    } // enum RequestState
} // namespace Framework.Interfaces.ProviderEngine
