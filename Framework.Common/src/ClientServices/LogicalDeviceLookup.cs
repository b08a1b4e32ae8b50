/*
 * Maps requested logical device ids to devices by fetching the whole device list from the data
 * source bus in one call and then searching that list for each id. A null id sequence returns an
 * empty dictionary without contacting the service.
 */
using System.Collections.Generic;
using System.Linq;
using Framework.Common.Factory;
using Framework.Interfaces.DataSourceBus;
using Framework.Interfaces.Diagnostic;
namespace Framework.Common.ClientServices
{
    public static class LogicalDeviceLookup
    {
        public static Dictionary<long, DsbLogicalDevice> GetLogicalDevices(IEnumerable<long> deviceIds, string location)
        {
            var result = new Dictionary<long, DsbLogicalDevice>();

            if (deviceIds != null)
            {
                DsbLogicalDevice[] devices = null;
                using (var factory = new ServiceFactory(location))
                {
                    IDataSourceBus dataSourceBus = factory.ResolveService<IDataSourceBus>();
                    devices = dataSourceBus.GetLogicalDevices();
                }

                if (devices != null)
                {
                    foreach (var deviceId in deviceIds)
                    {
                        // Duplicate ids are looked up once. Ids with no matching device are simply
                        // absent from the result, and so is every id when the bus returns a null
                        // array.
                        if (!result.ContainsKey(deviceId))
                        {
                            var device = devices.FirstOrDefault(s => s.LogicalDeviceId == deviceId);
                            if (device != null)
                            {
                                result.Add(deviceId, device);
                            }
                        }
                    }
                }
            }

            return result;
        }
    }
}
