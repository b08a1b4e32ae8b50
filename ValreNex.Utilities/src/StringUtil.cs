using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;

namespace ValreNex.Utilities
{
	/// <summary>
	/// This class provides a number of generaingly useful functions that allow
	/// for the creation of columns of text.
	/// </summary>
	public class						StringUtil
	{
		/// <summary>
		/// Create a ReadOnlyCollection of breakspace characters.
		/// </summary>
		public static ReadOnlyCollection<char> DefaultBreakSpaceCharacters = new ReadOnlyCollection<char>(new char[]{ ' ', ',', '-', ';' });

		/// <summary>
		/// Determine the default indent width.
		/// </summary>
		public static readonly int		DefaultIndentWidth			=	4;

		/// <summary>
		/// Determine the default tab width.
		/// </summary>
		public static readonly int		DefaultTabWidth				=	4;

		/// <summary>
		/// Establish the default value for the width of a line, in characters.
		/// </summary>
		public static readonly int		DefaultLineWidth			= 75;

		/// <summary>
		/// This constant establishes the default value for a string builder, and
		/// is set to the arbitrary value of 2000 characters.
		/// </summary>
		private const int				DEFAULT_STRING_BUILDER_SIZE = 2000;

		// This class provides no construction and all public methods are
		// static.
		private StringUtil() { /* Empty */ }

		/// <summary>
		/// This function creates a formatted string from an array of names
		/// (strings) and corresponding values (strings).  Formatting is
		/// is accomplished by:
		/// 
		///		With each line, the list indents and begins with a tab
		///		Each line is completed with a newline (another may be supplied for formatting)
		///		Single spaces are allocated by default after each header and at the end of the names
		///		Values are aligned to the column defined by the longest name.
		///		
		/// <example>
		/// Given the following:
		/// 
		/// String[]		names		= NcsCore.GetCounterListing();
		/// String[]		values		= NcsCore.GetCounterStatistics();
		/// 
		///  // Display tabular set with default headers "Name" and "Value"
		///  System.Console.WriteLine(StringUtil.FormatNameValueList(null, null, names, values));
		/// results in:
		/// 
		///    Name                     Value
		///    TagParser                82
		///    DechannelizerSpike4p0Ktb 575
		///    Channelizer16            601
		///    Dechannelizer16          610
		///    DechannelizerKtbPower    605
		///    PTDisplay                0
		///    
		/// If the indent were zero, this would look like:
		/// 
		/// Name                     Value
		/// TagParser                82
		/// DechannelizerSpike4p0Ktb 575
		/// Channelizer16            601
		/// Dechannelizer16          610
		/// DechannelizerKtbPower    605
		/// PTDisplay                0
		/// 
		/// </example>
		/// </summary>
		/// <param name="nameHeader">Optional title for the column of names</param>
		/// <param name="valueHeader">Optional title for the column of values</param>
		/// <param name="names">The names (left hand column) to display</param>
		/// <param name="values">The values (right hand column) to display</param>
		/// <returns>a string formatted for column values</returns>
		public static string				FormatNameValueList(string nameHeader, string valueHeader,
														string[] names, string[] values)
		{
			// The default widths give a 4-space indent and 4 spaces between the longest name and
			// its value.
			return FormatNameValueList(nameHeader, valueHeader, DefaultIndentWidth, DefaultTabWidth,
									   DefaultLineWidth, names, values);
		} // end public static string	FormatNameValueList(string[] names, string[] values)

