using System;

namespace Installer.InstallTools
{
    /// <summary>
    /// Changes a startup type through advapi32 calls directly instead of through sc.exe.
    /// </summary>
    public class ServiceStartupTypeModifier : advapi32Controller
    {
        public ServiceStartupTypeModifier() : base() { }
        /// <summary>
        /// This function changes the startup type of a service.
        /// </summary>
        /// <param name="serviceName"></param>
        /// <param name="startType"></param>
        public bool ChangeStartupType(
            string serviceName,
            ServiceStartType startType)
        {
            // -1 is SERVICE_NO_CHANGE for the error control value; the null strings passed below
            // also leave those settings unchanged.
            const int NO_CHANGE = -1;
            const int noOptionsFlag = 0;
            int hSCManager = 0,  //service controller manager object
                lpLockServiceDatabase = 0,  //variable to lock the service database before starting modification
                hSvc = 0;   //service object to modify
            SC_ACTION[] scSrvcAct;
            scSrvcAct = new SC_ACTION[3];
            // Retrieves a handle to the specified service control manager database
            try
            {
                // All-access rights need administrator privileges; without them the handle check
                // below fails.
                hSCManager = OpenSCManagerA( //service control manager object
                    null, // name of target computer: 
                    null, // name of database: must be 'null'
                    ServiceControlManagerType.SC_MANAGER_ALL_ACCESS); // access requested [this allows creation of new services]
                if (hSCManager < 1)
                {
                    //this means some error occured during OpenSCManagerA process
                    throw new Exception(new CommonClass().GetLogString("LOG_Exp_UnableOpenServiceManager"));
                }
                // The database stays locked while the configuration changes and is unlocked in the
                // finally block.
                lpLockServiceDatabase = LockServiceDatabase(hSCManager);
                if (lpLockServiceDatabase < 1)
                {
                    throw new Exception(new CommonClass().GetLogString("LOG_Exp_UnableLockServiceManager"));
                }
                // Retrieves a handle to the specified service
                hSvc = OpenServiceA(
                    hSCManager, // handle to service control manager database
                    serviceName, // name of service to modify
                    ACCESS_TYPE.SERVICE_ALL_ACCESS); // type of access to service

                if (hSvc < 1)
                {
                    //this means some error occured while opening the service
                    throw new Exception(new CommonClass().GetLogString("LOG_Exp_UnableOpenServiceMOdify"));
                }
                // Only the start type is changed; the service type is passed as no change.
                if (!ChangeServiceConfigA(hSvc, ServiceType.SERVICETYPE_NO_CHANGE,
                                           startType, NO_CHANGE, null, null,
                                          noOptionsFlag, null, null, null, null))
                {
                    //this means some error occured while changing the service configuration
                    throw new Exception(new CommonClass().GetLogString("LOG_Exp_UnableChangeServiceSetting"));
                }

                SERVICE_DESCRIPTION lpInfo;
                string strmsDescription = new CommonClass().GetLogString("LOG_CustomDescription");
                lpInfo.lpDescription = strmsDescription;
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                // Handles are released in reverse order and only when acquired, so an early
                // failure releases just what was opened.
                if (hSvc > 0)
                {
                    CloseServiceHandle(hSvc);
                }

                if (lpLockServiceDatabase > 0)
                {
                    UnlockServiceDatabase(lpLockServiceDatabase);
                }
                if (hSCManager != 0)
                {
                    CloseServiceHandle(hSCManager);
                }
            }
            // Every failure throws, so false is never returned.
            return true;
        }
    }
}
