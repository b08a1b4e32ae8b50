using System;
using System.Text.RegularExpressions;
using ValreNex.Utilities;

namespace ValreNex.Utilities
{
	/// <summary>
	/// This class provides a class which can normalize names for use as identifiers in C#.
	/// </summary>
	public static class IdentifierNameNormalizer
	{
		#region Constants
		/// <summary>
		/// The underscore is itself a connector punctuation character (\p{Pc}), so the prefix
		/// survives ConvertInvalidCharacters.
		/// </summary>
		private const string		c_NormalizePrefix			= "_";

		// This is the regular expression to find the whitespace in an item name.
		private const string		c_FindWhitespaceRegex		= @"\s";

		// In addition to letters and digits (which are normally permitted), the
		// following should be permitted:
		//		Marks: nonspacing {Mn}, spacing combining {Mc}
		//		Formatting: control codes {Cf} (Byte Order Marks)
		private const string		c_FindInvalidIdentiferRegex = @"[^\p{Lu}\p{Ll}\p{Lt}\p{Lm}\p{Lo}\p{Nl}\p{Nd}\p{Mn}\p{Mc}\p{Pc}\p{Cf}]";

		// This is what is used to replace instances of the invalid identifier characters.
		private const string		c_InvalidCharacterReplacement = "_";
		#endregion Constants

		/// <summary>
		/// Determine whether or not invalid characters should be removed.
		/// </summary>
		public static bool RemoveInvalidCharacters = false;

		#region Static Methods
		/// <summary>
		/// itemName must not be null. The prefix is added before whitespace is removed, so " X"
		/// becomes "_ X" and then "_X". For example, "IEC6100 4-30 Report" gives
		/// "_IEC61004_30Report", or "_IEC6100430Report" when RemoveInvalidCharacters is set.
		/// </summary>
		public static string			Normalize(string itemName)
		{
			string normalized = AddNormalizePrefix(itemName);
			
			normalized = RemoveWhitespace(normalized);
			
			normalized = ConvertInvalidCharacters(normalized);

			return normalized;
		} // end public static string		Normalize(string itemName)

		/// <summary>
		/// This method checks the supplied name and, if it doesn't already start with the normalized
		/// prefix, adds it.
		/// </summary>
		static private string		AddNormalizePrefix(string name)
		{
			// A name that already starts with an underscore is left as it is, so normalizing twice
			// gives the same result.
			return name.StartsWith(c_NormalizePrefix) ? name : c_NormalizePrefix + name;
		} // end static private string		AddNormalizePrefix(string name)

		/// <summary>
		/// This method removes problematic (whitespace) portion of the name.
		/// </summary>
		static private string		RemoveWhitespace(string name)
		{
			string				normalized = Regex.Replace(name, c_FindWhitespaceRegex, string.Empty);

			return normalized;
		} // end static string			RemoveWhitespace(string name)

		/// <summary>
		/// RemoveInvalidCharacters is a shared static flag, so changing it affects every caller of
		/// Normalize.
		/// </summary>
		static private string		ConvertInvalidCharacters(string name)
		{
			// Fetch the replacement value
			string					replacement =  RemoveInvalidCharacters ? string.Empty : c_InvalidCharacterReplacement;
			string					normalized = Regex.Replace(name,
																c_FindInvalidIdentiferRegex,
																replacement);

			return normalized;
		} // end static string			ConvertInvalidCharacters(string name)

		#endregion Static Methods
		#region Test Code
		/// <summary>
		/// This method is used to drive some simple tests for this class.
		/// </summary>
		internal static void			Test()
		{
			// First, retrieve the test list
			string[]				unnormalized = GetTestList();

			// Determine the length of the longest string in the list
			int						maxLength = 0;
			foreach ( string item in unnormalized )
			{
				// maxLength is used below to pad each quoted name, so all the arrows start in the
				// same column.
				maxLength = item.Length > maxLength ? item.Length : maxLength;
			} // end foreach ( string item in unnormalized )

			// For each item in the list, create a normalized string and
			// display it in the list.
			foreach ( string item in unnormalized )
			{
				string				normalized = IdentifierNameNormalizer.Normalize(item);

				// Display the result in a manner that lines things up.
				// The intended format is something like the following:
				//		"item" {{location abberant}}==> "normalized"
				Console.WriteLine("\"{0}\"{1} ==> \"{2}\"",
					item,
					string.Empty.PadLeft(maxLength - item.Length),
					normalized);
			} // end item in unnormalized
		} // end internal static void		Test()

		/// <summary>
		/// This test retrieves a list of example report names that will
		/// potentially be used to generate runtime types.
		/// </summary>
		/// <returns>A list of sample names.</returns>
		public static string[] 		GetTestList()
		{
			string[]				testList = new string[]
				{
					"100 ms Report",
					"Alarm and Event History Report",
					"DataWarningReport",
					"EN50160 Summary Report",
					"EN50160DetailPLReport",
					"EN50160DetailReport",
					"EN50160MainsSignalingDetail",
					"EN50160MainsSignalingSummary",
					"EN50160ParameterReport",
					"Energy Cost Report Single Meter",
					"Energy Cost Report",
					"Energy Period Over Period Report",
					"Energy Usage by Shift Report",
					"IEC6100 4-30 Report",
					"Load Profile Report",
					"PQ Incident Report",
					"PQ Summary Report",
					"PQ Waveform Report",
					"PQWorstDisturbanceTable",
					"RawDataReport",
					"System Configuration Report",
					"Tabular Report",
					"Trending Report Charts",
					"Trending Report"
				}; // end testList

			return testList;
		} // end public static string[] 		GetTestList()
		#endregion Test Code
	} // end public static class IdentifierNameNormalizer
} // end namespace ValreNex.Utilities