		/// <summary>
		/// This function creates a formatted string from an array of names
		/// (strings) and corresponding values (strings).  Formatting is
		/// is accomplished by:
		/// 
		///		With each line, the list indents and begins with a tab
		///		Each line is completed with a newline (another may be supplied for formatting)
		///		Single spaces are allocated by default after each header and at the end of the names
		///		Values are aligned to the column defined by the longest name.
		///		
		/// <example>
		/// Given the following:
		/// 
		/// String[]		names		= NcsCore.GetCounterListing();
		/// String[]		values		= NcsCore.GetCounterStatistics();
		/// 
		///  // Display tabular set with default headers "Alarm ID" and "Count", offest 4 spaces horizontal
		///  StringBuilder	result = new StringBuilder();
		///  result.AppendFormat("{0}\n", FormatNameValueList("Alarm ID", "Count", 4, 4, names, values));
		/// results in:
		/// 
		///    Alarm ID                 Count
		///        TagParser            82
		///        DechannelizerSpike4p0Ktb 575
		///        Channelizer16        601
		///        Dechannelizer16      610
		///        DechannelizerKtbPower 605
		///        PTDisplay            0
		///    
		/// </example>
		/// </summary>
		/// <param name="nameHeader">Optional title for the column of names</param>
		/// <param name="valueHeader">Optional title for the column of values</param>
		/// <param name="indentWidth">The number of spaces to indent items in list.</param>
		/// <param name="tabWidth">The number of spaces in between items in list</param>
		/// <param name="lineWidth">The length of a line, including the indent (NOTE: This
		///		method uses this to *suggest* breaks in a line (if there are spaces) but can't moderate the others)</param>
		/// <param name="names">The names (left hand column) to display</param>
		/// <param name="values">The values (right hand column) to display</param>
		/// <returns>a string formatted for column values</returns>
		public static string				FormatNameValueList(string nameHeader, string valueHeader,
																int indentWidth, int tabWidth, int lineWidth,
																string[] names, string[] values)
		{
			StringBuilder		result = new StringBuilder(DEFAULT_STRING_BUILDER_SIZE);

			// Determine the length of the longest string (or the header)
			int					longestName = nameHeader != null ? nameHeader.Length : 0;
			// Every name must be non-null, and values must have at least as many entries as names.
			foreach ( string name in names )
			{
				if ( name.Length > longestName )
				{
					// The header length counts toward the column width even when the header line
					// itself is not printed.
					longestName = name.Length;
				} // if ( name.Length > longestName )
			} // end foreach ( string name in names )

			// Set up formatting
			int					nameFieldWidth	= longestName + tabWidth;
			// Values start at column indentWidth + longest name + tabWidth. With longest name 24
			// and defaults of 4 and 4, that is column 32.
			string				indent			= string.Empty.PadLeft(indentWidth, ' ');

			// Put out the header line
			if ( nameHeader != null && nameHeader.Length > 0 )
			{
				// A null or empty nameHeader suppresses the header line; a null valueHeader prints
				// as nothing.
				result.AppendFormat("{0}\n", FormatNameValueItem(nameHeader, valueHeader, indent, nameFieldWidth));
			} // end if ( nameHeader != null )

			// Put out the names and its corresponding value
			for ( int namesIndex = 0; namesIndex < names.Length; namesIndex++ )
			{
				string			line = FormatNameValueItem(names[namesIndex], values[namesIndex], indent, nameFieldWidth);
				result.AppendFormat("{0}\n", line);
			} // end for ( int namesIndex = 0; namesIndex < names.Length; namesIndex++ )
			
			return result.ToString();
		} // end private static string	FormatNameValueList(string nameH

		/// <summary>
		/// This function formats a single name value pair per the other formatting
		/// functions.
		/// </summary>
		/// <param name="name">the name</param>
		/// <param name="val">the value</param>
		/// <param name="indentWidth">the number of spaces to indent the list</param>
		/// <param name="nameFieldWidth">the width of the name column (allows
		///		for consistency through a multiple line listing; also useful when there
		///		are multiple headers - could do double column easily)	</param>
		/// <returns>the name and value on a properly spaced line.</returns>
		public static string		FormatNameValueItem(string name, string val, int indentWidth, int nameFieldWidth)
		{
			string					result = FormatNameValueItem(name, val, string.Empty.PadRight(indentWidth, ' '), nameFieldWidth);
			return result;
		} // end public static string		FormatNameValueItem(string name, string val, int indentWidth, int nameFieldWidth)

