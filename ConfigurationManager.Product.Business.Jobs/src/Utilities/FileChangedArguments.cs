/*
 * Collects the settings for detecting changed files from job arguments: the MD5 options, a
 * manifest file and the folders to copy only when they change. It also records the install path
 * and the product's name, version and language. GetInputs sets every property, using false or ""
 * where an argument is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    public class FileChangedArguments
    {
        public bool UseMD5Hash { get; set; }
        public bool DisableMD5Logging { get; set; }
        public bool IgnoreMD5HashValue { get; set; }
        public string ManifestFile { get; set; }
        public List<string> FoldersToCopyOnChange { get; set; }
        public string InstallationPath { get; set; }
        public string ProductName { get; set; }
        public string ProductVersion { get; set; }
        public string ProductLanguage { get; set; }

        public FileChangedArguments()
        {
            FoldersToCopyOnChange = new List<string>();
        }

        public void GetInputs(IList<Argument> Arguments, string installPath)
        {
            // SingleOrDefault throws if a name occurs more than once, and the name comparison is
            // case-sensitive.
            var useMD5HashArgument = Arguments.SingleOrDefault(p => (p.Name.Equals("UseMD5Hash")));
            var disableMD5LogggingArgument = Arguments.SingleOrDefault(p => (p.Name.Equals("DisableMD5Logging")));
            var ignoreMD5HashValueArgument = Arguments.SingleOrDefault(p => (p.Name.Equals("IgnoreMD5HashValue")));
            var manifestFileArgument = Arguments.SingleOrDefault(p => (p.Name.Equals("ManifestFile")));
            var copyOnlyOnChangeFolderArgument = Arguments.SingleOrDefault(p => (p.Name.Equals("CopyOnlyOnChangeFolders")));

            // Convert.ToBoolean accepts "true" or "false" in any case and throws a FormatException
            // on other text, such as "yes".
            UseMD5Hash =  useMD5HashArgument != null ? Convert.ToBoolean(useMD5HashArgument.Value) : false;
            DisableMD5Logging =  disableMD5LogggingArgument != null ? Convert.ToBoolean(disableMD5LogggingArgument.Value) : false;
            IgnoreMD5HashValue =  ignoreMD5HashValueArgument != null ? Convert.ToBoolean(ignoreMD5HashValueArgument.Value) : false;
            ManifestFile =  manifestFileArgument != null ? manifestFileArgument.Value : "";
            // Example: "bin;config" gives ["bin", "config"], and "bin;" keeps a trailing empty
            // entry. A missing or blank value sets null, replacing the constructor's empty list,
            // so readers must check for null.
            FoldersToCopyOnChange = copyOnlyOnChangeFolderArgument != null ? (!string.IsNullOrEmpty(copyOnlyOnChangeFolderArgument.Value.Trim()) ? copyOnlyOnChangeFolderArgument.Value.Split(';').ToList() : null) : null;
            InstallationPath = installPath;
            ProductName = EnterpriseUtilities.GetProductName();
            ProductVersion = EnterpriseUtilities.GetInstalledCymeviaVersionString();
            ProductLanguage = EnterpriseUtilities.GetProductRegValue("LangPack", "CultureInfoName");
            // Falls back to "en" when the registry lookup gives null or an empty string.
            if (string.IsNullOrEmpty(ProductLanguage)) ProductLanguage = "en";
        }
    }
}
