/*
 * Holds the settings for cleaning one folder: the directory is "Location" under the install path,
 * together with the shared filters and the DeleteFolder and LogDeletes flags.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ConfigurationManager.Business.Core;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    public class FolderDeleteArguments
    {
        public string DirectoryToClean { get; set; }
        public bool DeleteFolder { get; set; }
        public bool LogDeletes{ get; set; }
        public FilterArguments FilterArguments { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderDeleteArguments"/> class.
        /// </summary>
        public FolderDeleteArguments()
        {
            FilterArguments = new FilterArguments();
        }

        public void GetInputs(IList<Argument> Arguments, string installPath)
        {
            // Location is required, and Single throws if it is missing or repeated. The two flags
            // use SingleOrDefault, so they are optional.
            var location = Arguments.Single(p => p.Name.Equals("Location"));
            var deleteFolderArgument = Arguments.SingleOrDefault(p => p.Name.Equals("DeleteFolder"));
            var logDeletesArgument = Arguments.SingleOrDefault(p => p.Name.Equals("LogDeletes"));

            DirectoryToClean = Path.Combine(installPath, location.Value);
            FilterArguments.GetInputs(Arguments, installPath);

            // An absent flag gives false, while text other than "true" or "false" (in any case)
            // makes Convert.ToBoolean throw a FormatException.
            DeleteFolder = deleteFolderArgument != null ? System.Convert.ToBoolean(deleteFolderArgument.Value) : false;
            LogDeletes = logDeletesArgument != null ? System.Convert.ToBoolean(logDeletesArgument.Value) : false;
        }
    }
}