		/// <summary>
		/// This function formats a single name value pair per the other
		/// formatting fuctions.
		/// </summary>
		/// <param name="name">the name</param>
		/// <param name="val">the value</param>
		/// <param name="indent">proposed indent string (leading spaces)</param>
		/// <param name="nameFieldWidth">the width of the name column (allows
		///		for consistency through a multi-line listing; also useful when
		///		there are multiple headers)</param>
		/// <returns>the name and value on a properly spaced line</returns>
		public static string		FormatNameValueItem(string name, string val, string indent, int nameFieldWidth)
		{
			if ( name == null )
			{
				throw new ArgumentNullException("name");
			} // end if ( name == null )

			// PadRight never truncates, so a name longer than nameFieldWidth pushes its value
			// further right.
			string					result = string.Format("{0}{1}{2}", indent, name.PadRight(nameFieldWidth, ' '), val);
			return result;
		} // end public static string		FormatNameValueItem(string name, string val, string indent, int nameFieldWidth)

		/// <summary>
		/// This function formats a given input with the given indent on all
		/// lines IN the line created (not on the line used to create the
		/// formatted string by C#, so this is one thing more than multiple
		/// WriteLines).
		/// </summary>
		/// <param name="input">the input string to format in an indented fashion</param>
		/// <param name="indentWidth">the number of spaces to indent each line of
		///		the input string with.</param>
		/// <param name="lineWidth">the maximum length of the complete line; will
		///		attempt to breakup lines using the characters in the breakCharacters
		///		paraemter.</param>
		/// <param name="breakCharacters">the break characters to use (spaces and/or commas work quite well, as well as
		///		dashes in most cases), though this is not guaranteed if breakCharacters is considered to be empty or null
		///		or lineWidth is set to something less than the indentWidth.</param>
		/// <returns>the formatted input string broken up per the other parameters
		///		provided with indents on all lines IN the block</returns>
		public static string		FormatIndentedBlock(string input, int indentWidth, int lineWidth, char[] breakCharacters)
		{
			if ( input == null )
			{
				throw new ArgumentNullException("input");
			} // end if ( input == null )

			string					indent = string.Empty.PadLeft(indentWidth, ' ');
			StringBuilder			result = new StringBuilder(DEFAULT_STRING_BUILDER_SIZE);

			// Determine the "real" line width
			int						realWidth = lineWidth - indentWidth;

			// Read the input, one "real line" at a time.
			int						remaining = 0;
			// Each pass consumes at least one character, because FindBreakSpace never returns less
			// than 1 for a non-empty remainder, so the loop always ends.
			while ( remaining < input.Length )
			{
				// Find the end of the line
				int					endOfLine = FindBreakSpace(input.Substring(remaining), breakCharacters, realWidth);

				// Append this piece to the result, indented and followed by 
				// a newline
				result.AppendFormat("{0}{1}\n", indent, input.Substring(remaining, endOfLine));

				// Move the marker past the piece just written
				remaining += endOfLine;
			} // end while ( remaining < input.Length )

			return result.ToString();
		} // end public static string		FormatIndentedBlock(string input, int indentWidth, int lineWidth)

		/// <summary>
		/// This function formats a given input with the given indent on all
		/// lines IN the line created (not on the line used to create the
		/// formatted string by C#, so this is one thing more than multiple
		/// WriteLines).
		/// </summary>
		/// <param name="input">the input string to format in an indented fashion</param>
		/// <param name="indentWidth">the number of spaces to indent each line of
		///		the input string with.</param>
		/// <param name="lineWidth">the maximum length of the complete line; will
		///		attempt to breakup lines using the default characters defined by
		///		DefaultBreakSpaceCharacters</param>
		/// <returns>the formatted input string broken up per the other parameters
		///		provided with indents on all lines IN the block</returns>
		/// <see cref="DefaultBreakSpaceCharacters"/>
		public static string		FormatIndentedBlock(string input, int indentWidth, int lineWidth)
		{
			// The default break characters are space, comma, hyphen and semicolon.
			string					result = FormatIndentedBlock(input, indentWidth, lineWidth, DefaultBreakSpaceCharacters.ToArray());
			
			return result;
		} // end public static string		FormatIndentedBlock(string input, int indentWidth, int lineWidth)

