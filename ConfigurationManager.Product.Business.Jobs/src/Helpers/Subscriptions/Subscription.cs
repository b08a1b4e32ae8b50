/*
 * Plain data holder pairing a subscription name with its schedule, with no behavior.
 */
using ConfigurationManager.Business.Cymevia.Common.Models;

namespace ConfigurationManager.Product.Business.Jobs.Helpers.Subscriptions
{
	public class Subscription
	{
		public string Name { get; set; }

		public SubscriptionSchedule Schedule { get; set; }
	}
}
