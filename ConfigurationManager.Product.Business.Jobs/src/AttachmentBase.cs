using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Product.Business.Jobs.Attachments;
using ConfigurationManager.Product.Business.Jobs.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ionic.Zip;
using ZIPIOHelper = ConfigurationManager.Framework.SharedTypes.FileHandles.STIOHelper;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Messages;
using ConfigurationManager.Framework.SharedTypes.Classes;

namespace ConfigurationManager.Product.Business.Jobs
{
  /// <summary>
  /// Implements IAttachment that handles the attachment functionality exposed by the product
  /// </summary>
  public class AttachmentBase : IAttachment
  {
    private readonly string _name;
    private readonly string _nameSpace;

    /// <summary>
    /// Initializes IAttachment instance
    /// </summary>
    /// <param name="productNameSpace">Product name space</param>
    /// <param name="productName">Product name</param>
    public AttachmentBase(string productNameSpace, string productName)
    {
      this._nameSpace = productNameSpace;
      this._name = productName;
    }

    /// <summary>
    /// Adds new attachments 
    /// </summary>
    /// <param name="component">Attachment component that has the attachment details</param>
    /// <exception cref="IOException">Throw when the requested file paths could not be found
    /// <see cref="IOException"/></exception>
    /// <returns>True if attachments were added successfully otherwise False</returns>
    public bool AddAttachments(Component component)
    {
      // The names are used as file paths on disk. This query is evaluated again on each use, so it
      // is enumerated once for the size check and again for the size update.
      IEnumerable<string> attachmentCollection = component.ComponentItems.Select(x => x.Name);
      // The add goes ahead only when the receiver of the disk space message returns true. Paths
      // that do not exist on disk count as zero bytes in this check.
      if (!ValidateDiskSpaceAvailibilityRules(GetAttachmentSize(attachmentCollection)))
      {
        return false; // Add failed
      }
      // The stored extract size is raised before the files are written into the archive.
      UpdateDSMCalculationOnAttachment(GetAttachmentSize(attachmentCollection));
      ZipHelper.Instance.AddFiles(attachmentCollection, ZipHelper.ATTACHMENT_DIR);
      
      if (component == null)
      {
        return false;
      }
      AttachmentHandler.ProcessAttachments(component, ConfigurationManagerOperation.AddAttachment);

      return true;
    }

    /// <summary>
    /// Removes an attachment from the archive
    /// </summary>
    /// <param name="attachmentName">Name of the attachment along with extesion</param>
    /// <param name="attachmentSize">Size of the attachment</param>
    /// <param name="component">Attachment component that has the attachment details</param>
    /// <returns>True if the attachment is removed successfully</returns>
    public bool RemoveAttachment(string attachmentName, long attachmentSize, Component component)
    {
      // The negative size lowers the stored extract size. For example, removing a 2048 byte
      // attachment takes 2048 off the recorded total.
      UpdateDSMCalculationOnAttachment(-attachmentSize);

      ZipHelper.Instance.RemoveFile(attachmentName, ZipHelper.ATTACHMENT_DIR);
      if (component == null)
      {
        return false;
      }
      AttachmentHandler.ProcessAttachments(component, ConfigurationManagerOperation.RemoveAttachment);
      return true;
    }

    /// <summary>
    /// Gets the extracted path of the attchment from the archive
    /// </summary>
    /// <param name="attachmentName">Name of the attachment</param>
    /// <param name="extractDirectory">Directory where the archive is to be extracted</param>
    /// <returns>File path of the attachment when attachment exists in the archive</returns>
    public string ExtractAttachment(string attachmentName, string extractDirectory)
    {
      // Archive entries are addressed with a forward slash under the attachment directory.
      return ZipHelper.Instance.ExtractFile(ZipHelper.ATTACHMENT_DIR + "/" + attachmentName, extractDirectory);
    }

