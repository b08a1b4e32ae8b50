using System.Runtime.Serialization;

namespace Framework.Interfaces.ServiceModel
{
    /// <summary>
    /// Members go over the wire by name, since each has EnumMember with no Value, so renaming one
    /// breaks clients while its number never travels. A new member needs EnumMember too, or
    /// serializing that value fails.
    /// </summary>
    [DataContract(Namespace = NamespaceInfo.NamespaceV1, Name="ServiceStatus")]
    public enum ServiceStatus
    {
        /// <summary>
        /// The service is in an unknown state.
        /// </summary>
        [EnumMember]
        Unknown = 0x00,

        /// <summary>
        /// The service is stopped and ready to be started.
        /// </summary>
        [EnumMember]
        Ready = 0x01,

        /// <summary>
        /// The service is starting.
        /// </summary>
        [EnumMember]
        Starting = 0x02,

        /// <summary>
        /// The service is currently running.
        /// </summary>
        [EnumMember]
        Running = 0x03,

        /// <summary>
        /// The caller can request the control code 2 to see if the service is running or if it has generated errors and is
        /// stopping.
        /// </summary>
        [EnumMember]
        RunningCheck = 0x04,

        /// <summary>
        /// The service is paused.
        /// </summary>
        [EnumMember]
        Paused = 0x05,

        /// <summary>
        /// The service has stopped.
        /// </summary>
        [EnumMember]
        Stopped = 0x06,

        /// <summary>
        /// The service is in a faulted state and still operational.
        /// </summary>
        [EnumMember]
        Faulted = 0x07,

        /// <summary>
        /// The service is unable to process work in a healthy manner.  It must be stopped.
        /// </summary>
        [EnumMember]
        UnrecoverableFailure = 0x08
    } // enum ServiceStatus
} // namespace Framework.Interfaces.ServiceModel
