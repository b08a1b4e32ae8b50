/*
 * Wraps DotNetZip archives for the application. It creates a zip from a folder, extracts all or
 * chosen entries into a new folder named after the first segment of a fresh GUID, and adds,
 * updates, removes or extracts single entries. One shared instance holds the current archive path,
 * the last extraction folder, the last accepted password and running counters; the library's
 * progress events turn those counters into dynamic progress objects for ArchiveProgress
 * subscribers. Operations on an existing archive first look for encrypted entries and then reuse
 * the cached password or prompt until one passes the library's check. Metadata readers extract
 * ComponentCollection.json, deserialize it, read named component attributes and then delete the
 * temporary folder.
 */
using Ionic.Zip;
using System.Collections.Generic;
using System;
using System.IO;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Messages;
using System.Linq;
using ConfigurationManager.Product.Business.Utilities;
using System.Collections.ObjectModel;


namespace ConfigurationManager.Business.Utilities
{
    /// <summary>
    /// All state lives in fields of the single shared instance, so each operation sees the paths,
    /// password and counters left by the previous one.
    /// </summary>
    public class ZipHelper : IZipHelper
    {
        #region Fields
        /// <summary>
        /// Guards the one-time creation of _instance in Instance.
        /// </summary>
        private static readonly object LockObj = new object();
        static ZipHelper _instance;
        /// <summary>
        /// Password that last passed ZipFile.CheckZipPassword, or that was chosen in CreateArchive.
        /// PromptForPassword tries it first, and the methods that work on ArchiveFilePath apply it
        /// without prompting.
        /// </summary>
        string _lastPassword;
        ArchiveProgressDelegate _archiveProgress;
        public static readonly string ATTACHMENT_DIR = "Attachments";
        /// <summary>
        /// Exact entry name that GetArchiveDetails and GetArchiveComponentAttribute extract and
        /// read. It is a public instance field, so a change affects both methods.
        /// </summary>
        public string ComponentCollectionJsonFileName = "ComponentCollection.json";
        /// <summary>
        /// Denominator for entry progress: archive.Count when extracting, or the number of
        /// subfolders plus files when creating.
        /// </summary>
        int _totalEntryCount;
        /// <summary>
        /// Reset to 0 before each extract or create, then incremented once per entry by the
        /// progress handlers.
        /// </summary>
        int _runningEntryCount;
        /// <summary>
        /// Grows by the on-disk size of each entry added in Zipping_AddProgress.
        /// </summary>
        long _totalSizeCount;
        /// <summary>
        /// Grows by the bytes written during save, computed as per-entry deltas in ZF_SaveProgress.
        /// </summary>
        long _runningSizeCount;
        /// <summary>
        /// The library reports BytesTransferred as a running total within the current entry. This
        /// field keeps the previous report so only the new bytes are added.
        /// </summary>
        long _lastBytesTransferred;
        #endregion

        #region Delegates

        /// <summary>
        /// Receives an ExpandoObject with FilePath, ActionDesc, RunningEntryCount,
        /// RunningSizeCount, TotalEntryCount, TotalSizeCount and State, built in
        /// UpdateArchiveProgress.
        /// </summary>
        public delegate void ArchiveProgressDelegate(object action);

        #endregion

        #region Constructors
        /// <summary>
        /// Protected, so outside code gets the shared object through Instance.
        /// </summary>
        protected ZipHelper()
        {


        }
        #endregion

