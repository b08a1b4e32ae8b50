using System;
using System.Collections;
using System.Globalization;

namespace ValreNex.Utilities
{
	/// <summary>
	/// This is a holder class for the Alphanumeric String comparator used
	/// to search sorted lists of names with numbers.
	/// </summary>
	public class NumericComparer : IComparer
	{
		#region Implementation of IComparer
		public int Compare( Object x, Object y )
		{
			// A non-null argument that is not a string becomes null here, and the string
			// comparison then sorts it before any string.
			string s1 = x as string;
			string s2 = y as string;

			// 'Empty' IComparer to use if strings are null, so that they sort
			// to the top.

			if ( ( null == x ) || ( null == y ) )
			{
				// The null rule of CaseInsensitiveComparer is used: two nulls are equal and a null
				// sorts before any value.
				IComparer	defaultComparer = CaseInsensitiveComparer.DefaultInvariant;
				return defaultComparer.Compare(x, y);
			}
		
			return NumericComparer.Compare(s1, s2);
		} // end public int Compare( Object x, Object y )
		#endregion Implementation of IComparer

		/// <summary>
		/// This is an alphanumeric string comparer.  It sorts (relatively) appropriately
		/// when there are string names that contain integers (alpha portion normal
		/// string sorting and then numeric portion sorted by numeric value).  
		/// Arguments are the two strings to compare, in the "standard" order; the return
		/// is 0 (if the strings are equal), 1 (s1 is "greater than"; that is, in the 
		/// sort order, s1 appears after s2), and -1 (s1 is "less than"; in the sort order
		/// s1 appears before s2).
		/// 
		/// Results are as follows:
		/// 
		///  s1: abc		s2: abc			result: strings are equal
		///  s1: abc		s2: Abc			result: strings are equal
		///  s1: ABC		s2: Abc			result: strings are equal
		///  s1: abc		s2: abd			result: s1 "less than" s2
		///  s1: abc1		s2: abd			result: s1 "less than" s2
		///  s1: abd		s2: abc1		result: s1 "greater than" s2
		///  s1: abc1		s2: abc2		result: s1 "less than" s2
		///  s1: abc1		s2: abc10		result: s1 "less than" s2
		///  s1: abc1		s2: abc02		result: s1 "less than" s2
		/// </summary>
		/// <param name="s1">The first string to compare</param>
		/// <param name="s2">The second string to compare</param>
		/// <returns>1 if s1 is "greater than"; 0 if the strings are equal,
		/// and -1 if s1 is "less than" s2.</returns>
		protected static int Compare( string s1, string s2 )
		{
			// Handle boundary conditions
			if( s1 == null && s2 == null )
			{
				return 0;
			}
			else if( s1 == null )
			{
				return -1;
			}
			else if ( s2 == null )
			{
				return 1;
			}
			else if ( s1.Length == 0 && s2.Length == 0 )
			{
				return 0;
			}
			else if ( s1.Length == 0 )
			{
				return -1;
			}
			else if ( s2.Length == 0 )
			{
				return 1;
			}

			// A string that starts with a symbol sorts before one that starts with a letter or
			// digit, so "_a" comes before "a".
			bool fS1Leads = Char.IsLetterOrDigit(s1, 0);
			bool fS2Leads = Char.IsLetterOrDigit(s2, 0);

			// If s1 doesn't lead with a letter or a digit (e.g.,
			// it leads with a special character), and s2 is a letter 
			// or digit, put s1 first.  assuming that s2 has stuff.
			if ( fS1Leads && !fS2Leads )
			{
				return 1;
			}
			
			if ( !fS1Leads && fS2Leads )
			{
				return -1;
			}

			// Scan the strings, trying to compare them.
			int			thisMarker		= 0;
			int			thatMarker		= 0;
			int			result			= 0;

			// NOTE: This is where the loop starts
			do
			{

				//	By this point:
				//		1) There are actual items remaining in the lists
				//		2) The first item in each list is either a letter or a number
				//		3) If the item being compared starts with a letter, that letter
				//			is the first letter in that string name.

				// Retrieve numeric flags for the letter being inspected in each string
				bool		s1_digit = Char.IsDigit(s1, thisMarker);
				// The two markers move together except through numbers, where CompareNum can leave
				// them at different positions.
				bool		s2_digit = Char.IsDigit(s2, thatMarker);
				
				// If the current letter in BOTH strings is not a digit
				if ( !s1_digit && !s2_digit )
				{
					bool		s1Char = Char.IsLetter(s1, thisMarker);
					bool		s2Char = Char.IsLetter(s2, thatMarker);
					
					// If letter both (regardless whether or not they're the same letter)
					// or neither
					if ( (s1Char && s2Char) || (!s1Char && !s2Char) )
					{
						// Compare: we don't want to compare digits (they might not be the
						// kind we want)
						if ( s1Char && s2Char )
						{
							// NOTE: We want ToLower so that lines such as "Abc" and
							// "abc" are equal.
							result = Char.ToLower(s1[thisMarker], CultureInfo.CurrentCulture).CompareTo(Char.ToLower(s2[thatMarker], CultureInfo.CurrentCulture));
						} // end if ( s1Char && s2Char )
						else
						{
							// Two non-letter, non-digit characters, such as symbols or spaces, are
							// compared by character code.
							result = s1[thisMarker].CompareTo(s2[thatMarker]);
						} // end else in if ( s1Char && s2Char )

						// If they're not equal, i.e., also if they're not both letters,
						// return
						if ( result != 0 )
						{
							return result;
						} // end if ( result != 0 )
					} // end if ( s1Char && s2Char )
					else
					{
						// However, if the letter in one is a letter and the other letter
						// is not then sort them.
						if ( !s1Char && s2Char )
						{
							// A symbol sorts before a letter at the same position.
							return -1;
						}
						else if ( s1Char && !s2Char )
						{
							return 1;
						}
					}
				} //if ( !s1_digit && !s2_digit )
				// Else, if letter in both is a digit
				else if ( s1_digit && s2_digit )
				{
					// Use given function to determine which number is first
					result = NumericComparer.CompareNum(s1, ref thisMarker, s2, ref thatMarker);
					// CompareNum has left both markers on the last digit of their numbers, so the
					// increment below steps past the whole number.
					if ( result != 0 )
					{
						return result;
					} // end if ( result != 0 )
					
					// Any "remaining" characters are not digits - they are letters,
					// therefore, do nothing.
				} // end else if ( s1_digit && s2_digit )
				else
				{
					// Else the last character of the longer string will be tested by the
					// outer if and return the appropriate value.
					if ( s1_digit )
					{
						// A digit sorts before a non-digit at the same position, so "abc1" comes
						// before "abcd".
						return -1;
					}
					else if ( s2_digit )
					{
						return 1;
					}
				} // end else

				// If here, the characters were equal, so move up one character
				thisMarker++;
				thatMarker++;

				// If we are now at the end of both strings, then we determine equality
				if ( ( thisMarker >= s1.Length ) && ( thatMarker >= s2.Length ) )
				{
					// Reaching both ends together means equal, so "ABC" and "abc" compare as 0.
					return 0;
				} // end if ( ( thisMarker >= s1.Length ) && ( thatMarker >= s2.Length ) )

				// If we are at the end of the first (but not the second)
				// then the first is "less than" the second.
				if ( thisMarker >= s1.Length )
				{
					// A string that is a prefix of the other sorts first, so "abc" comes before
					// "abcd".
					return -1;
				} // end if ( thisMarker >= s1.Length )
				
				// If we are at the end of the second, then the first string is
				// "greater than" the second.
			} // end do
			while ( thatMarker < s2.Length );
		
			// We have come to the end of the second string while the first
			// still has characters, so the first is "greater than" the second.
			return 1;
		}

