// Stand-in for ServiceInventoryLoader of the product's "Framework" library (which loads the
// inventory of the application modules' services), which is not available. Only the members
// 006 IoneUserData uses. Here the inventory is the set of WCF client endpoints in the application
// configuration file, which the ServiceFactory stand-in connects through.
using System.Collections.Generic;
using Framework.Common.Security;

namespace Framework.Common.ClientServices
{
    public static class ServiceInventoryLoader
    {
        private static readonly object s_Lock = new object();
        private static IList<string> s_Endpoints;

        /// <summary>True once an inventory with at least one service has been loaded.</summary>
        public static bool IsLoaded()
        {
            lock (s_Lock)
            {
                return s_Endpoints != null;
            }
        }

        /// <summary>Loads the inventory; false when the configuration names no service.</summary>
        public static bool TryLoad()
        {
            lock (s_Lock)
            {
                IList<string> endpoints = ApplicationConfigurationFile.GetClientEndpointNames();
                s_Endpoints = endpoints.Count > 0 ? endpoints : null;
                return s_Endpoints != null;
            }
        }
    }
}