    /// <summary>
    /// Adds the attachments to the archive directory structure as part of archivename creation
    /// </summary>
    /// <param name="archiveDirectory">Root directory where the archive structure is prepared</param>
    /// <param name="attachments">Paths of  the attachments to be included in the archive</param>
    /// <param name="attachmentComponent">Attachment component</param>
    public void AddAttachmentToArchiveDirectory(string archiveDirectory, List<string> attachments, Component attachmentComponent)
    {
      AttachmentHandler.SaveAttchments(attachmentComponent, archiveDirectory);
      string folderName = Path.Combine(archiveDirectory, ZipHelper.ATTACHMENT_DIR);
      if (!ZIPIOHelper.DirectoryExists(folderName))
      {
        ZIPIOHelper.CreateDirectory(folderName);
      }
      foreach (var item in attachments)
      {
        // Only the file name is kept. Two sources with the same name in different folders land on
        // one path, and the later copy overwrites the earlier.
        string destAttachmentPath = Path.Combine(folderName, Path.GetFileName(item));
        // Source paths that do not exist are skipped without error.
        if(ZIPIOHelper.FileExists(item))
        ZIPIOHelper.CopyFile(item, destAttachmentPath, true);
      }
    }

    /// <summary>
    /// Downloads all attachments into a zip file
    /// </summary>
    /// <param name="attachmentPaths"></param>
    /// <param name="zipfilename"></param>
    public void DownloadAllAttachments(List<string> attachmentPaths, string zipfilename)
    {
      using (ZipFile zip = new ZipFile())
      {
        foreach (var item in attachmentPaths)
        {
          // An empty directory name puts every file at the zip root. Two paths with the same file
          // name therefore collide on one entry name.
          zip.AddFile(item, "");
        }
        zip.Save(zipfilename);
      }
    }

    /// <summary>
    /// Gets the size of the archive
    /// </summary>
    /// <returns></returns>
    public long GetArchiveSize()
    {
      // FileInfo.Length throws FileNotFoundException when the archive file does not exist.
      FileInfo file = new FileInfo(ZipHelper.Instance.ArchiveFilePath);
      return file.Length;
    }

    #region "Private Functions"
    /// <summary>
    /// Adds a signed byte delta to the extract size read from the archive. The result is written to
    /// ComponentCollection.json in the temp folder, not back into the archive.
    /// </summary>
    void UpdateDSMCalculationOnAttachment(long size)
    {
      ComponentCollection<Component> componentCollection = ComponentCollectionHelper.GetComponentCollectionFromArchive(ZipHelper.Instance.ArchiveFilePath);
      long extractedSize = DiskSpaceManagementCore.Instance.ReadArchiveExtractSize(componentCollection);
      extractedSize += size;
      DiskSpaceManagementCore.Instance.UpdateArchiveExtractSize(componentCollection, extractedSize);
      ComponentCollectionHelper.SaveComponentCollection(Path.Combine(Path.GetTempPath(), "ComponentCollection.json"), componentCollection);
    }

    /// <summary>
    /// Asks for an Add operation of the given byte count. The other sizes and names are passed as
    /// zero or empty.
    /// </summary>
    bool ValidateDiskSpaceAvailibilityRules(long totalAttachmentSize)
    {
      DiskSpaceMessage diskSpaceMessage = DiskSpaceManagementCore.Instance.Calculate(ZipHelper.Instance.ArchiveFilePath, IntendedOperation.Add, totalAttachmentSize, 0, "", "", "");
      return (bool)Messenger.Default.Notify(diskSpaceMessage);
    }

    /// <summary>
    /// Sums the file lengths in bytes, and an empty list gives 0. For example, files of 1000 and
    /// 500 bytes plus one missing path give 1500.
    /// </summary>
    private long GetAttachmentSize(IEnumerable<string> files)
    {
      long totalSize = 0;
      foreach (string file in files)
      {
        if (File.Exists(file))
        {
          FileInfo info = new FileInfo(file);
          totalSize += info.Length;
        }
      }
      return totalSize;
    }
    #endregion
  }
}
