namespace Installer.InstallerUtil
{
    /// <summary>
    /// The verification state of an entered product key. Only the state a newly entered key gets
    /// is known here.
    /// </summary>
    public enum ProductKeyVerifyStatus
    {
        NeedVerify
    }
}
