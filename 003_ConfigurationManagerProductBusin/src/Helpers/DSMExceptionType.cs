namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    /// <summary>
    /// Kinds of DSM exception. Only a missing drive is defined.
    /// </summary>
    internal enum DSMExceptionType
    {
        DriveNotPresent
    }
}
