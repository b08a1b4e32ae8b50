using System.Runtime.InteropServices;

namespace Installer.InstallTools
{
    /// <summary>
    /// Win32 service control manager declarations (advapi32.dll) for classes that change service
    /// configuration directly. Handles are 32-bit values, 0 on failure.
    /// </summary>
    public class advapi32Controller
    {
        public advapi32Controller() { }

        /// <summary>
        /// Access rights for the service control manager.
        /// </summary>
        public enum ServiceControlManagerType
        {
            SC_MANAGER_ALL_ACCESS = 0xF003F
        }

        /// <summary>
        /// Access rights for a service.
        /// </summary>
        public enum ACCESS_TYPE
        {
            SERVICE_ALL_ACCESS = 0xF01FF
        }

        /// <summary>
        /// Service type passed to ChangeServiceConfig.
        /// </summary>
        public enum ServiceType : uint
        {
            SERVICETYPE_NO_CHANGE = 0xFFFFFFFF
        }

        /// <summary>
        /// Service start type (dwStartType).
        /// </summary>
        public enum ServiceStartType
        {
            SERVICE_BOOT_START = 0,
            SERVICE_SYSTEM_START = 1,
            SERVICE_AUTO_START = 2,
            SERVICE_DEMAND_START = 3,
            SERVICE_DISABLED = 4
        }

        /// <summary>
        /// A failure action of a service (SC_ACTION).
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct SC_ACTION
        {
            public int Type;
            public int Delay;
        }

        /// <summary>
        /// A service description (SERVICE_DESCRIPTION).
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct SERVICE_DESCRIPTION
        {
            public string lpDescription;
        }

        [DllImport("advapi32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        protected static extern int OpenSCManagerA(string lpMachineName, string lpDatabaseName, ServiceControlManagerType dwDesiredAccess);

        [DllImport("advapi32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        protected static extern int OpenServiceA(int hSCManager, string lpServiceName, ACCESS_TYPE dwDesiredAccess);

        [DllImport("advapi32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
        protected static extern bool ChangeServiceConfigA(int hService, ServiceType dwServiceType, ServiceStartType dwStartType,
            int dwErrorControl, string lpBinaryPathName, string lpLoadOrderGroup, int lpdwTagId, string lpDependencies,
            string lpServiceStartName, string lpPassword, string lpDisplayName);

        [DllImport("advapi32.dll", SetLastError = true)]
        protected static extern int LockServiceDatabase(int hSCManager);

        [DllImport("advapi32.dll", SetLastError = true)]
        protected static extern bool UnlockServiceDatabase(int ScLock);

        [DllImport("advapi32.dll", SetLastError = true)]
        protected static extern bool CloseServiceHandle(int hSCObject);
    }
}