		/// <summary>
		/// This function is used to compare strings which have integers in
		/// different digit places (e.g., "abc1" and "abc2"  or "abc10" and "abc2").
		/// </summary>
		/// <param name="s1">The first string to compare.</param>
		/// <param name="i1">The starting location of the number in the first
		/// string.</param>
		/// <param name="s2">The second string to compare.</param>
		/// <param name="i2">The starting locaton of the number in the second
		/// string.</param>
		/// <returns>0 if the numbers are equal, 1 if s1 number is "greater than" s2 number,
		/// and -1 if s1 number is "less than" s2 number.</returns>
		private static int CompareNum(string s1, ref int i1, string s2, ref int i2)
		{
			int	thisLoc	=	0;
			int thatLoc =	0;

			int end1 = i1;
			int end2 = i2;

			// Retrieve the ending positions of the number in each 
			// string, and whether or not the number starts with a zero.
			ScanNumEnd(s1, i1, out end1, out thisLoc);
			ScanNumEnd(s2, i2, out end2, out thatLoc);

			// NOTE: The end markers are relative to the strings; therefore
			// we need to count the difference.
			int begin1 = i1;
			// Each marker is left on the last digit rather than one past it, because the caller's
			// loop increments it afterwards.
			i1 = end1 - 1;
			int begin2 = i2;
			i2 = end2 - 1;

			// Find the number of significant digits in each number
			int len1 = end1 - thisLoc;
			// Leading zeros are ignored here, so the number with more significant digits is
			// larger: "abc10" sorts after "abc2", and "abc007" ties with "abc7" at this step.
			int len2 = end2 - thatLoc;

			// If the first number has fewer digits than the second
			if ( len1 < len2 )
			{
				return -1;
			}

			// If the first number has more digits than the second
			//	NOTE:	We can ignore the case where the strings are the
			//			same length because then we simply check the values
			if ( len1 > len2 )
			{
				return 1;
			}

			// Else compare the actual values
			int		actualValue;
			int		thisIndex = thisLoc;
			int		thatIndex = thatLoc;
			// Both numbers have the same count of significant digits here, so comparing digit
			// characters left to right orders them by value.
			while ( thisIndex <= i1 )
			{
				actualValue = s1[thisIndex].CompareTo(s2[thatIndex]);

				if ( 0 != actualValue )
				{
					return actualValue;
				} // end if ( 0 != actualValue )

				// Update loop controls
				thisIndex++;
				thatIndex++;
			} // end while (thisIndex <= i1)

			// If here, then the numeric values were identical (e.g., 01 and 1);
			// the number written with more digits (leading zeroes) sorts first.
			int		totalDigits1 = end1 - begin1;
			int		totalDigits2 = end2 - begin2;
			if ( totalDigits1 == totalDigits2 )
			{
				return 0;
			}
			// If first has more zeroes
			else if ( totalDigits1 > totalDigits2 )
			{
				// For equal values, the longer form with leading zeros sorts first: "abc007" comes
				// before "abc7", and "00" comes before "0".
				return -1;
			}
			else
			{
				return 1;
			}
		} // end private static int CompareNum(string s1, ref int i1, string s2, ref int i2)