		/// <summary>
		/// This function locates the last location of a space before lineWidth
		/// </summary>
		/// <param name="line">the line to search</param>
		/// <param name="breakCharacters">the characters on which to break.</param>
		/// <param name="lineWidth">the space length of a 'normal' line</param>
		/// <returns>the length of the line if it fits within lineWidth; otherwise
		///		the position of the last break character at or before lineWidth plus
		///		one (to include the break character), or lineWidth plus one if there
		///		is no break character.</returns>
		public static int			FindBreakSpace(string line, char[] breakCharacters, int lineWidth)
		{
			int						where = line.Length;

			// lineWidth must not be negative when the line is longer than it, because
			// LastIndexOfAny rejects a negative start index. In FormatIndentedBlock this means
			// lineWidth must be at least indentWidth.
			if ( line.Length > lineWidth )
			{
				// Find the last space after line length
				where = line.LastIndexOfAny(breakCharacters, lineWidth);
				if ( where < 0 )
				{
					where = lineWidth;
				}
				where += 1; // To get the space
			} // end if ( line.Length > lineWidth )

			// OK, we have found it
			return where;
		} // end public static int		FindBreakSpace(string line, out int spaceWidth, int lineWidth)

		/// <summary>
		/// This function locates the last location of a space before lineWidth
		/// </summary>
		/// <param name="line">the line to search</param>
		/// <param name="lineWidth">the space length of a 'normal' line</param>
		/// <returns>the length of the line if it fits within lineWidth; otherwise
		///		the position of the last break character at or before lineWidth plus
		///		one (to include the break character), or lineWidth plus one if there
		///		is no break character.</returns>
		public static int			FindBreakSpace(string line, int lineWidth)
		{
			int						where = FindBreakSpace(line, DefaultBreakSpaceCharacters.ToArray(), lineWidth);

			// OK, we have found it
			return where;
		} // end public static int		FindBreakSpace(string line, out int spaceWidth, int lineWidth)

		/// <summary>
		/// This function locates the last location of a space on line.  It
		/// uses the default line width when checking to see if the line can
		/// support a space at the end.
		/// </summary>
		/// <param name="line">the line to search</param>
		/// <returns>
		///		the number of characters to take in the next line, based on
		///		DefaultLineWidth.
		///		</returns>
		public static int			FindBreakSpace(string line)
		{
			// DefaultLineWidth is 75 characters.
			return FindBreakSpace(line, DefaultLineWidth);
		} // end public static int	FindBreakSpace(string line)

		/// <summary>
		/// This function formats an array into a CSV string
		/// </summary>
		/// <param name="array">the array to format</param>
		/// <returns>the string for the given array.</returns>
		public static string		CSV(int[] array)
		{
			// An empty array gives an empty string; values are joined with "," and no spaces, so
			// {1, 2, 3} gives "1,2,3".
			if ( array.Length == 0 )
			{
				return string.Empty;
			} // end if ( array.Length == 0 )

			StringBuilder			result = new StringBuilder(array[0].ToString(), DEFAULT_STRING_BUILDER_SIZE);
			for ( int index = 1; index < array.Length; index++ )
			{
				result.Append(",");
				result.Append(array[index].ToString());
			} // end for ( int index = 1; index < array.Length; index++ )

			return result.ToString();
		} // end public static string		CSV(int[] array)

