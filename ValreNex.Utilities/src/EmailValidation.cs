using System.Text.RegularExpressions;

namespace ValreNex.Utilities
{
	/// <summary>
	/// This is a static class that has a static function to test for the presence of an email address in the
	/// parameter field.
	/// </summary>
	public static class EMailValidation
	{
		public static bool AddressAppearValid(string address)
		{
			string emailAddressRegEx = @"^[^\s@]+@[^\s@]+\.[^\s@]+$";
			Regex r = new Regex(emailAddressRegEx);
			return r.IsMatch(address);
		}
	}
}
