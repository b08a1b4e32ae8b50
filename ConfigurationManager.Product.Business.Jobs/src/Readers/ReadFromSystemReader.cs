namespace ConfigurationManager.Product.Business.Jobs.Readers
{
    using ConfigurationManager.Business.Core;
    using ConfigurationManager.Business.Utilities;
    using ConfigurationManager.Controller;
    using ConfigurationManager.Framework.SharedTypes.Classes;
    using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
    using ConfigurationManager.Framework.SharedTypes.Log;
    using ConfigurationManager.Framework.SharedTypes.Messages;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using ConfigurationManager.Product.Business.Jobs.Localization;
    using ConfigurationManager.Product.Business.Jobs.Utilities;
    using ConfigurationManager.Framework.SharedTypes.Enums;
    using ConfigurationManager.Helper;

    /// <summary>
    /// Generic reader to read all components.
    /// </summary>
    public class ReadFromSystemReader : ReaderJobBase
    {
        private ComponentCollection<Component> componentList = null;
        private CancellationTokenSource cancellationToken = null;
        private int currentItemCount;
        /// <summary>
        /// Used as a set of component types already reported. It is read with Contains before the
        /// lock is taken.
        /// </summary>
        private readonly ConcurrentQueue<string> processedComponentTypes;
        private readonly object lockObject = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadFromSystemReader"/> class.
        /// </summary>
        /// <param name="jobNameSpace">The <see cref="string"/> job name space.</param>
        /// <param name="jobName">The <see cref="string"/> job name.</param>
        /// <param name="arguments">The <see cref="IList{Argument}"/> list of arguments. </param>
        public ReadFromSystemReader(string jobNameSpace, string jobName, IList<Argument> arguments)
            : base(jobNameSpace, jobName, arguments)
        {
            this.processedComponentTypes = new ConcurrentQueue<string>();
            // Every instance registers its own StatusUpdate, so status callbacks reach all live
            // readers.
            Messenger.Default.Register<StatusCallbackMessageBase>(this.StatusUpdate);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadFromSystemReader" /> class.
        /// </summary>
        /// <param name="jobNameSpace">The <see cref="string" />.</param>
        /// <param name="jobName">The <see cref="string" />.</param>
        public ReadFromSystemReader(string jobNameSpace, string jobName)
            : base(jobNameSpace, jobName, null)
        {
            this.processedComponentTypes = new ConcurrentQueue<string>();
            Messenger.Default.Register<StatusCallbackMessageBase>(this.StatusUpdate);
        }

        /// <summary>
        /// Executes the job implemented class.
        /// </summary>
        /// <param name="rootElement">The Component collection which will be filled by the jobs.</param>
        /// <param name="cts">The <see cref="CancellationTokenSource"/> object.</param>
        /// <returns>The Result after Job execuation.</returns>
        public override ErrorResponse Execute(ComponentCollection<Component> rootElement, CancellationTokenSource cts)
        {
            // This lock also guards componentList and currentItemCount in StatusUpdate. Monitor
            // locks are re-entrant, so callbacks raised on this same thread enter StatusUpdate's
            // lock without waiting.
            lock (this.lockObject)
            {
                this.cancellationToken = cts;

                // Prevent the cached callbacks/messages from other
                // jobs leaking in and overwriting our stored component list
                Messenger.ComponentTypeItemFilter.Add(this.Name);

                // Invoke ReadFromSystem method on the controller.
                ZipHelper zipHelper = ZipHelper.Instance;
                ILogger logger = Logger.Instance;
                ReadFromSystemController readFromSystemController = new ReadFromSystemController(new DistributedSystemManager(zipHelper, logger));
                // The list is assigned before the read starts because StatusUpdate ignores every
                // callback while it is null.
                this.componentList = readFromSystemController.ConfigManager.GetComponentCollection(ConfigurationManagerOperation.ReadFromSystem);
                // Starts at 1 so the first reported component shows as 1 of the total.
                this.currentItemCount = 1;
                readFromSystemController.ExecuteReadFromSystem(this.componentList, cts);
                // If ExecuteReadFromSystem throws, the filter entry is not removed and no
                // completion message is sent.
                Messenger.ComponentTypeItemFilter.Remove(this.Name);
                Messenger.Default.Notify(new ReadFromSystemCompleteMessage(this.componentList));
                return ErrorResponse.None;
            }
        }

        /// <summary>
        /// StatusUpdate method is registered with Messenger. It is called when the status of the job changes.
        /// </summary>
        /// <param name="data">Message data.</param>
        /// <returns>Message object.</returns>
        private object StatusUpdate(object data)
        {
            StatusCallbackMessageBase message = data as StatusCallbackMessageBase;
            var response = new UserResponseMessage();

            // Only Changed callbacks are handled, and only once Execute has set the component
            // list.
            if (this.componentList != null && message != null && message.CallbackStutus == CallbackStatus.Changed)
            {
                string componentType = message.StatusMessageObj.ComponentType;
                // Each component type is reported once, on its first Processing callback.
                if (message.StatusMessageObj.JobState == JobState.Processing
                    && !this.processedComponentTypes.Contains(componentType))
                {
                    lock (this.lockObject)
                    {
                        Component component = this.FindComponent(componentType);

                        // Unknown types are not enqueued, so later callbacks for them are looked
                        // up again.
                        if (component == null)
                        {
                            // We don't know what this is.
                            // Ignore it.
                            return response;
                        }

                        this.processedComponentTypes.Enqueue(componentType);
                        NotificationHelper.NotifyStatus(
                            this.Name,
                            ResXLocalization.GetString("READING"),
                            componentType,
                            this.currentItemCount,
                            this.componentList.Components.Count,
                            this.cancellationToken);
                        this.currentItemCount++;
                    }
                }
            }

            return response;
        }

        private Component FindComponent(string componentType)
        {
            // Case-insensitive, like GetRequiredComponent.
            return this.componentList.Components.FirstOrDefault(c => c.Type.Equals(componentType, StringComparison.OrdinalIgnoreCase));
        }
    }
}