		/// <summary>
		/// This function determines the last character number in a number at the
		/// given starting position.  E.g., given '1' and the position of the '1'
		/// it determines the final character.  It also determines the location of the
		/// first non zero position, so that leading zeroes can be compared.
		/// </summary>
		private static void		ScanNumEnd(string s, int start, out int end,
			out int nzStart)
		{
			// end ends one past the last digit. nzStart is the index of the first non-zero digit,
			// or end when every digit is zero. For "ab0120x" from index 2, nzStart is 3 and end is
			// 6.
			nzStart = start;
			end = start;
			bool	fNoNZ = true;
			while (	Char.IsDigit(s, end) )
			{
				if ( fNoNZ )
				{
					if ( s[end].Equals('0') )
					{
						nzStart++;
					} // end if ( s[end].Equals('0')
					else
					{
						fNoNZ = false;
					} // end else if ( s[end].Equals('0')
				} // end fNoNZ

				end++;
				if ( end >= s.Length )
				{
					// We've reached the end of the string and are still
					// in an integer.
					break;
				} // if ( end >= s.Length )
			} // end while ( Char.IsDigit(s, end) )
		} // end private static void		ScanNumEnd(string s, int start, out int end, out int nzStart)
	} // end public class NumericComparer : IComparer

} // end namespace ValreNex.Utilities
