/*
 * Carries the runtime health of one hosted service for WCF data-contract serialization: its app
 * domain name, status, restart attempts left, and start and update times.
 */
using System;
using System.Runtime.Serialization;
using Framework.Interfaces.Inventory;

namespace Framework.Interfaces.ServiceModel
{
    [DataContract(Name = "ServiceHealth", Namespace = "http://vendor.example/power/services/2012/01/ServiceModel")]
    public class ServiceHealth
    {
        public ServiceHealth(HostedService service)
        {
            // Only the constructor rejects null; the Service setter still accepts it.
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            this.Service = service;
        }

        /// <summary>
        /// Every member shares Order 0, so the serializer writes them in alphabetical name order.
        /// </summary>
        [DataMember(Name = "Service", Order = 0)]
        public HostedService Service { get; set; }

        [DataMember(Name = "AppDomainFriendlyName", Order = 0)]
        public string AppDomainFriendlyName { get; set; }

        [DataMember(Name = "RestartAttemptsRemaining", Order = 0)]
        public int RestartAttemptsRemaining { get; set; }

        [DataMember(Name = "Status", Order = 0)]
        public ServiceStatus Status { get; set; }

        [DataMember(Name = "StartTime", Order = 0)]
        public DateTime StartTime { get; set; }

        [DataMember(Name = "UpdateTime", Order = 0)]
        public DateTime UpdateTime { get; set; }
    }
}
