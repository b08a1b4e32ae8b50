/*
 * Exception for provider request failures that carries the provider id and the ticket status
 * report alongside the message. The public constructors fill in defaults: an "Unknown" id and a
 * status in state None. Create builds a descriptive message from the provider id, the
 * JSON-serialized parameters and the status reason. The serialization constructor and
 * GetObjectData carry both extra properties across binary serialization.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.Serialization;
using Framework.Common.Serialization;
using Framework.Interfaces;
using Framework.Interfaces.ProviderEngine;

namespace Framework.Common.ClientServices
{
    /// <summary>
    /// An exception indicating the provider request framework encountered a problem.
    /// </summary>
    [Serializable]
    public class ProviderRequestException : Exception
    {
        #region Public Properties
        public string ProviderId { get; private set; }

        public TicketStatusReport Status { get; private set; }
        #endregion

        #region Constructors and Destructors

        public ProviderRequestException()
        {
            SetDefaultValues();
        }

        public ProviderRequestException(string message)
            : base(message)
        {
            SetDefaultValues();
        }

        public ProviderRequestException(string message, Exception inner)
            : base(message, inner)
        {
            SetDefaultValues();
        }

        protected ProviderRequestException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The keys must match those written by GetObjectData; the status is read back with
            // "as", so a stored value of another type becomes null.
            ProviderId = info.GetString("ProviderId");
            Status = info.GetValue("Status", typeof(TicketStatusReport)) as TicketStatusReport;
        }
        #endregion Constructors and Destructors

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ProviderId", ProviderId);
            info.AddValue("Status", Status);
        }

        private void SetDefaultValues()
        {
            ProviderId = "Unknown";
            Status = GetDefaultStatus();
        }

        private static TicketStatusReport GetDefaultStatus()
        {
            return new TicketStatusReport
                {
                    CurrentState = RequestState.None,
                    ReasonForLastRetryOrFailure = "No status provided."
                };
        }

        public static ProviderRequestException Create(Guid providerId, object[] parameters, TicketStatusReport status, Exception exception)
        {
            // A null status is replaced with the default one, so the message reason then reads "No
            // status provided.".
            status = status ?? GetDefaultStatus();
            string parameterInformation  = GetParameterInformation(parameters);

            // For example, parameters { "abc" } produce a message naming the provider GUID, the
            // JSON text of that array and the status reason.
            string message = string.Format(CultureInfo.InvariantCulture,
                                           "A problem occurred calling provider {0} with parameters {1}: {2}",
                                           providerId, parameterInformation, status.ReasonForLastRetryOrFailure);
            // The initializer runs after the constructor's SetDefaultValues and replaces the
            // default id and status.
            return new ProviderRequestException(message, exception)
                       {
                           ProviderId = providerId.ToString(),
                           Status = status
                       };
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static string GetParameterInformation(object[] parameters)
        {
            string parameterInformation = "<none>";
            if (parameters != null)
            {
                try
                {
                    var serializer = new JsonSerializer();
                    parameterInformation = serializer.Serialize(parameters);
                }
                catch (Exception serializationException)
                {
                    parameterInformation = string.Format(CultureInfo.InvariantCulture, "<could not convert: {0}>",
                                                         serializationException.Message);
                }
            }
            return parameterInformation;
        }
    }
}
