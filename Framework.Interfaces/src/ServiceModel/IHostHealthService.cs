using Framework.Interfaces.Faults;
using Framework.Interfaces.Inventory;

using System.ServiceModel;

namespace Framework.Interfaces.ServiceModel
{
    /// <summary>
    /// Contract for a hosted service that reports its computer system's health.
    /// </summary>
    [ServiceContract( Name = "HostHealthService", Namespace = NamespaceInfo.NamespaceV1 )]
    public interface IHostHealthService
    {
        /// <summary>
        /// Gets the service health.
        /// </summary>
        /// <returns>The service's health result for each service server deployed on the instance</returns>
        [OperationContract]
        [FaultContract(typeof(SystemFault))]
        [FaultContract(typeof(BusinessFault))]
        ServiceHealth[] GetServiceHealth();

        /// <summary>
        /// Starts the hosted service.
        /// </summary>
        /// <param name="serviceId">The service identifier.</param>
        [OperationContract]
        [FaultContract(typeof(SystemFault))]
        [FaultContract(typeof(BusinessFault))]
        void StartHostedService( int serviceId );

        /// <summary>
        /// Halts the hosted service.
        /// </summary>
        /// <param name="serviceId">The service identifier.</param>
        [OperationContract]
        [FaultContract(typeof(SystemFault))]
        [FaultContract(typeof(BusinessFault))]
        void HaltHostedService( int serviceId );

        /// <summary>
        /// Gets the services in a machine.
        /// </summary>
        /// <returns>The hosted service information associated with the the service instance's host (a computer)</returns>
        [OperationContract]
        [FaultContract(typeof(SystemFault))]
        [FaultContract(typeof(BusinessFault))]
        HostedService[] GetServicesInSystem();

        /// <summary>
        /// Sets the services in a machine.
        /// </summary>
        /// <returns>The hosted service information associated with the the service instance's host (a computer)</returns>
        [OperationContract]
        [FaultContract(typeof(SystemFault))]
        [FaultContract(typeof(BusinessFault))]
        HostedService[] SetServicesInSystem();

    } // interface IHostHealthService
} // namespace Framework.Interfaces.ServiceModel
