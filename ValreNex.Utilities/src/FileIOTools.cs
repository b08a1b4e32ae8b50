namespace ValreNex.Utilities
{
	using System;
	using System.IO;

	/// <summary>
	/// Summary description for FileTools.
	/// </summary>
	public class FileIOTools
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		public FileIOTools()
		{
		}

		/// <summary>
		/// Sanitize a filename with a given replacement character.
		/// </summary>
		/// <param name="fileName">The filename to be washed.</param>
		/// <param name="replacementCharacter">The character to be used as the substitute for invalid characters.</param>
		/// <remarks>
		/// The filename passed as a parameter is checked against the list of invalid filename characters retrieved from a call to
		/// System.IO.Path.GetInvalidFileNameChars(), and all invalid characters encountered are replaced with the user-specified
		/// character, until there are no more invalid characters.
		/// </remarks>
		/// <returns>The sanitized filename.</returns>
		public static string SanitizeFileName(string fileName, char replacementCharacter)
		{
			char[] charArray = Path.GetInvalidFileNameChars();
			foreach (char c in charArray)
			{
				// Each invalid character is replaced in place: "a:b?c" with '_' gives "a_b_c". A
				// null fileName throws NullReferenceException.
				fileName = fileName.Replace(c, replacementCharacter);
			}

			return fileName;
		}

		/// <summary>
		/// Checks for and deletes old temporary files.
		/// </summary>
		/// <param name="tempFileRootDirectory">The directory path where the temp files are present.</param>
		/// <param name="fileSearchPattern">The naming pattern to use when searching.</param>
		/// <param name="additionalFileSearchPattern">A second possible naming pattern to use when searching, if it has a corresponding value.  This is an optional param that can be null or empty.</param>
		/// <param name="tempFileLifespanMinutes">The allotted temporary file alive time limit in minutes.</param>
		public static void CleanUpTemporaryFiles(string tempFileRootDirectory,
												 string fileSearchPattern,
												 string additionalFileSearchPattern,
												 int tempFileLifespanMinutes)
		{
			try
			{
				// Without a primary pattern nothing is deleted, even if the additional pattern is
				// set.
				if (fileSearchPattern != null && fileSearchPattern.Length > 0)
				{
					DeleteTemporaryFiles(tempFileRootDirectory, fileSearchPattern, tempFileLifespanMinutes);
					DeleteTemporaryFiles(tempFileRootDirectory, additionalFileSearchPattern, tempFileLifespanMinutes);
				}
			}
			catch (Exception e)
			{
				// Every exception is traced and swallowed. One failure ends the rest of this run
				// without reaching the caller.
				System.Diagnostics.Trace.WriteLine("Exception caught while attempting to delete temporary file. Not rethrowing exception. Additional details: " + e.ToString());
			}
		}

		private static void DeleteTemporaryFiles(string tempFileRootDirectory, string fileSearchPattern, int tempFileLifespanMinutes)
		{
			// Use full (non-shortened) file names.
			string[] fileNames = System.IO.Directory.GetFiles(tempFileRootDirectory, fileSearchPattern);

			// GetFiles searches only the top directory, not subfolders.
			foreach (string fileName in fileNames)
			{
				TimeSpan fileAge = DateTime.Now.Subtract(System.IO.File.GetCreationTime(fileName));
				// Age uses local creation time and must strictly exceed the limit. With a
				// 60-minute limit, a file 61 minutes old is deleted and one exactly 60 minutes old
				// is kept.
				if (fileAge.TotalMinutes > tempFileLifespanMinutes)
				{
					System.IO.File.Delete(fileName);
				}
			}
		}
	}
}
