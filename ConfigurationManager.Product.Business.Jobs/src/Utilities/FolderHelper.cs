/*
 * Selects files from a directory tree through a chain of filters, then copies or deletes the
 * selected files in parallel. GetFiles is the shared entry point for CopyDirectories and
 * CleanDirectories: it lists files by subdirectory, drops files by extension and by relative name,
 * and then drops files judged unchanged, either against an MD5 manifest or by timestamps in chosen
 * folders. Manifests are loaded on demand by LoadMasterFile into the MasterFileLists cache, which
 * lives as long as the FolderHelper instance and is read by the change filter and by
 * IsFilePresentInMD5List. The parallel loops collect per-file exceptions and rethrow them together
 * as one AggregateException once every file has been tried.
 */
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Product.Business.Jobs.Localization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    /// <summary>
    /// Holds the manifest cache as instance state, so manifests loaded by one call are reused by
    /// later calls on the same instance.
    /// </summary>
    public class FolderHelper
    {
        /// <summary>
        /// The four placeholders are product name, version, language and manifest name. For example
        /// "MyProduct", "1.0", "en", "files" gives MasterFileLists\MyProduct\1.0\en\files.csv,
        /// which is resolved against the folder of the executing assembly.
        /// </summary>
        private const string MasterFilePathFormat = @"MasterFileLists\{0}\{1}\{2}\{3}.csv";

        /// <summary>
        /// Keyed by manifest file name. Each value maps a lowercased relative file path to its
        /// lowercased MD5 hex string, as parsed from the CSV. The dictionary is created on the
        /// first LoadMasterFile call and stays null until then.
        /// </summary>
        public ConcurrentDictionary<string, Dictionary<string, string>> MasterFileLists { get; private set; }

        /// <summary>
        /// Returns the selected source files, not the destination files. If the source directory
        /// does not exist, no copying happens and an empty list is returned.
        /// </summary>
        public List<STFileInfo> CopyDirectories(string jobName, FolderCopyArguments input, CancellationTokenSource cts)
        {
            ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();
            List<STFileInfo> fileList = new List<STFileInfo>();
            object synchObj = new object();
            STDirectoryInfo sourceDir = new STDirectoryInfo(input.SourceDirectory);
            STDirectoryInfo targetDir = new STDirectoryInfo(input.DestinationDirectory);

            if (sourceDir.Exists)
            {
                fileList = GetFiles(jobName, input.SourceDirectory, input.FilterArguments, cts);
                int fileCount = fileList.Count();
                int count = 0;

                ParallelOptions popts = new ParallelOptions();
                popts.CancellationToken = cts.Token;

                Parallel.ForEach(fileList, popts,
                    fi =>
                    {
                        string sourceFile = fi.FullName;
                        // Maps a source path onto the target tree by swapping the root prefix. For
                        // example, with source C:\A and target D:\B, C:\A\x\y.txt becomes
                        // D:\B\x\y.txt.
                        string destinationFile = fi.FullName.Replace(sourceDir.FullName.TrimEndDirectoryChar(), targetDir.FullName.TrimEndDirectoryChar());

                        try
                        {
                            //Rename Server names to new name.
                            if (input.UpdateFilename)
                            {
                                string path = Path.GetDirectoryName(sourceFile);
                                string filename = Path.GetFileName(sourceFile);
                                if (filename != null && path != null)
                                {
                                    // SourceServerName is used as a case-insensitive regex
                                    // pattern, so with SRV01 to SRV02 the name srv01.config
                                    // becomes SRV02.config.
                                    filename = Regex.Replace(filename, input.SourceServerName, input.DestinationServerName,
                                        RegexOptions.IgnoreCase);
                                    sourceFile = Path.Combine(path, filename);
                                }
                                destinationFile = Regex.Replace(destinationFile, input.SourceServerName,
                                    input.DestinationServerName,
                                    RegexOptions.IgnoreCase);
                                // Renames the real source file on disk to the new name, so the
                                // copy below reads from the renamed path while fi still describes
                                // the old one.
                                STIOHelper.MoveFile(fi.FullName, sourceFile);
                            }

                            string dirPath = STPathHelper.GetDirectoryPathNameFromFilePath(destinationFile);

                            if (!String.IsNullOrEmpty(dirPath))
                            {
                                // Directory creation for all workers is serialized through the
                                // shared lock.
                                lock (synchObj)
                                {
                                    STIOHelper.CreateDirectory(dirPath);
                                }

                                STIOHelper.CopyFile(sourceFile, destinationFile, true);

                                if (input.ReplaceContents)
                                {
                                    // An empty filter lets every file through. Otherwise the
                                    // extension must appear as a substring of the filter string,
                                    // so ".xml;.config" admits a file ending in ".config".
                                    if (String.IsNullOrEmpty(input.ReplaceFileFilter) ||
                                        !String.IsNullOrEmpty(input.ReplaceFileFilter) &&
                                        input.ReplaceFileFilter.Contains(Path.GetExtension(destinationFile)))
                                    {
                                        string toBeReplaced = File.ReadAllText(destinationFile);
                                        foreach (string s in input.ReplaceFileList)
                                        {
                                            // Each entry is a template: find and replace are built
                                            // from the same text, with [SERVERNAME] filled by the
                                            // old and the new server name respectively.
                                            string find = s.Replace("[SERVERNAME]", input.SourceServerName);
                                            string replace = s.Replace("[SERVERNAME]", input.DestinationServerName);
                                            toBeReplaced = toBeReplaced.Replace(find, replace);
                                        }
                                        STIOHelper.WriteAllText(destinationFile, toBeReplaced);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Per-file failures are queued so the other files still get copied.
                            // They are rethrown together after the loop finishes.
                            exceptions.Enqueue(ex);
                        }

                        lock (synchObj)
                        {
                            // Incremented under the lock so each reported progress number is
                            // unique and the count reaches fileCount.
                            NotificationHelper.NotifyStatus(jobName, "Copying", fi.Name, ++count, fileCount, popts.CancellationToken);
                        }
                    });
            }

            // A cancelled token makes Parallel.ForEach throw OperationCanceledException before
            // this point, so collected exceptions are only rethrown when the loop runs to
            // completion.
            if (exceptions.Any())
            {
                throw new AggregateException(exceptions);
            }

            return fileList;
        }

        /// <summary>
        /// Filters run from cheapest to most expensive: directory listing, then extension, then
        /// relative name, then the per-file change check, which may hash file contents. Files for
        /// which the change check returns true are removed.
        /// </summary>
        public List<STFileInfo> GetFiles(string jobName, string inputDirectory, FilterArguments filters, CancellationTokenSource cts)
        {
            ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();

            //MD5 file changed list.
            if (filters.FileChangedFilter.UseMD5Hash)
            {
                // The manifest must be in MasterFileLists before the parallel loop, because
                // ApplyFileChangedFiltering indexes it directly by the manifest file name.
                if (!LoadMasterFile(filters.FileChangedFilter.ProductName, filters.FileChangedFilter.ProductVersion,
                    filters.FileChangedFilter.ProductLanguage, filters.FileChangedFilter.ManifestFile))
                {
                    throw new InvalidOperationException($"Could not load manifest file: {filters.FileChangedFilter.ManifestFile}");
                }
            }

            List<STFileInfo> files = new List<STFileInfo>();

            if (new STDirectoryInfo(inputDirectory).Exists)
            {
                NotificationHelper.NotifyStatus(jobName, ResXLocalization.GetString("INITIALIZING"), "", 0, cts);

                // Filters are applied in order: subdirectory choice first, then the extension and
                // name filters narrow that list.
                files = GetFilteredFileList(inputDirectory, filters.SubDirectoriesToFilter);

                //Apply filters.
                files.RemoveAll(f => !ApplyExtensionFiltering(f.Extension, filters.FileExtensionsToFilter));
                files.RemoveAll(f => !ApplyFileFiltering(f.FullName, inputDirectory, filters.FilesToFilter));

                List<STFileInfo> filesToRemove = new List<STFileInfo>();

                object lockObj = new object();
                ParallelOptions popts = new ParallelOptions
                {
                    CancellationToken = cts.Token
                };

                int count = 0;

                // The parallel loop only collects matches. The actual removal from files happens
                // after the loop.
                Parallel.ForEach(files, popts, f =>
                {
                    try
                    {
                        //File changed filter.
                        if (ApplyFileChangedFiltering(f, filters.FileChangedFilter))
                        {
                            lock (lockObj)
                            {
                                filesToRemove.Add(f);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        exceptions.Enqueue(ex);
                    }

                    lock (lockObj)
                    {
                        // The "CHECKING" progress counter is shared by all workers and is
                        // incremented under the same lock that guards filesToRemove.
                        NotificationHelper.NotifyStatus(jobName, ResXLocalization.GetString("CHECKING"), f.Name, ++count, files.Count, cts);
                    }
                });

                if (exceptions.Any())
                {
                    throw new AggregateException(exceptions);
                }

                //Cannot remove items from list in parallel; prep by filtering list in a different loop.
                for (int i = filesToRemove.Count - 1; i >= 0; i--)
                {
                    // List<T> is not thread-safe and cannot be changed while Parallel.ForEach
                    // enumerates it, so removal happens here, one item at a time, after the loop.
                    files.Remove(filesToRemove[i]);
                }
            }

            return files;
        }

        /// <summary>
        /// Sums byte lengths of every file in the tree, recursively. An empty tree gives 0.
        /// </summary>
        public static long GetDirectorySize(string path)
        {
            string[] filearray = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);

            // Runs over every file in the array and adds up its length in bytes.
            long totalDirSize = 0;
            foreach (string file in filearray)
            {
                totalDirSize += (long)new STFileInfo(file).Length;
            }

            return totalDirSize;
        }

        /// <summary>
        /// Deletes exactly the files that GetFiles selects with the same filter arguments, and
        /// returns that list. A missing directory yields an empty list and deletes nothing.
        /// </summary>
        public List<STFileInfo> CleanDirectories(string jobName, FolderDeleteArguments input, CancellationTokenSource cts)
        {
            ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();
            List<STFileInfo> files = new List<STFileInfo>();
            object synchObj = new object();

            if (new STDirectoryInfo(input.DirectoryToClean).Exists)
            {
                files = GetFiles(jobName, input.DirectoryToClean, input.FilterArguments, cts);

                ParallelOptions popts = new ParallelOptions();
                popts.CancellationToken = cts.Token;

                int file_count = files.Count();
                int count = 0;

                Parallel.ForEach(files, popts, fi =>
                {
                    string fileName = fi.Name;

                    Interlocked.Increment(ref count);

                    // Progress is reported outside the lock, using the value read after the atomic
                    // increment.
                    NotificationHelper.NotifyStatus(jobName, "Deleting", fileName, count, file_count, popts.CancellationToken);

                    // Deletions run one at a time under the lock, even though the loop itself is
                    // parallel.
                    lock (synchObj)
                    {
                        try
                        {
                            // Resetting the attributes to Normal clears flags such as read-only,
                            // which would otherwise block Delete.
                            fi.Attributes = ConfigurationManager.Framework.SharedTypes.FileHandles.FileAttributes.Normal;
                            fi.Delete();
                        }
                        catch (Exception ex)
                        {
                            exceptions.Enqueue(ex);
                        }
                    }
                });
            }

            if (exceptions.Count() > 0)
            {
                throw new AggregateException(exceptions);
            }

            return files;
        }

        /// <summary>
        /// Lowercases the name to match the lowercased keys written by LoadMasterFile, then
        /// searches every loaded manifest. This requires at least one earlier LoadMasterFile call,
        /// so that MasterFileLists exists.
        /// </summary>
        public bool IsFilePresentInMD5List(string filename)
        {
            filename = filename.ToLowerInvariant();

            foreach (var dictionary in MasterFileLists.Values)
            {
                if (dictionary.ContainsKey(filename))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true to keep a file. The comparison is exact and case-sensitive. For example,
        /// with items [".log"] and FilterOut set, ".log" gives false (dropped) and ".txt" gives
        /// true (kept). An empty or null list keeps every file.
        /// </summary>
        private bool ApplyExtensionFiltering(string fileExtension, FilterDescription fileExtensionsToFilter)
        {
            //If there is a list of extensions to filter; use them.
            if (fileExtensionsToFilter.ItemsToFilter != null && fileExtensionsToFilter.ItemsToFilter.Count() > 0)
            {
                bool value = fileExtensionsToFilter.ItemsToFilter.Exists(p => p.Equals(fileExtension));
                return fileExtensionsToFilter.FilterOut ? !value : value;
            }

            return true;
        }

        /// <summary>
        /// Entries are paths relative to sourceDirectory. Each one is joined onto that directory
        /// and compared with the full file name, ignoring case. With FilterOut set, a match drops
        /// the file; without it, only matching files are kept.
        /// </summary>
        private bool ApplyFileFiltering(string file, string sourceDirectory, FilterDescription fileNamesToFilter)
        {
            //If there is a list of files to filter; use them.
            if (fileNamesToFilter.ItemsToFilter != null && fileNamesToFilter.ItemsToFilter.Count() > 0)
            {
                bool value = fileNamesToFilter.ItemsToFilter.Exists(p => Path.Combine(sourceDirectory, p).Equals(file, StringComparison.InvariantCultureIgnoreCase));
                return fileNamesToFilter.FilterOut ? !value : value;
            }

            return true;
        }

        /// <summary>
        /// True means the file counts as unchanged and GetFiles removes it, while false keeps it.
        /// In MD5 mode, a file absent from the manifest or with a different hash is kept.
        /// </summary>
        private bool ApplyFileChangedFiltering(STFileInfo fileInfo,
            FileChangedArguments fileChangedFilter)
        {
            if (fileChangedFilter.UseMD5Hash)
            {
                //Use the relative path of the files, lowercase them , and exclude the installation path
                //so that paths will work on servers that track old and new installations.
                string filePath =
                    PathHelper.GetRelativePath(
                        fileChangedFilter.InstallationPath,
                        fileInfo.FullName).ToLowerInvariant();

                //Check if the file exists in the master list.
                if (!MasterFileLists[fileChangedFilter.ManifestFile].ContainsKey(filePath))
                {
                    if (!fileChangedFilter.DisableMD5Logging)
                    {
                        Logger.Instance.Write($"{filePath} is considered a new file.", LogType.Verbose);
                    }
                    // A path missing from the manifest counts as new and is kept.
                    return false;
                }

                if (fileChangedFilter.IgnoreMD5HashValue)
                {
                    // With hash checking turned off, presence in the manifest alone is enough to
                    // treat the file as unchanged.
                    return true;
                }

                var masterMD5Hash = MasterFileLists[fileChangedFilter.ManifestFile][filePath];
                // The computed hash is lowercased to match the manifest values, which
                // LoadMasterFile lowercases on load.
                var remoteMD5Hash = GetFileMD5Hash(fileInfo).ToLowerInvariant();

                if (masterMD5Hash == remoteMD5Hash)
                {
                    return true;
                }

                if (!fileChangedFilter.DisableMD5Logging)
                {
                    Logger.Instance.Write($"{filePath} is considered a modified file.", LogType.Verbose);
                }
                return false;
            }

            if (fileChangedFilter.FoldersToCopyOnChange != null && fileChangedFilter.FoldersToCopyOnChange.Count() > 0)
            {
                // Select with FirstOrDefault(s => s) gives true when any listed folder appears as
                // a substring of the file's full path.
                if (fileChangedFilter.FoldersToCopyOnChange.Select(p => fileInfo.FullName.Contains(p)).
                    FirstOrDefault(s => s))
                {
                    // Inside such a folder, a file whose last write is not later than its creation
                    // counts as unchanged and is removed. A later write keeps it.
                    if ((fileInfo.LastWriteTime == fileInfo.CreationTime) || (fileInfo.LastWriteTime < fileInfo.CreationTime))
                        return true;
                }
            }

            // Without MD5 mode and without a folder match, every file is kept.
            return false;
        }

        private string GetFileMD5Hash(STFileInfo fileInfo)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(fileInfo.FullName))
                {
                    // BitConverter gives pairs such as "5E-0B-…" in uppercase. Dropping the dashes
                    // leaves a 32-character hex string.
                    return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
                }
            }
        }

        /// <summary>
        /// Returns true if the manifest is already cached or loads successfully. The cache key is
        /// masterFileName alone, so a second call with the same name reuses the first list whatever
        /// product, version or language is passed.
        /// </summary>
        public bool LoadMasterFile(string productName, string productVersion, string productLanguage, string masterFileName)
        {
            try
            {
                if (MasterFileLists == null)
                {
                    MasterFileLists = new ConcurrentDictionary<string, Dictionary<string, string>>();
                }

                if (MasterFileLists.ContainsKey(masterFileName))
                {
                    return true;
                }

                if (String.IsNullOrEmpty(productLanguage))
                {
                    productLanguage = "en";
                    NotificationHelper.WriteToLog("Could not find a product language string, defaulting to English (en).", LogType.Warning);
                }

                // Spaces are stripped from the product name before it becomes a folder name, so
                // "My Product" maps to MyProduct.
                productName = productName.Replace(" ", "");
                string masterFileLocation = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), String.Format(MasterFilePathFormat, productName, productVersion, productLanguage, masterFileName));
                FileInfo masterFile = new FileInfo(masterFileLocation);

                if (!masterFile.Exists)
                {
                    NotificationHelper.WriteToLog($"Could not find manifest file: {masterFile.FullName}", LogType.Warning);
                    return false;
                }

                using (StreamReader sr = new StreamReader(masterFile.OpenRead()))
                {
                    //Sample format:
                    //"Path","MD5Hash"
                    //"Assemblies\en\ac_r.dll","5E0B3D7E273D9F68BB75B07669BC57BE"

                    Dictionary<string, string> masterFileList = new Dictionary<string, string>();

                    while (!sr.EndOfStream)
                    {
                        // Splits on commas and drops empty fields, then strips quotes and
                        // lowercases both fields. The header row is stored as well, as a "path"
                        // entry. A line with fewer than two fields, or a path that repeats,
                        // throws; the catch block then makes the method return false.
                        string[] info = sr.ReadLine().Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        masterFileList.Add(info[0].Replace("\"", "").ToLowerInvariant(), info[1].Replace("\"", "").ToLowerInvariant());
                    }

                    // The list is only cached after the whole file has been parsed, so a failed
                    // parse leaves no partial entry behind.
                    MasterFileLists.TryAdd(masterFileName, masterFileList);
                }

                return true;
            }
            catch (Exception ex)
            {
                NotificationHelper.NotifyError("Error while loading the master file lists.", "Master File Lists", "Load Master File Lists", String.Empty, ex.Source);
                NotificationHelper.WriteToLog(ex.Message, LogType.Exception);
                return false;
            }
        }

        /// <summary>
        /// With no subdirectory list, FilterOut selects only top-level files, and otherwise the
        /// whole tree. With a list and FilterOut set, files under the listed directories are
        /// excluded.
        /// </summary>
        private List<STFileInfo> GetFilteredFileList(string sourceDirectory, FilterDescription subDirectoryFilter)
        {
            STDirectoryInfo directory = new STDirectoryInfo(sourceDirectory);

            //If there is a list of sub-directories to filter; use them.
            if (subDirectoryFilter.ItemsToFilter != null && subDirectoryFilter.ItemsToFilter.Count() > 0)
            {
                if (subDirectoryFilter.FilterOut)
                {
                    //Only include file/s in the sub-directories that are not in the filter list.
                    return ExcludeFiles(directory, subDirectoryFilter.ItemsToFilter);
                }

                //Only include file/s in the sub-directories that are in the filter list.
                var subDirectories = new List<string>(from p in directory.GetDirectories()
                                                      select p.OriginalPath);

                // Keeps the listed top-level subdirectories by excluding every other one.
                // Top-level files and files in the listed subdirectories remain.
                List<string> folders = subDirectories.Except(subDirectoryFilter.ItemsToFilter).ToList();
                return ExcludeFiles(directory, folders);
            }

            return subDirectoryFilter.FilterOut ? directory.GetFiles("*.*", SearchOption.TopDirectoryOnly).ToList() : directory.GetFiles("*.*", SearchOption.AllDirectories).ToList();
        }

        /// <summary>
        /// Matching is by substring on the full path, so an entry removes every file whose path
        /// contains that text anywhere, not only files under a directory with that exact name.
        /// </summary>
        private List<STFileInfo> ExcludeFiles(STDirectoryInfo directory, List<string> directoriesToExclude)
        {
            //Start with all files and remove each file in excluded directories.
            List<STFileInfo> files = directory.GetFiles("*.*", SearchOption.AllDirectories).ToList();

            foreach (string directoryToExclude in directoriesToExclude)
            {
                files.RemoveAll(f => f.FullName.Contains(directoryToExclude));
            }

            return files;
        }
    }
}
