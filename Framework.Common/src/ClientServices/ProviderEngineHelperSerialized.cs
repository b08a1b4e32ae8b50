/*
 * Sends a prebuilt request message through the base GetData and returns the reply's serialized
 * result text without deserializing it, leaving its interpretation to the caller.
 */
using System.ServiceModel.Channels;
using Framework.Common.Factory;
using Framework.Common.ProviderEngine;
using Framework.Interfaces.Diagnostic;

namespace Framework.Common.ClientServices
{
    public class ProviderEngineHelperSerialized : ProviderEngineHelper
    {
        public string GetSerializedResult(Message requestMessage, ILogger logger)
        {
            var resultData = GetData(requestMessage, logger);
            string serializedResult;
            ProviderMessage.TryGetSerializedResultData(resultData, out serializedResult);
            return serializedResult;
        }
    }
}
