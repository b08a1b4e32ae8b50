namespace ValreNex.Utilities
{
	using System;
	using System.IO;

	/// <summary>
	/// Collection of directory size-related utility methods.
	/// </summary>
	public class DirectorySize
	{
		/// <summary>
		/// Disallow instantiation of the class outside of itself.
		/// </summary>
		private DirectorySize()
		{
		}

		/// <summary>
		/// Calculates the size of the specified directory.
		/// </summary>
		/// <param name="path">The path to the directory.</param>
		/// <returns>The size of all files within the directory (bytes).</returns>
		public static long Calculate(string path)
		{
			long totalSize = 0;

			try
			{
				// Rejected here, but like every other error this is rewrapped by the catch below.
				if (path == null || path.Length <= 0)
				{
					throw new ArgumentException("The path must be specified.", "path");
				}

				DirectoryInfo di = new DirectoryInfo(path);
				if (di == null)
				{
					throw new ApplicationException("Failed to retrieve information about the directory.");
				}

				// Recurses into every subdirectory and sums only file lengths, so an empty tree
				// gives 0.
				foreach (FileSystemInfo fsi in di.GetFileSystemInfos())
				{
					if (fsi is FileInfo)
					{
						FileInfo fi = (FileInfo)fsi;
						totalSize += fi.Length;
					}
					else if (fsi is DirectoryInfo)
					{
						DirectoryInfo subDi = (DirectoryInfo)fsi;
						totalSize += Calculate(subDi.FullName);
					}
				}
			}
			catch (Exception ex)
			{
				totalSize = -1;	// Signal that something is wrong, particularly outside the exception handling block.

				string message = string.Format("Error occurred while attempting to calculate size of directory with path '{0}':  {1}.",
											   path, ex.Message);
				// Each recursion level wraps the inner exception again. A failure two levels down
				// arrives nested three ApplicationExceptions deep, each naming its own path.
				throw new ApplicationException(message, ex);
			}


			return totalSize;
		}
	}
}
