/*
 * Names the possible results of a submission; Accepted is zero, so an uninitialized result reads
 * as Accepted rather than as a failure.
 */
namespace Framework.Interfaces.ProviderEngine
{
    public enum SubmitTicketResult
    {
        Accepted             = 0,
        Busy                 = 1,
        ProviderUnsupported  = 2,
        PayloadNotRecognized = 3,
        HostException        = 4,
        InvalidSubmission    = 5
    } // enum SubmitTicketResult
} // namespace Framework.Interfaces.ProviderEngine
