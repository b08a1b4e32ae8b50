/*
 * Drives a ticket-based provider request through the IRequest service. SubmitRequest obtains a
 * ClaimCheck token, UpdateRequestStatus polls the ticket status into Status, IsResponseReady and
 * IsResultAvailable read that status, and RetrieveResults returns the reply message. SubmitRequest
 * must run first, because it resolves the proxy that the other calls check for. The proxy comes
 * from a lazily created ServiceFactory that this object owns and disposes. Errors are logged only
 * when a logger was given.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using Framework.Common.Factory;
using Framework.Common.ProviderEngine;
using Framework.Interfaces.Diagnostic;
using Framework.Interfaces.ProviderEngine;

namespace Framework.Common.ClientServices
{
    internal class ProviderEngineHelperAsync : IDisposable
    {
        /// <summary>
        /// Claim check returned by the last SubmitRequest; the status and result calls identify the
        /// ticket with it.
        /// </summary>
        private ClaimCheck _token;
        private readonly ILogger _logger;
        private ServiceFactory _factory;

        private IRequest Request { get; set; }

        /// <summary>
        /// Never null after construction; a communication failure replaces it with an error report
        /// in state None rather than leaving the old report.
        /// </summary>
        public TicketStatusReport Status { get; private set; }

        /// <summary>
        /// Counts consecutive failed status polls, resetting on each successful poll and on each
        /// SubmitRequest.
        /// </summary>
        public int StatusRequestFailCount { get; private set; }

        public int StatusRequestCount { get; private set; }

        /// <summary>
        /// Initializes a new instance of the class <see cref="ProviderEngineHelperAsync"/>.
        /// </summary>
        public ProviderEngineHelperAsync() : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the class <see cref="ProviderEngineHelperAsync"/>.
        /// </summary>
        /// <param name="logger">Where should errors be logged?</param>
        public ProviderEngineHelperAsync(ILogger logger)
        {
            _logger = logger;
            Status = GetInitialStatus();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_factory != null)
                {
                    // Setting the field to null afterwards makes a second Dispose do nothing.
                    _factory.Dispose();
                    _factory = null;
                }
            }
        }

        public void SubmitRequest(Message message)
        {
            Log("Submitting request.");
            try
            {
                // The counters restart for each submission; PrepareProviderProxy reuses a proxy
                // that is already resolved, so repeated submissions share one proxy.
                StatusRequestFailCount = 0;
                StatusRequestCount = 0;
                PrepareProviderProxy();
                _token = Request.SubmitRequest(message);
            }
            catch (ThreadAbortException exception)
            {
                // Both handlers record the failure in Status before rethrowing, so a caller that
                // catches the exception can still read the reason.
                Status = GetErrorStatus(exception);
                throw;
            }
            catch (CommunicationException exception)
            {
                Status = GetErrorStatus(exception);
                throw;
            }
        }

        public void UpdateRequestStatus()
        {
            ValidateProviderProxy();
            try
            {
                StatusRequestCount++;
                // A null report from the service becomes an error report in state None, which
                // IsResponseReady treats as ready; the fail counter still resets because no
                // exception occurred.
                Status = Request.GetRequestStatus(_token) ?? GetErrorStatus();
                StatusRequestFailCount = 0;
            }
            catch (CommunicationException exception)
            {
                Status = GetErrorStatus(exception);
                StatusRequestFailCount++;
                // Communication failures are absorbed here and only logged at debug level; other
                // exceptions propagate.
                LogDebug("UpdateRequestStatus", exception);
            }
        }

        public Message RetrieveResults()
        {
            ValidateProviderProxy();
            try
            {
                // When the status already carries an immediate result, that result is wrapped into
                // a message and the GetResults call is skipped.
                Message message = GetMessageFromImmediateResult();
                if (message == null)
                {
                    message = Request.GetResults(_token);
                }

                return message;
            }
            catch (CommunicationException exception)
            {
                Status = GetErrorStatus(exception);
                throw;
            }
        }

        public string GetFormattedTicketStatus()
        {
            if (Status == null)
            {
                return "NO STATUS";
            }
            // For example, a completed ticket gives its state name, then "; ", then the
            // information text.
            return string.Format("{0}; {1}", Status.CurrentState, Status.Information);
        }

        public bool IsResponseReady()
        {
            bool result = false;

            if (Status != null)
            {
                switch (Status.CurrentState)
                {
                    case RequestState.Completed:
                    case RequestState.Failed:
                    case RequestState.Prepared:
                    case RequestState.ResultAvailable:
                    case RequestState.ResultRetrieved:
                    // None also counts as ready, and every error report built by GetErrorStatus
                    // uses None, so this returns true after a communication failure.
                    case RequestState.None:
                        result = true;
                        break;
                }
            }
            return result;
        }

        public bool IsResultAvailable()
        {
            return Status != null && Status.CurrentState == RequestState.ResultAvailable;
        }

        private void PrepareProviderProxy()
        {
            if (Request != null)
                return;

            if (_factory == null)
            {
                _factory = new ServiceFactory();
            }
            Request = _factory.ResolveService<IRequest>();
        }

        [SuppressMessage("Microsoft.Naming", "CA2204:Literals should be spelled correctly", MessageId = "SubmitRequest", Justification = "This is a developer error - need to tell them the method name.")]
        private void ValidateProviderProxy()
        {
            if (Request == null)
            {
                throw new InvalidOperationException("Provider Request is null. Call SubmitRequest first.");
            }
        }

        private Message GetMessageFromImmediateResult()
        {
            Message result = null;
            if (IsResponseReady())
            {
                if (!string.IsNullOrEmpty(Status.ImmediateResult))
                {
                    result = ProviderMessage.CreateResultMessage(Status.ImmediateResult);
                }
            }
            return result;
        }

        private static TicketStatusReport GetInitialStatus()
        {
            // CurrentState is left at its default value, and both text fields say that no request
            // has been made yet.
            return new TicketStatusReport
                {
                    Information = FrameworkCommonResources.ProviderHelperStatusNotRequested,
                    ReasonForLastRetryOrFailure = FrameworkCommonResources.ProviderHelperStatusNotRequested
                };
        }

        private static TicketStatusReport GetErrorStatus(Exception exception)
        {
            return GetErrorStatus(exception != null ? exception.Message : null);
        }

        private static TicketStatusReport GetErrorStatus(string reason = null)
        {
            return new TicketStatusReport
                {
                    CurrentState = RequestState.None,
                    Information = FrameworkCommonResources.ProviderHelperNoStatusReturned,
                    ReasonForLastRetryOrFailure = reason ?? FrameworkCommonResources.ProviderHelperNoStatusReturned
                };
        }

        [LogCollector]
        public void LogError(string method, Exception exception)
        {
            Log(true, method, exception);
        }

        [LogCollector]
        public void LogDebug(string method, Exception exception)
        {
            Log(false, method, exception);
        }

        /// <summary>
        /// Errors are logged at High priority and other entries at Medium, with the exception
        /// attached as extended information; a null exception gives the text "No information
        /// available."
        /// </summary>
        public void Log(bool isError, string method, Exception exception)
        {
            if (_logger == null)
            {
                return;
            }

            string description = exception != null ? exception.Message : null;
            description = description ?? "No information available.";
            LogEntry entry = CreateLogEntry(isError, exception, "Problem in {0}: {1}", method, description);
            _logger.Log(entry);
        }

        [LogCollector]
        public void Log(string format, params object[] args)
        {
            if (_logger == null)
            {
                return;
            }
            LogEntry entry = CreateLogEntry(false, format, args);
            _logger.Log(entry);
        }

        protected void LogWithDetails(string details, string format, params object[] args)
        {
            if (_logger == null)
            {
                return;
            }
            LogEntry entry = CreateLogEntry(false, format, args);
            entry.ExtendedInformation = details;
            _logger.Log(entry);
        }

        private LogEntry CreateLogEntry(bool isError, string format, params object[] args)
        {
            LogPriority priority = isError ? LogPriority.High : LogPriority.Medium;
            return LogEntry.Create(GetLocation(), null, priority, format.SafeStringFormat(args));
        }

        protected virtual string GetLocation()
        {
            // Uses the runtime type name, so a subclass logs under its own class name unless it
            // overrides this method.
            return GetType().Name;
        }

        private LogEntry CreateLogEntry(bool isError, Exception exception, string format, params object[] args)
        {
            LogEntry entry = CreateLogEntry(isError, format, args);
            entry.ExtendedInformation = exception;
            return entry;
        }
    }
}
