/*
 * Reads a registry flag once per process, under a lock, deciding which scheduler serves report
 * subscriptions. Later calls reuse the cached result.
 */
using System;
using ConfigurationManager.Business.Utilities;

namespace ConfigurationManager.Product.Business.Jobs.Helpers.Subscriptions
{
	using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
	using ConfigurationManager.Business.Cymevia.Common.Services;

	public static class SubscriptionSchedulerToggle
	{
		private const string RegistryValueName = "UseIonTaskSchedulerForReportSubscriptions";

		private static readonly Object RegLock = new Object();

		private static bool _valueAlreadyRead = false;
		private static bool _useIonTaskScheduler = false;

		public static bool UseIonTaskScheduler
		{
			get
			{
				lock (RegLock)
				{
					if (!_valueAlreadyRead)
					{
						// Set before the read, so if the registry call throws, later calls skip
						// the read and return false.
						_valueAlreadyRead = true;
						using (var manager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
						{
							var productInfo = manager.GetService<IProductInfoAccess>();
							_useIonTaskScheduler = productInfo.GetBooleanValueFromRegistry(RegistryValueName, "");
						}
					}
				}
				return _useIonTaskScheduler;
			}
		}
	}
}
