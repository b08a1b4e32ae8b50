using System;

namespace Framework.Interfaces.ServiceModel
{
    /// <summary>
    /// Status holds a ServiceStatus value, and StatusChange is raised when the service changes
    /// state. StopService and ShutdownService are separate operations, and ContinueService applies
    /// only after PauseService.
    /// </summary>
    public interface IWorkerService
    {
        /// <summary>
        /// Current service status
        /// </summary>
        ServiceStatus Status { get; }

        /// <summary>
        /// Event to indicate service has changed state.
        /// </summary>
        event EventHandler<WorkerServiceStatusEventArgs> StatusChange;

        /// <summary>
        /// Starts the service
        /// </summary>
        void StartService();

        /// <summary>
        /// Stops the service
        /// </summary>
        void StopService();

        /// <summary>
        /// Suspends a service's operation temporarily.
        /// </summary>
        void PauseService();

        /// <summary>
        /// Continues a service after it has been paused.
        /// </summary>
        void ContinueService();

        /// <summary>
        /// Shuts down the service.
        /// </summary>
        void ShutdownService();

    } // interface IWorkerService
} // namespace Framework.Interfaces.ServiceModel
