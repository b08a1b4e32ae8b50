using System;

namespace ConfigurationManager.Framework.SharedTypes.Enums
{
    /// <summary>
    /// Result of a job or the user's answer to an error or warning. Names that one part sets and
    /// another part tests under another name carry the same value.
    /// </summary>
    public enum ErrorResponse
    {
        None = 0,
        Success = 1,
        COMPLETED_SUCCESS = Success,
        NoError = Success,
        RETURN_NORMAL = Success,
        Handled = 2,
        Continue = 3,
        Yes = Continue,
        Failed = 4,
        Failure = Failed,
        Ignore = 5,
        Cancel = 6,
        Stop = Cancel,
        Skip = 7,
        NextComponentType = Skip,
        Retry = 8
    }

    public enum LogType
    {
        None = 0,
        Info = 1,
        Information = Info,
        INFORMATIONAL = Info,
        Warning = 2,
        WARNING = Warning,
        Error = 3,
        ERROR = Error,
        Exception = 4,
        Verbose = 5,
        Standard = 6,
        UserActionLogs = 7,
        Actionable = 8,
        Device = 9,
        File = 10,
        FileLog = 11,
        FileAndEvent = 12,
        FileAndConsole = 13
    }

    public enum LogSeverity
    {
        None = 0,
        Info,
        Low,
        High,
        Error,
        CRITICAL
    }

    public enum Module
    {
        CM = 0,
        CMUserInterface,
        ConfigAppLog,
        ConfigurationManager,
        Job,
        Jobs = Job,
        StandAlone
    }

    /// <summary>
    /// The operation names the UI sets and the names the jobs and dialogs test for the same
    /// operation carry one value.
    /// </summary>
    public enum ConfigurationManagerOperation
    {
        ReadFromSystem = 1,
        ReadFromTarget = ReadFromSystem,
        REFS = ReadFromSystem,
        SystemStart = ReadFromSystem,
        SystemConnect = ReadFromSystem,
        Apply = ReadFromSystem,
        SaveToArchive = 2,
        Save = SaveToArchive,
        STAGE = SaveToArchive,
        CreateArchive = SaveToArchive,
        SingleCYMEVIAArchiveCreation = SaveToArchive,
        LoadFromArchive = 3,
        Load = LoadFromArchive,
        ArchiveStart = LoadFromArchive,
        ArchiveConnect = LoadFromArchive,
        WriteToSystem = 4,
        WriteToTarget = WriteToSystem,
        RestoreRemoteSystem = WriteToSystem,
        MultiReleaseArchiveCreation = WriteToSystem,
        // Generic jobs are run with Read (save side) and Write (system side).
        Read = 5,
        FreezeConfiguration = Read,
        Write = 6,
        Migrate = Write,
        Discover = 7,
        Refresh = 8,
        Deploy = 11,
        AddAttachment = 9,
        Import = AddAttachment,
        RemoveAttachment = 10,
        Delete = RemoveAttachment
    }

    public enum ConfigurationManagerUseCases
    {
        AA = 0,
        CM1,
        BackwardCompatibilityWorkflow,
        Cleanup,
        ConfigurationUtility,
        WriteToSystem,
        Install = WriteToSystem,
        SaveToArchive,
        SystemRead,
        Uninstall,
        UpgradeFromSystem,
        Upgrade = UpgradeFromSystem,
        UserInterface
    }

    public enum LoginValidation
    {
        Valid = 0,
        Success = Valid,
        InvalidCredentials = 1,
        AccessDenied = InvalidCredentials,
        InvalidAccessLevel = 2,
        NeedsSupervisorPriv = InvalidAccessLevel
    }

    public enum ArchiveValidity
    {
        Valid = 0,
        ArchiveInvalid = 1,
        MissingComponentCollection = ArchiveInvalid,
        VersionUnknown = 2,
        MissingToolVersion = VersionUnknown,
        VersionNotSupported = 3,
        ToolVersionNotSupported = VersionNotSupported
    }

