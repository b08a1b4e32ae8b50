/*
 * Asks the licensing provider, through ProviderEngineHelper, whether feature keys are active, and
 * bypasses the provider cache on every call. A single key is sent as a string and read back as a
 * bool. A list of keys is sent as one JSON string, and the reply is a JSON array of booleans.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Framework.Common.Factory;
using Framework.Common.Serialization;
using Framework.Interfaces.Diagnostic;

namespace Framework.Common.ClientServices
{
    public static class LicensingClient
    {
        private const string LOCATION = "LicensingClient";

        // single feature request
        private const string LICENSING_PROVIDER_SINGLE_REQUEST_GUID = "FF12C7B8-B94E-486F-B572-0B137CE66E8C";

        // multiple features aggregated request
        private const string LICENSING_PROVIDER_AGGREG_REQUEST_GUID = "FF12C7B8-B94E-486F-B572-0B137CE66E8D";

        public static bool IsFeatureActive(string featureKey)
        {
            ILogger logger = ObjectFactory.Resolve<ILogger>();
            var helper = new ProviderEngineHelper<bool>(new Guid(LICENSING_PROVIDER_SINGLE_REQUEST_GUID));

            helper.GetData(new object[] { featureKey }, new Type[] { typeof(string) }, false, logger);

            // GetData also stores the value in Result, which is read here; provider failures
            // propagate from GetData as ProviderRequestException because nothing here catches
            // them.
            return helper.Result;
        }

        public static IList<bool> AreFeaturesActive(IList<string> featureKeys)
        {
            // Returned unchanged for a null or empty key list and when the provider request fails,
            // so in those cases callers get an empty list rather than an exception.
            IList<bool> result = new bool[0];
            if (featureKeys != null && featureKeys.Count > 0)
            {
                try
                {
                    ILogger logger = ObjectFactory.Resolve<ILogger>();

                    var helper = new ProviderEngineHelper<string>(new Guid(LICENSING_PROVIDER_AGGREG_REQUEST_GUID));
                    var jsonSerializer = new JsonSerializer();
                    string encodedKeyList = jsonSerializer.Serialize(featureKeys);

                    try
                    {       
                        string serializedResult = helper.GetData(new object[] {encodedKeyList},
                            new Type[] {typeof (string)}, false, logger);
                        result = jsonSerializer.Deserialize<bool[]>(serializedResult);
                    }
                    catch (ProviderRequestException)
                    {
                        ; // suppressed         
                    }
                }
                catch (SerializationException)
                {
                    throw;
                }
            }
            return result;
        }
    }
}
