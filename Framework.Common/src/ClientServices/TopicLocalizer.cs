/*
 * Fetches display data for topic ids through the topic translation provider, keyed by topic id.
 * The culture is either a given culture name or, by default, the current UI culture's name, for
 * example "de-DE". Provider failures are swallowed and produce an empty dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Framework.Interfaces.DataSourceBus;

namespace Framework.Common.ClientServices
{
    public static class TopicLocalizer
    {
        public static Dictionary<long, DsbTopic> GetLocalizedTopics(IEnumerable<long> topicIds)
        {
            return GetLocalizedTopics(topicIds, Thread.CurrentThread.CurrentUICulture.Name);
        }

        public static Dictionary<long, DsbTopic> GetLocalizedTopics(IEnumerable<long> topicIds, string languageSpecifier)
        {
            var result = new Dictionary<long, DsbTopic>();

            var engineHelper = new ProviderEngineHelper<Dictionary<long, DsbTopic>>(Framework.Interfaces.ProviderEngine.ProviderDefinition.TranslateTopicsProvider);
            // A null topicIds makes ToArray throw ArgumentNullException, which is not caught here.
            var parameters = new object[] { topicIds.ToArray(), languageSpecifier };
            var parameterTypes = new[] { typeof(long[]), typeof(string) };

            try
            {
                result = engineHelper.GetData(parameters, parameterTypes, null);
            }
            catch (ProviderRequestException)
            {
            }

            return result;
        }
    }
}