        #region Properties
        /// <summary>
        /// Set by each ExtractArchive and ExtractFromArchive call to the new GUID-named folder.
        /// </summary>
        public string ExtractedArchivePath { get; set; }
        /// <summary>
        /// Set by CreateArchive. UpdateFilesInRoot(filepaths), UpdateArchive, AddFiles(filepaths,
        /// dirPath), RemoveFile and ExtractFile all open this path.
        /// </summary>
        public string ArchiveFilePath { get; set; }
        /// <summary>
        /// Root folder that Zipping_AddProgress combines with entry names to find source files and
        /// measure their sizes.
        /// </summary>
        public string FolderToBeArchived { get; set; }


        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both passed the outer test from each building one.
        /// </summary>
        public static ZipHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (LockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new ZipHelper();
                        }
                    }
                }

                return _instance;
            }
        }

        public bool IsArchiveLoaded
        {
            // Only tests that the path string is non-empty; it does not check that the file
            // exists.
            get { return !string.IsNullOrEmpty(ArchiveFilePath); }
        }

        public ArchiveProgressDelegate ArchiveProgress
        {
            get { return _archiveProgress; }
            // The setter combines with +=, so assigning adds a subscriber instead of replacing the
            // existing ones. Assigning null leaves the current handlers in place.
            set { _archiveProgress += value; }
        }

        #endregion
        #region Methods
        /// <summary>
        /// Clears both paths so IsArchiveLoaded becomes false. The cached password is kept.
        /// </summary>
        public void ResetArchivePaths()
        {
            ExtractedArchivePath = string.Empty;
            ArchiveFilePath = string.Empty;
        }

        /// <summary>
        /// Returns null unless the path is non-empty, exists and ends with ".zip". EndsWith is
        /// case-sensitive here, so "backup.ZIP" yields null. ArchiveDate comes from the file's
        /// creation time, and the encryption test opens the archive a second time.
        /// </summary>
        public ArchiveDetails GetArchiveInformation(string archiveFile)
        {
            ArchiveDetails archiveDetails = null;
            if (!string.IsNullOrEmpty(archiveFile) && File.Exists(archiveFile) && archiveFile.EndsWith(".zip"))
            {
                var zippedFileInfo = new FileInfo(archiveFile);
                archiveDetails = new ArchiveDetails
                {
                    ArchiveName = zippedFileInfo.Name,
                    ArchiveSize = zippedFileInfo.Length,
                    ArchiveDate = zippedFileInfo.CreationTime,
                    IsPasswordProtected = IsPasswordProtectedArchive(archiveFile)
                };
            }

            return archiveDetails;
        }

        /// <summary>
        /// Builds on GetArchiveInformation and adds system and tool-version data read from
        /// ComponentCollection.json. The JSON is extracted to a temporary folder that is deleted
        /// afterwards. Returns null for the same inputs that make GetArchiveInformation return
        /// null.
        /// </summary>
        public ArchiveDetails GetArchiveDetails(string archiveFile)
        {
            var archiveDetails = GetArchiveInformation(archiveFile);

            if (archiveDetails != null)
            {
                //Get all the componentCollection file
                var componentCollection = new ComponentCollection<Component>();

                //Extract the component collection file
                var archivePath = ExtractFromArchive(archiveFile, ComponentCollectionJsonFileName);
                // If the archive has no entry with exactly this name, nothing is extracted here
                // and File.ReadAllText throws.
                var compositionFilePath = Path.Combine(archivePath, ComponentCollectionJsonFileName);


                //Get all the componentCollection file
                componentCollection.Components = SerializationHelper.DeserializeFromJson<ObservableCollection<Component>>(File.ReadAllText(compositionFilePath));

                //Get the System Information component
                archiveDetails.SourceSystemInformation = GetSystemInformationFromArchiveComponents(componentCollection);

                //Get the product tool version from the product component
                archiveDetails.SavedFromToolVersion = GetComponentAttributeValue(componentCollection, Constants.ProductInfoJobName, Constants.ProductInfoAttributeToolVersion);

                //Delete the extracted folder
                if (STIOHelper.DirectoryExists(archivePath))
                {
                    // Recursive delete of the whole GUID folder, which only ever held the
                    // extracted JSON file.
                    STIOHelper.DeleteDirectory(archivePath, true);
                }
            }

            return archiveDetails;
        }

        /// <summary>
        /// Reads product fields from the component whose Type matches ProductInfoJobName and server
        /// or SQL fields from the OsJobName component. Any attribute that is missing comes back
        /// null, except IsDistributedSystem, which falls back to false.
        /// </summary>
        public SystemInformation GetSystemInformationFromArchiveComponents(ComponentCollection<Component> componentCollection)
        {
            var systemInfo = new SystemInformation
                {
                    ProductName =
                       GetComponentAttributeValue(componentCollection, Constants.ProductInfoJobName,
                        Constants.ProductInfoAttributeProductName),

                    FormalProductName =
                        GetComponentAttributeValue(componentCollection, Constants.ProductInfoJobName,
                         Constants.ProductInfoAttributeFormalProductName),

                    ProductVersionWithoutServicePack =
                        GetComponentAttributeValue(componentCollection, Constants.ProductInfoJobName,
                         Constants.ProductInfoAttributeProdVersion),

                    ProductSpVersion =
                        GetComponentAttributeValue(componentCollection, Constants.ProductInfoJobName,
                         Constants.ProductInfoAttributeSp),

                    ProductLanguage =
                        GetComponentAttributeValue(componentCollection, Constants.ProductInfoJobName,
                         Constants.ProductInfoAttributeCultureInfoName),

                    ProductSegmentEdition =
                        GetComponentAttributeValue(componentCollection, Constants.ProductInfoJobName,
                         Constants.ProductInfoAttributeSolutionBuild),

                    ProductSetupType =
                        GetComponentAttributeValue(componentCollection, Constants.ProductInfoJobName,
                         Constants.ProductInfoAttributeSetupType),

                    SqlVersion =
                        GetComponentAttributeValue(componentCollection, Constants.OsJobName,
                         Constants.OsAttributeSqlVersion),

                    SqlEdition =
                        GetComponentAttributeValue(componentCollection, Constants.OsJobName,
                         Constants.OsAttributeSqlEdition),

                    ServerName =
                        GetComponentAttributeValue(componentCollection, Constants.OsJobName,
                         Constants.OsAttributeServerName),

                    SqlServerInstanceName =
                        GetComponentAttributeValue(componentCollection, Constants.OsJobName,
                         Constants.OsAttributeSqlNameInstance),

                    IsDistributedSystem =
                        GetBooleanComponentAtttributeValue(componentCollection, Constants.ProductInfoJobName,
                         Constants.ProductInfoAttributeIsDistributed)


                };


            return systemInfo;
        }

        /// <summary>
        /// Gets the attribute value from the specific component
        /// </summary>
        /// <param name="componentCollection">The component colleciton of the archive</param>
        /// <param name="componentName">The component name</param>
        /// <param name="attributeName">The attribute name of the item</param>
        /// <returns>The attribute value else null</returns>
        private string GetComponentAttributeValue(ComponentCollection<Component> componentCollection, string componentName, string attributeName)
        {
            //Get the component with the component name specified
            var component = componentCollection.Components.FirstOrDefault(c => c.Type.Equals(componentName, StringComparison.InvariantCultureIgnoreCase));


            // Stays null when the component or the attribute is missing. Both the component type
            // and the attribute name match without regard to case. Only the first ComponentItem is
            // examined, and First() throws if the component has no items.
            string attributeValue = null;

            //Get the attribute value from the component item
            if (component != null && component.ComponentItems.First().Attributes.Any(a => a.Name.Equals(attributeName, StringComparison.InvariantCultureIgnoreCase)))
            {
                attributeValue = component.ComponentItems.First().GetAttributeValue(attributeName);
            }

            return attributeValue;
        }


        private bool GetBooleanComponentAtttributeValue(ComponentCollection<Component> componentCollection, string componentName, string attributeName)
        {
            bool val;
            // TryParse accepts "true" or "false" in any case. Null, "yes" or "1" leave val false,
            // so a missing attribute reads as false.
            Boolean.TryParse(GetComponentAttributeValue(componentCollection, componentName, attributeName), out val);

            return val;
        }


        /// <summary>
        /// Extracts only entries whose FileName equals one of the given names exactly and with
        /// case. DotNetZip entry names use forward slashes, for example "folder/file.json". Names
        /// with no match are skipped without error. A missing file or a name not ending in ".zip"
        /// ends in the generic "Unable Zip" exception.
        /// </summary>
        public string ExtractFromArchive(string archivePath, List<string> fileNames)
        {
            if (File.Exists(archivePath) && archivePath.EndsWith(".zip"))
            {
                try
                {
                    using (var archive = CreateZip(archivePath))
                    {
                        var password = string.Empty;
                        if (IsPasswordProtectedArchive(archivePath))
                        {
                            // Sets _lastPassword or throws OperationCanceledException. Assigning
                            // it to archive.Password lets the encrypted entries decrypt on
                            // extract.
                            PromptForPassword(archivePath);
                            archive.Password = _lastPassword;
                        }
                        _totalEntryCount = archive.Count;


                        // Subscribed before extraction so that each extracted entry advances
                        // _runningEntryCount.
                        archive.ExtractProgress += Unzipping_ExtractProgress;
                        var guid = Guid.NewGuid();

                        // A GUID such as "3f2a9c1e-7b4d-..." splits on '-' into five parts. The
                        // first, "3f2a9c1e", becomes the folder name.
                        var guidArray = guid.ToString().Split(new[] { '-' });

                        var firstString = guidArray.First();

                        var zipFileInfo = new FileInfo(archivePath);
                        // The folder sits next to the archive, for example C:\data\backup.zip
                        // extracts to C:\data\3f2a9c1e.
                        ExtractedArchivePath = Path.Combine(zipFileInfo.DirectoryName, firstString);
                        _runningEntryCount = 0;
                        foreach (var fileName in fileNames)
                        {
                            foreach (var selectedEntry in archive.Entries.Where(entry => entry.FileName == fileName))
                            {
                                // Checked just before each write, so an entry that resolves
                                // outside the folder stops extraction with an IOException; entries
                                // written before it remain.
                                EnsureEntriesInsideFolder(new[] { selectedEntry }, ExtractedArchivePath);
                                if (!string.IsNullOrEmpty(password.Trim()))
                                {
                                    selectedEntry.ExtractWithPassword(ExtractedArchivePath,
                                        ExtractExistingFileAction.Throw,
                                        password.Trim());
                                }
                                else
                                {
                                    // Throw makes the library raise an error if a file already
                                    // exists at the target path.
                                    selectedEntry.Extract(ExtractedArchivePath,
                                        ExtractExistingFileAction.Throw);
                                }
                            }
                        }
                    }

                    return ExtractedArchivePath;
                }

                catch (BadPasswordException)
                {
                    // Wrong-password errors from the library reach the caller unchanged.
                    throw;

                }


            }
            // Reached only when the path is missing or does not end in ".zip".
            throw new Exception("Unable Zip");
        }

        /// <summary>
        /// Extracts every entry into a new GUID-named folder beside the archive and returns that
        /// folder. If the path is missing or not a ".zip", nothing happens and the value left in
        /// ExtractedArchivePath by an earlier call is returned.
        /// </summary>
        public string ExtractArchive(string archivePath, CancellationToken cts)
        {
            if (File.Exists(archivePath) && archivePath.EndsWith(".zip"))
            {

                using (var archive = CreateZip(archivePath))
                {
                    var password = string.Empty;
                    if (IsPasswordProtectedArchive(archivePath))
                    {
                        PromptForPassword(archivePath);
                        archive.Password = _lastPassword;
                    }
                    _totalEntryCount = archive.Count;


                    archive.ExtractProgress += Unzipping_ExtractProgress;
                    var guid = Guid.NewGuid().ToString().Split(new[] { '-' });

                    var firstString = guid.First();


                    var zipFileInfo = new FileInfo(archivePath);
                    ExtractedArchivePath = Path.Combine(zipFileInfo.DirectoryName, firstString);
                    // Every entry is checked before ExtractAll starts, so one entry that resolves
                    // outside the folder aborts the whole extraction before anything is written.
                    EnsureEntriesInsideFolder(archive.Entries, ExtractedArchivePath);
                    // Hands the new folder to the token with SetArchiveTemp and resets its cancel
                    // status before extraction begins.
                    cts.SetArchiveTemp(ExtractedArchivePath);
                    _runningEntryCount = 0;
                    cts.SetCancelStatus(CancellationStatus.None);
                    archive.ExtractAll(ExtractedArchivePath, cts);

                }
            }

            return ExtractedArchivePath;
        }

        /// <summary>
        /// Same as the overload above, except that the GUID folder is created under extractToPath
        /// rather than beside the archive.
        /// </summary>
        public string ExtractArchive(string archivePath, string extractToPath, CancellationToken cts)
        {
            if (File.Exists(archivePath) && archivePath.EndsWith(".zip"))
            {

                using (var archive = CreateZip(archivePath))
                {
                    var password = string.Empty;
                    if (IsPasswordProtectedArchive(archivePath))
                    {
                        PromptForPassword(archivePath);
                        archive.Password = _lastPassword;
                    }
                    _totalEntryCount = archive.Count;


                    archive.ExtractProgress += Unzipping_ExtractProgress;
                    var guid = Guid.NewGuid().ToString().Split(new[] { '-' });

                    var firstString = guid.First();


                    var zipFileInfo = new FileInfo(archivePath);
                    ExtractedArchivePath = Path.Combine(extractToPath, firstString);
                    EnsureEntriesInsideFolder(archive.Entries, ExtractedArchivePath);
                    cts.SetArchiveTemp(ExtractedArchivePath);
                    _runningEntryCount = 0;
                    cts.SetCancelStatus(CancellationStatus.None);
                    archive.ExtractAll(ExtractedArchivePath, cts);

                }
            }

            return ExtractedArchivePath;
        }



        /// <summary>
        /// Adds files to an existing archive and saves it in place. Passing null as the archive
        /// directory makes DotNetZip keep each file's own directory path inside the archive. The
        /// call does nothing if the path is missing or does not end in ".zip".
        /// </summary>
        public void AddFiles(string archivePath, IEnumerable<string> filepaths)
        {
            if (File.Exists(archivePath) && archivePath.EndsWith(".zip"))
            {

                using (var archive = CreateZip(archivePath))
                {
                    var password = string.Empty;
                    if (IsPasswordProtectedArchive(archivePath))
                    {
                        PromptForPassword(archivePath);
                        archive.Password = _lastPassword;

                    }
                    archive.AddFiles(filepaths, null);
                    archive.Save();
                }
            }
        }

        /// <summary>
        /// UpdateFiles with an empty directory puts every file at the archive root, replacing any
        /// root entry of the same name and adding the rest.
        /// </summary>
        public void UpdateFilesInRoot(string archivePath, IEnumerable<string> filepaths)
        {


            if (File.Exists(archivePath) && archivePath.EndsWith(".zip"))
            {

                using (var archive = CreateZip(archivePath))
                {
                    var password = string.Empty;
                    if (IsPasswordProtectedArchive(archivePath))
                    {
                        PromptForPassword(archivePath);
                        archive.Password = _lastPassword;

                    }
                    archive.UpdateFiles(filepaths, string.Empty);
                    archive.Save();
                }
            }
        }

        /// <summary>
        /// Same as the overload above, but works on ArchiveFilePath; it does nothing if that is
        /// unset or missing.
        /// </summary>
        public void UpdateFilesInRoot(IEnumerable<string> filepaths)
        {


            if (File.Exists(ArchiveFilePath) && ArchiveFilePath.EndsWith(".zip"))
            {

                using (var archive = CreateZip(ArchiveFilePath))
                {
                    var password = string.Empty;
                    if (IsPasswordProtectedArchive(ArchiveFilePath))
                    {
                        PromptForPassword(ArchiveFilePath);
                        archive.Password = _lastPassword;

                    }
                    archive.UpdateFiles(filepaths, string.Empty);
                    archive.Save();
                }
            }
        }

        /// <summary>
        /// Zips the folder into fileName inside the folder's parent, for example C:\work\export
        /// with "export.zip" gives C:\work\export.zip. It returns false only when the folder does
        /// not exist. A cancelled password prompt throws before anything is saved.
        /// </summary>
        public bool CreateArchive(string folderPath, string fileName, CancellationTokenSource cts)
        {
            if (Directory.Exists(folderPath))
            {
                FolderToBeArchived = folderPath;
                ArchiveFilePath = Path.Combine(Directory.GetParent(folderPath).FullName, fileName);
                // Counts subfolders and files at every depth for progress, for example 2
                // subfolders and 5 files give 7.
                _totalEntryCount = Directory.GetDirectories(folderPath, "*", SearchOption.AllDirectories).Count() +
                                   Directory.GetFiles(folderPath, "*", SearchOption.AllDirectories).Count();


                using (var archive = CreateZip())
                {

                    // The user is always asked when creating. Choosing to skip leaves the archive
                    // unencrypted and keeps the old _lastPassword. A blank or whitespace password
                    // sets _lastPassword to "" and also leaves the archive unencrypted.
                    var response = NotificationHelper.GetArchivePassword();

                    if (response.CancelOperation)
                    {
                        throw new OperationCanceledException();
                    }


                    if (!response.SkipPasswordProtection)
                    {
                        _lastPassword = response.Password.Trim();
                        if (!string.IsNullOrEmpty(_lastPassword))
                        {
                            archive.Password = _lastPassword;
                        }
                    }


                    // AddProgress must be hooked before AddDirectory, because adding raises those
                    // events. SaveProgress is hooked afterwards, before Save writes the file.
                    archive.AddProgress += Zipping_AddProgress;
                    _runningEntryCount = 0;


                    // DotNetZip adds the folder's contents at the archive root, so entry names are
                    // relative to folderPath. That is what lets GetEntrySizeInBytes find each
                    // source file under FolderToBeArchived.
                    archive.AddDirectory(folderPath);
                    archive.SaveProgress += ZF_SaveProgress;
                    archive.Save(ArchiveFilePath, cts.Token);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds a new snapshot of the counters for each event. Nothing is built when no handler
        /// is subscribed.
        /// </summary>
        private void UpdateArchiveProgress(string actionDesc, string filePath, ZipProgress state)
        {
            if (ArchiveProgress != null)
            {
                dynamic progress = new System.Dynamic.ExpandoObject();
                progress.FilePath = filePath;
                progress.ActionDesc = actionDesc;
                progress.RunningEntryCount = _runningEntryCount;
                progress.RunningSizeCount = _runningSizeCount;
                progress.TotalEntryCount = _totalEntryCount;
                progress.TotalSizeCount = _totalSizeCount;
                progress.State = state;
                ArchiveProgress(progress);
            }
        }

        private void Unzipping_ExtractProgress(object sender, ExtractProgressEventArgs e)
        {
            // Counted before each entry is written, so the first entry reports RunningEntryCount 1
            // of _totalEntryCount.
            if (e.EventType == ZipProgressEventType.Extracting_BeforeExtractEntry)
            {
                _runningEntryCount++;

                UpdateArchiveProgress("Extracting", e.CurrentEntry.FileName, ZipProgress.Inprogress);
            }
            if (e.EventType == ZipProgressEventType.Extracting_AfterExtractAll)
            {

                UpdateArchiveProgress("Finished", string.Empty, ZipProgress.Finished);
            }
        }

        private void Unzipping_ReadProgress(object sender, ReadProgressEventArgs e)
        {
            UpdateArchiveProgress("Reading", e.CurrentEntry.FileName, ZipProgress.Inprogress);
        }
        /// <summary>
        /// Single-name form of ExtractFromArchive; it has the same folder, exceptions and return
        /// value.
        /// </summary>
        public string ExtractFromArchive(string archivePath, string fileName)
        {
            return ExtractFromArchive(archivePath, new List<string>() { fileName });
        }

        /// <summary>
        /// Rejects entries whose names, such as "../x.txt" or an absolute path, resolve outside
        /// targetFolder. Path.Combine with a rooted entry name returns that name unchanged, so it
        /// also fails the prefix test.
        /// </summary>
        private static void EnsureEntriesInsideFolder(IEnumerable<ZipEntry> entries, string targetFolder)
        {
            var basePath = Path.GetFullPath(targetFolder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator keeps a sibling such as C:\data\abc2 from passing the
                // prefix test for C:\data\abc.
                basePath += Path.DirectorySeparatorChar;
            }

            foreach (var entry in entries)
            {
                // With base C:\data\3f2a9c1e\, the entry "../evil.txt" resolves to
                // C:\data\evil.txt. That does not start with the base, so an IOException is
                // thrown.
                var entryPath = Path.GetFullPath(Path.Combine(basePath, entry.FileName));
                if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException("Archive entry '" + entry.FileName + "' lies outside the extraction folder.");
                }
            }
        }

        /// <summary>
        /// Opens the archive on its own and returns true if any entry uses encryption, for example
        /// one encrypted entry among ten. A missing file or a name not ending in ".zip" gives
        /// false.
        /// </summary>
        private static bool IsPasswordProtectedArchive(string archivePath)
        {
            var isEncrypted = false;
            if (File.Exists(archivePath) && archivePath.EndsWith(".zip"))
            {
                using (var archive = CreateZip(archivePath))
                {

                    var encryptedFiles = archive.Entries.Where(entry => entry.UsesEncryption);
                    isEncrypted = encryptedFiles.Count() > 0;
                }
            }

            return isEncrypted;
        }


        /// <summary>
        /// With a file name, the library opens that archive. Without one, it returns an empty
        /// archive that is later saved to a path. Zip64 is used only when sizes or entry counts
        /// need it, and both buffers are 1,000,000 bytes.
        /// </summary>
        private static ZipFile CreateZip(string fileName = null)
        {
            if (!string.IsNullOrEmpty(fileName))
            {
                return new ZipFile(fileName)
                {
                    UseZip64WhenSaving = Zip64Option.AsNecessary,
                    BufferSize = 1000000,
                    CodecBufferSize = 1000000
                };
            }

            return new ZipFile
            {
                UseZip64WhenSaving = Zip64Option.AsNecessary,
                BufferSize = 1000000,
                CodecBufferSize = 1000000
            };
        }

        private void ZF_SaveProgress(object sender, SaveProgressEventArgs e)
        {
            if (e.EventType == ZipProgressEventType.Saving_Started)
            {

                UpdateArchiveProgress("Started", string.Empty, ZipProgress.Started);
            }
            if (e.EventType == ZipProgressEventType.Saving_BeforeWriteEntry)
            {
                _lastBytesTransferred = 0;
            }
            if (e.EventType == ZipProgressEventType.Saving_EntryBytesRead)
            {
                // If an entry reports 300,000 and then 700,000 bytes, this adds 300,000 and then
                // 400,000. _lastBytesTransferred is reset at the next entry, so that entry's first
                // report counts in full.
                var bytesReadNow = e.BytesTransferred - _lastBytesTransferred;
                _runningSizeCount += bytesReadNow;
                _lastBytesTransferred = e.BytesTransferred;
                UpdateArchiveProgress("Saving", e.CurrentEntry.FileName, ZipProgress.Inprogress);

            }
            if (e.EventType == ZipProgressEventType.Saving_AfterWriteEntry)
            {

                // Reports again once an entry is fully written so subscribers see its final state.
                UpdateArchiveProgress("Saving", e.CurrentEntry.FileName, ZipProgress.Inprogress);
            }
            if (e.EventType == ZipProgressEventType.Saving_Completed)
            {

                UpdateArchiveProgress("Finished", string.Empty, ZipProgress.Finished);
            }
        }

        /// <summary>
        /// Size of the source file behind an entry, or 0 when the combined path is not an existing
        /// file, as with directory entries.
        /// </summary>
        private long GetEntrySizeInBytes(ZipEntry entry, string entryRootPath)
        {
            var path = Path.Combine(entryRootPath, entry.FileName);
            long fileInBytes = 0;
            if (File.Exists(path))
            {
                var fileinfo = new FileInfo(path);
                if (!fileinfo.Attributes.HasFlag(System.IO.FileAttributes.Directory))
                {
                    fileInBytes = fileinfo.Length;
                }
            }


            return fileInBytes;
        }
        private void Zipping_AddProgress(object sender, AddProgressEventArgs e)
        {
            if (e.EventType == ZipProgressEventType.Adding_Started)
            {

                UpdateArchiveProgress("Started", string.Empty, ZipProgress.Started);
            }
            if (e.EventType == ZipProgressEventType.Adding_AfterAddEntry)
            {
                _runningEntryCount++;
                // _totalSizeCount is complete only after adding finishes, which is before Save
                // starts. Save progress in _runningSizeCount is then measured against it.
                _totalSizeCount += GetEntrySizeInBytes(e.CurrentEntry, this.FolderToBeArchived);
                UpdateArchiveProgress("Adding", e.CurrentEntry.FileName, ZipProgress.Inprogress);

            }
            if (e.EventType == ZipProgressEventType.Adding_Completed)
            {

                UpdateArchiveProgress("Finished", string.Empty, ZipProgress.Finished);
            }

        }
        /// <summary>
        /// Returns at once if the cached password opens this archive. Otherwise it keeps prompting
        /// until a password passes CheckZipPassword or the user cancels, which throws
        /// OperationCanceledException. A wrong password simply asks again.
        /// </summary>
        private void PromptForPassword(string archivePath)
        {
            if (!string.IsNullOrEmpty(_lastPassword) && ZipFile.CheckZipPassword(archivePath, _lastPassword))
            {
                return;
            }

            var shouldAskPassword = true;
            while (shouldAskPassword)
            {
                var response = NotificationHelper.GetArchivePassword();

                if (response.CancelOperation)
                {
                    throw new OperationCanceledException();
                }

                if (ZipFile.CheckZipPassword(archivePath, response.Password))
                {
                    _lastPassword = response.Password;
                    shouldAskPassword = false;
                }
            }
        }

        /// <summary>
        /// Opens the archive without a password and only checks whether the named entry is present.
        /// </summary>
        public static bool IsItemExists(string archivePath, string itemName)
        {
            using (var archive = CreateZip(archivePath))
            {
                return archive.ContainsEntry(itemName);
            }
        }

        /// <summary>
        /// Updates files under directoryPathInArchive in ArchiveFilePath using the cached password,
        /// with no prompt. Save runs inside the loop, so the archive is rewritten once per file;
        /// three files cause three saves.
        /// </summary>
        public void UpdateArchive(string directoryPathInArchive, List<string> filestoUpload)
        {
            using (var archive = CreateZip(ArchiveFilePath))
            {
                foreach (var file in filestoUpload)
                {
                    if (!string.IsNullOrEmpty(_lastPassword))
                    {
                        archive.Password = _lastPassword;
                    }

                    archive.UpdateItem(file, directoryPathInArchive);
                    archive.Save();
                }
            }
        }

        /// <summary>
        /// Adds files under dirPath in ArchiveFilePath. The cached password, if any, is applied to
        /// the newly added entries.
        /// </summary>
        public void AddFiles(IEnumerable<string> filepaths, string dirPath)
        {
            using (var archive = CreateZip(ArchiveFilePath))
            {
                if (!string.IsNullOrEmpty(_lastPassword))
                {
                    archive.Password = _lastPassword;
                }

                archive.AddFiles(filepaths, dirPath);
                archive.Save();
            }
        }

        /// <summary>
        /// Removes every entry under dirPath whose file-name part equals fileName. The archive is
        /// saved even when nothing matched.
        /// </summary>
        public void RemoveFile(string fileName, string dirPath)
        {
            using (var archive = CreateZip(ArchiveFilePath))
            {
                var entries = archive.SelectEntries("*.*", dirPath);
                foreach (var entry in entries)
                {
                    if (Path.GetFileName(entry.FileName) == fileName)
                    {
                        if (!string.IsNullOrEmpty(_lastPassword))
                        {
                            archive.Password = _lastPassword;
                        }
                        archive.RemoveEntry(entry.FileName);

                    }
                }
                archive.Save();
            }
        }

        /// <summary>
        /// Extracts one exactly named entry from ArchiveFilePath, overwriting any existing file.
        /// The returned path is built whether or not the entry was found.
        /// </summary>
        public string ExtractFile(string fileName, string extractPath)
        {
            using (var archive = CreateZip(ArchiveFilePath))
            {
                if (!string.IsNullOrEmpty(_lastPassword))
                {
                    archive.Password = _lastPassword;
                }

                var entry = archive.Entries.Where(e => e.FileName == fileName).SingleOrDefault();
                if (entry != null)
                {
                    // Checked before writing, because extractPath is supplied by the caller rather
                    // than being a fresh GUID folder.
                    EnsureEntriesInsideFolder(new[] { entry }, extractPath);
                    entry.Extract(extractPath, ExtractExistingFileAction.OverwriteSilently);
                }
            }
            return Path.Combine(extractPath, fileName);
        }



        /// <summary>
        /// Reads one attribute from the first item of a named component in the archive's
        /// ComponentCollection.json, using the same matching as GetComponentAttributeValue. The
        /// temporary extraction folder is then deleted. A missing component or attribute returns
        /// null.
        /// </summary>
        public string GetArchiveComponentAttribute(string archivePath, string componentCollectionFile, string componentName, string attributeName)
        {
            var componentCollection = new ComponentCollection<Component>();
            // Despite its name, this variable holds the temporary extraction folder, which is
            // deleted at the end.
            var archive = ExtractFromArchive(archivePath, ComponentCollectionJsonFileName);

            var compositionFilePath = Path.Combine(archive, ComponentCollectionJsonFileName);
            componentCollection.Components = SerializationHelper.DeserializeFromJson<ObservableCollection<Component>>(File.ReadAllText(compositionFilePath));

            //Get the component with the component name specified
            var component = componentCollection.Components.FirstOrDefault(c => c.Type.Equals(componentName, StringComparison.InvariantCultureIgnoreCase));
            string attributeValue = null;

            //Get the attribute value from the component item
            if (component != null && component.ComponentItems.First().Attributes.Any(a => a.Name.Equals(attributeName, StringComparison.InvariantCultureIgnoreCase)))
            {
                attributeValue = component.ComponentItems.First().GetAttributeValue(attributeName);
            }

            //Delete the extracted folder
            if (STIOHelper.DirectoryExists(archive))
            {
                STIOHelper.DeleteDirectory(archive, true);
            }

            return attributeValue;
        }
        #endregion
    }
}
