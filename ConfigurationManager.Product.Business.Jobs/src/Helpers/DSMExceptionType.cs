namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    /// <summary>
    /// Kinds of DSM exception: a missing drive, or a network or removable drive.
    /// </summary>
    internal enum DSMExceptionType
    {
        DriveNotPresent,
        DriveIsNetWorkOrFlashDrive
    }
}