    public enum CancellationStatus
    {
        None = 0,
        NoCancellation = None,
        CancelByUser,
        UserRequestStop = CancelByUser,
        CancelStarted,
        CancelStatusFromNotification,
        CancelledOnError,
        ContinueAllJobs,
        Fail,
        IgnoreJobAndContinue,
        IgnoreJobAndStop,
        RunningJob,
        StopAtNextJob,
        Stopped,
        UserCancelled
    }

    public enum CallbackStatus
    {
        StatusInfo = 0,
        Progress = StatusInfo,
        Changed = StatusInfo,
        Done,
        Error,
        Warning
    }

    public enum JobState
    {
        None = 0,
        Reading,
        Processing = Reading,
        JobInProgress = Reading,
        Completed,
        Done = Completed,
        JobSucceeded = Completed,
        Failed,
        JobFailed = Failed,
        Cancelled
    }

    public enum DiskSpaceStatus
    {
        Ok = 0,
        Good = Ok,
        Warning,
        WarningThresholdReached = Warning,
        BlockingThresholdReached
    }

    public enum DiskSpaceCalculationStatus
    {
        NotApplicable = 0,
        CalculationNotApplicableForThisJobType,
        InProgress,
        Completed,
        NothingToProcess
    }

    public enum ZipProgress
    {
        Started = 0,
        Inprogress,
        Finished,
        ByIndividualBytes,
        ByIndividualFiles
    }

    public enum IntendedOperation
    {
        SaveArchive = 0,
        Translation = SaveArchive,
        WriteToSystem,
        RestoreComponentConfiguration = WriteToSystem,
        AddAttachment,
        Add = AddAttachment
    }

    public enum PrequisiteStatus
    {
        Warning = 1,
        Failed
    }

    /// <summary>
    /// Item counts of the discovery steps, used as the total of their progress reports.
    /// </summary>
    public enum OperationProgress
    {
        // The operating system reader reports eight steps.
        ComponentDiscoveryOperatingSystemIdentification = 8
    }

    /// <summary>
    /// The job and data files of the program folder (see FilePathResolver). The names the
    /// business core asks for are aliases of the file they load.
    /// </summary>
    public enum JobFileType
    {
        ReadFromSystem = 0,
        SystemToSchema = ReadFromSystem,
        SaveToArchive = 1,
        SchemaToArchive = SaveToArchive,
        LoadFromArchive = 2,
        ArchiveToSchema = LoadFromArchive,
        WriteToSystem = 3,
        ArchiveToSystem = WriteToSystem,
        Common = 4,
        ConfigurationManager = Common,
        BusinessClasses = Common,
        Configuration = 5,
        ProductConfigurationFile = Configuration,
        Upgradeadvisor = 6,
        UpgradeAnalysis = Upgradeadvisor,
        Systemstatus = 7,
        NonProd = Systemstatus
    }

    /// <summary>
    /// What a component holds and how it takes part in an operation. None marks a component
    /// whose job is skipped (the UI sets it as Disable or Disabled), so it is a bit of its own.
    /// </summary>
    [Flags]
    public enum OperationType
    {
        None = 1 << 0,
        Disable = None,
        Disabled = None,
        NotSelected = 1 << 1,
        ReadFromSystem = 1 << 2,
        Save = 1 << 3,
        CreateArchive = 1 << 4,
        Release = 1 << 5,
        Archive = 1 << 6,
        ArchivedData = 1 << 7,
        ArchiveFileDetailsComponent = 1 << 8,
        ArchiveHistoricalRead = 1 << 9,
        ArchiveProductDetailsComponent = 1 << 10,
        Both = 1 << 11,
        Configuration = 1 << 12,
        ConvertDatabase = 1 << 13,
        Database = 1 << 14,
        DatabaseBackupRestore = 1 << 15,
        Encrypted = 1 << 16,
        File = 1 << 17,
        HardwareComponent = 1 << 18,
        HistoricalRead = 1 << 19,
        HistoryData = 1 << 20,
        IncludeArchive = 1 << 21,
        IncludeTarget = 1 << 22
    }
}
