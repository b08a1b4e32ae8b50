namespace Installer.InstallerUtil
{
    /// <summary>
    /// The operating system the installation runs on. NotSet is the default value, and NotValid
    /// means the system could not be classified.
    /// </summary>
    public enum OSType
    {
        NotSet,
        NotValid,
        WindowsXP,
        WindowsServer2003,
        WindowsVista,
        WindowsServer2008,
        Windows7,
        WindowsServer2008R2,
        Windows8,
        Windows8_1,
        Windows10,
        WindowsServer2012,
        WindowsServer2012R2
    }
}
