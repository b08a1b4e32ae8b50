/*
 * Identifies which scheduler's interval and schedules the accessor reads.
 */
using System.Data.SqlClient;

namespace ValreNex.Scheduling
{
	public enum SchedulerType
	{
		IONNetworkRouterService = 0,
		TaskSchedulingService = 1,
	}
}
