/*
 * Holds the settings for copying one folder. GetInputs resolves the "Location" argument under the
 * install path as the source and under archiveFilePath as the destination. It also reads the
 * filters and the options for renaming files and replacing their contents. It records the given
 * old server name as the source server and the local computer name as the destination.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Product.Business.Jobs.Extensions;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    public class FolderCopyArguments
    {
        public string SourceDirectory { get; set; }
        public string DestinationDirectory { get; set; }
        public FilterArguments FilterArguments { get; set; }
        public bool UpdateFilename { get; set; }
        public bool ReplaceContents { get; set; }
        public List<string> ReplaceFileList { get; set; }
        public string ReplaceFileFilter { get; set; }
        public string SourceServerName { get; set; }
        public string DestinationServerName { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderCopyArguments"/> class.
        /// </summary>
        public FolderCopyArguments()
        {
            FilterArguments = new FilterArguments();
            ReplaceFileList = new List<string>();
        }

        public void GetInputs(IList<Argument> Arguments, string installPath, string archiveFilePath, string oldServerName)
        {
            // "Location" is required: Single throws if it is missing or occurs more than once.
            var location = Arguments.Single(p => p.Name.Equals("Location"));
            // Example: installPath C:\App with Location "config" gives C:\App\config. A rooted
            // Location is returned unchanged by Path.Combine, so both directories would become
            // that same path.
            SourceDirectory = Path.Combine(installPath, location.Value);
            DestinationDirectory = Path.Combine(archiveFilePath, location.Value);
            FilterArguments.GetInputs(Arguments, installPath);
            // Both flags are false when their argument is absent.
            UpdateFilename = Arguments.GetArgumentBooleanValue("UpdateFilename", false);
            ReplaceContents = Arguments.GetArgumentBooleanValue("ReplaceContents", false);
            ReplaceFileList = Arguments.GetArgumentAllValues("ReplaceValue");
            ReplaceFileFilter = Arguments.GetArgumentValue("ReplaceFileExtensionFilter");
            SourceServerName = oldServerName;
            DestinationServerName = EnterpriseUtilities.GetComputerName();
        }
    }

}