		/// <summary>
		/// This function formats an array into a CSV string
		/// </summary>
		/// <param name="array">the array to format</param>
		/// <returns>the string for the given array.</returns>
		public static string		CSV(object[] array)
		{
			if ( array.Length == 0 )
			{
				return string.Empty;
			} // end if ( array.Length == 0 )

			// Each element's ToString is used as it is, with no quoting or escaping of commas.
			StringBuilder			result = new StringBuilder(array[0].ToString(), DEFAULT_STRING_BUILDER_SIZE);
			for ( int index = 1; index < array.Length; index++ )
			{
				result.Append(",");
				result.Append(array[index].ToString());
			} // end for ( int index = 1; index < array.Length; index++ )

			return result.ToString();
		} // end public static string		CSV(object[] array)

		/// <summary>
		/// This function formats an array-list into a CSV string
		/// </summary>
		/// <param name="array">the array-list to format</param>
		/// <returns>the string for the given array.</returns>
		public static string		CSV(ArrayList array)
		{
			// If there is no elements, give them an empty string back
			if ( array.Count == 0 )
			{
				return string.Empty;
			} // end if ( array.Length == 0 )

			// Elements are written in list order using their ToString.
			StringBuilder			result = new StringBuilder(array[0].ToString(), DEFAULT_STRING_BUILDER_SIZE);
			for ( int index = 1; index < array.Count; index++ )
			{
				result.Append(",");
				result.Append(array[index].ToString());
			} // end for ( int index = 1; index < array.Length; index++ )

			return result.ToString();
		} // end public static string		CSV(int[] array)

		/// <summary>
		/// This function formats an array into a CSV string
		/// </summary>
		/// <param name="array">the array to format</param>
		/// <returns>the string for the given array.</returns>
		public static string		CSV(long[] array)
		{
			if ( array.Length == 0 )
			{
				return string.Empty;
			} // end if ( array.Length == 0 )

			// This follows the same rule as the int overload: no spaces and no trailing comma.
			StringBuilder			result = new StringBuilder(array[0].ToString(), DEFAULT_STRING_BUILDER_SIZE);
			for ( int index = 1; index < array.Length; index++ )
			{
				result.Append(",");
				result.Append(array[index].ToString());
			} // end for ( int index = 1; index < array.Length; index++ )

			return result.ToString();
		} // end public static string		CSV(int[] array)

		/// <summary>
		/// This function formats an array into a CSV string
		/// </summary>
		/// <param name="array">the array to format</param>
		/// <returns>the string for the given array.</returns>
		public static string		CSV(short[] array)
		{
			if ( array.Length == 0 )
			{
				return string.Empty;
			} // end if ( array.Length == 0 )

			// This follows the same rule as the int overload: no spaces and no trailing comma.
			StringBuilder			result = new StringBuilder(array[0].ToString(), DEFAULT_STRING_BUILDER_SIZE);
			for ( int index = 1; index < array.Length; index++ )
			{
				result.Append(",");
				result.Append(array[index].ToString());
			} // end for ( int index = 1; index < array.Length; index++ )

			return result.ToString();
		} // end public static string		CSV(int[] array)

		/// <summary>
		/// This function creates a CSV list from the specified column of
		/// the data table.  Note that nulls are skipped rather than supplied
		/// in the list as "".
		/// </summary>
		/// <param name="table">
		/// The table to extract data from.
		/// </param>
		/// <param name="columnName">
		/// The specific column of data within the table to extract data from.
		/// </param>
		/// <returns>
		/// A CSV string of all non-null values in that column.
		/// </returns>
		public static string		CSV(DataTable table, string columnName)
		{
			// Null cells are skipped by default rather than written as empty entries.
			return CSV(table, columnName, false);
		} // end public static string CSV(DataTable table, string columnName)

