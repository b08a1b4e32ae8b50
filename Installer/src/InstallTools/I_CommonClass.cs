using System.Runtime.InteropServices;

namespace Installer.InstallTools
{
    /// <summary>
    /// COM interface of <see cref="CommonClass"/>: its public instance methods, as installer
    /// scripts call them.
    /// </summary>
    [ComVisible(true)]
    public interface I_CommonClass
    {
        bool UpdateWebConfig(string fileName, string custName, string companyName, string virtualRoot);

        string UrlEncodeString(string str);

        string GetGeneralString(string strName);

        string GetISDialogString(string strName);

        string GetInstallerSetupLogString(string strName);

        string GetLogString(string strName);

        string GetLogString(string strName, params object[] Args);

        void SetCultureInfoID(int langID);
    }
}
