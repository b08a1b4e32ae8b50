using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Framework.Interfaces.DataSourceBus;

namespace Framework.Common.ClientServices
{
    /// <summary>
    /// This class provides a mechanism to write audit trails for measurement equivalency request.
    /// It collects (deviceId, topicId) pairs, stores them in an internal list until all pairs are processed,
    /// after which it performs a lookup of device and topic names and writes these values with their ids to an audit trail. 
    /// </summary>
    public class TopicEquivalencyAuditTrailLogger
    {
        /// <summary>
        /// Not synchronized. Duplicate pairs are kept, and the list is cleared only when
        /// LogAuditTrail fails; after a successful run the pairs remain.
        /// </summary>
        private List<Tuple<long, long>> _deviceTopicPairs = new List<Tuple<long, long>>();

        private const string LogLocation = "MeasurementEquivalency";

        public void AddDeviceTopicPair(long deviceId, long topicId)
        {
            _deviceTopicPairs.Add(new Tuple<long, long>(deviceId, topicId));
        }

        [SuppressMessage("Microsoft.Design"
            , "CA1031:DoNotCatchGeneralExceptionTypes")]
        [SuppressMessage("Microsoft.Design"
            , "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public void LogAuditTrail(string location)
        {
            try
            {
                if (_deviceTopicPairs.Count > 0)
                {
                    // Each distinct id is looked up once for the whole list rather than once per
                    // pair.
                    var logicalDevices = LogicalDeviceLookup.GetLogicalDevices(
                        _deviceTopicPairs.Select(item => item.Item1).Distinct(), location);
                    var topics = TopicLocalizer.GetLocalizedTopics(
                        _deviceTopicPairs.Select(item => item.Item2).Distinct());

                    using (var logger = new LoggerClient(LogLocation))
                    {
                        string deviceName = string.Empty;
                        string topicName = string.Empty;

                        foreach (var pair in _deviceTopicPairs)
                        {
                            DsbLogicalDevice device;
                            // An unknown device or topic is logged with an empty name rather than
                            // skipped.
                            deviceName = logicalDevices.TryGetValue(pair.Item1, out device) ? device.Name : string.Empty;

                            DsbTopic topic;
                            topicName = topics.TryGetValue(pair.Item2, out topic) ? topic.DisplayName : string.Empty;

                            // The message gets the device name, the topic name and the topic id;
                            // the device id is not passed.
                            logger.LogInformation(logger.ClientCategories, FrameworkCommonResources.MeasurementEquivalencyRequestAuditMessage, deviceName, topicName, pair.Item2);
                        }
                    }
                }
            }
            catch (Exception)
            {
                _deviceTopicPairs.Clear();
            }            
        }
    }
}