		/// <summary>
		/// This functions creates a CSV list from the specified column of
		/// the data table.  It can ignore nulls or treat them as "" (empty strings).
		/// </summary>
		/// <param name="table">The table to extract data from.</param>
		/// <param name="columnName">The column of data within the table to extract data from.</param>
		/// <param name="treatNullsAsEmptyString">True to include nulls as empty strings, false to skip them.</param>
		/// <returns>A CSV string of the values in that column.</returns>
		public static string		CSV(DataTable table, string columnName, bool treatNullsAsEmptyString)
		{
			if ( table == null )
			{
				throw new ArgumentNullException("table");
			} // end if ( table == null )

			// Ensure valid column name
			if ( ! table.Columns.Contains(columnName))
			{
				string				message = string.Format("The column name \"{0}\" does not exist in the given table.", columnName);
				// Column names are matched by DataColumnCollection, which falls back to a
				// case-insensitive match.
				throw new ArgumentException(message, "columnName");
			} // end if ( ! table.Columns.Contains(columnName))

			// Check for empty list
			if ( table.Rows.Count == 0 )
			{
				return string.Empty;
			} // end if ( table.Rows.Count == 0 )

			// OK, now find the index of the desired column
			int					columnIndex = table.Columns.IndexOf(columnName);

			StringBuilder		result = new StringBuilder(string.Empty, DEFAULT_STRING_BUILDER_SIZE);
			bool				isFirstEntry = true;
			foreach ( DataRow row in table.Rows )
			{
				// Filter nulls accoring to arguments
				if ( ( ! row.IsNull(columnIndex) ) || ( treatNullsAsEmptyString ) )
				{
					// Add comma BEFORE each data item except the first
					if ( ! isFirstEntry )
					{
						// The comma is decided by whether an entry has been written so far, not by
						// row position.
						result.Append(",");
					} // if ( result.Length > 0 )
					isFirstEntry = false;
					result.Append(row[columnIndex].ToString());
				} // end if ( ( ! row[columnIndex].IsNull() ) || ( treatNullsAsEmptyString ) )
			} // end foreach ( DataRow row in table.Rows )

			return result.ToString();
		} // end public static string	CSV(DataTable table, string columnName, bool treatNullsAsEmptyString)

		#region Static utility methods
		/// <summary>
		/// This checks the given input for null and then checks the
		/// IsEmptyStringValid flag to determine whether the string is
		/// valid for use or not.
		/// </summary>
		/// <param name="input">the input string</param>
		/// <param name="isEmptyStringValid">True if an empty string is
		/// a valid string, otherwise false</param>
		/// <returns>True if the given string is not null and if it is not
		/// empty, False, if the given string is null or it's empty and
		/// isEmptyStringValid is false</returns>
		public static bool			IsStringValid (string input, bool isEmptyStringValid)
		{
			// A null input is always invalid; an empty string is valid only when
			// isEmptyStringValid is true.
			bool					valid = input != null;
			// If the string is valid determine whether or not it is empty
			if ( valid && ! isEmptyStringValid )
			{
				valid = input.Length > 0;
			}

			return valid;
		} // end public static bool		IsStringValid (string input, bool isEmptyStringValid)

		/// <summary>
		/// This function returns a bool whether the two items are equal,
		/// ignoring case and using the invariant culture.
		/// </summary>
		/// <param name="firstString">the first input</param>
		/// <param name="secondString">the item that we are comparing to</param>
		/// <returns>True if they are equal, and false if they are not.</returns>
		public static bool			AreCaseAndCultureInsensitiveStringsEqual(string firstString, string secondString)
		{
			// String.Compare treats two nulls as equal and a null as less than any string, so two
			// null arguments return true.
			return (String.Compare(firstString, secondString, true,
				System.Globalization.CultureInfo.InvariantCulture) == 0);
		} // end public static bool AreCaseAndCultureInsensitiveStringsEqual(string firstString, string secondString)

		#endregion Static utility methods

	} // end public class StringUtil
} // end namespace ValreNex.Utilities
