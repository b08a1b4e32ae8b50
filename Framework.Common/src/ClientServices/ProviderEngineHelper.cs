/*
 * Typed wrapper over the provider request base class. It builds a request message from the
 * provider id, parameters, type hints and cache flag, and sends it through the Message overload of
 * GetData. It then pulls the serialized result text out of the reply and deserializes it to
 * TResult. Every failure leaves as a ProviderRequestException carrying the base class's Status.
 */
using System;
using System.Collections.Generic;
using Framework.Common.ProviderEngine;
using Framework.Common.Serialization;
using Framework.Interfaces.Diagnostic;

namespace Framework.Common.ClientServices
{
    public class ProviderEngineHelper<TResult> : ProviderEngineHelper
    {
        #region Constants and Fields

        /// <summary>
        /// Holds the last successful result; a failed call leaves the previous value, which is
        /// default(TResult) before any success.
        /// </summary>
        private TResult _result;
        private readonly Guid _provider;

        #endregion

        #region Public Properties

        public TResult Result
        {
            get { return _result; }
        }

        #endregion

        #region Constructors and Destructors

        public ProviderEngineHelper(Guid provider)
        {
            _provider = provider;
            _result = default(TResult);
        }

        #endregion

        #region Public Methods

        public TResult GetData(object[] parameters, Type[] typeHints, ILogger logger)
        {
            // This overload always uses the provider cache.
            return GetData(parameters, typeHints, true, logger);
        }

        public TResult GetData(object[] parameters, Type[] typeHints, bool useCache, ILogger logger)
        {
            try
            {
                using (var requestMessage = Framework.Common.ProviderEngine.ProviderMessage.CreateRequestMessage(_provider, parameters, typeHints, useCache))
                {
                    using (var resultMessage = GetData(requestMessage, logger))
                    {
                        string serializedResult;
                        if (resultMessage != null && Framework.Common.ProviderEngine.ProviderMessage.TryGetSerializedResultData(resultMessage, out serializedResult))
                        {
                            _result = DeserializeResult(serializedResult, typeHints);
                            return _result;
                        }
                        // A null reply, or one without serialized result data, counts as a
                        // failure; the first catch clause rethrows this exception without wrapping
                        // it again.
                        throw ProviderRequestException.Create(_provider, parameters, Status, null);
                    }
                }
            }
            catch (ProviderRequestException)
            {
                throw;
            }
            catch (Exception e)
            {
                // Any other error, including a deserialization failure, is wrapped with the
                // original as the inner exception.
                throw ProviderRequestException.Create(_provider, parameters, Status, e);
            }
        }

        protected virtual TResult DeserializeResult(string serializedResultData, IEnumerable<Type> typeHints)
        {
            return ResultSerializer.Deserialize<TResult>(serializedResultData, typeHints);
        }
        #endregion
    }

}
