/*
 * Groups the three name filters (subdirectories, file extensions and files) with the file-change
 * settings for a folder job. The constructor creates each part so GetInputs can fill them in
 * place.
 */
using System.Collections.Generic;
using ConfigurationManager.Business.Core;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    public class FilterArguments
    {
        public FilterDescription SubDirectoriesToFilter { get; set; }
        public FilterDescription FileExtensionsToFilter { get; set; }
        public FilterDescription FilesToFilter { get; set; }
        public FileChangedArguments FileChangedFilter { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterArguments"/> class.
        /// </summary>
        public FilterArguments()
        {
            SubDirectoriesToFilter = new FilterDescription();
            FileExtensionsToFilter = new FilterDescription();
            FilesToFilter = new FilterDescription();
            FileChangedFilter = new FileChangedArguments();
        }

        /// <summary>
        /// Each filter reads arguments named after its type, for example "FilesToFilter" and
        /// "FilterOutFiles". installPath is used only by the file-change settings.
        /// </summary>
        public void GetInputs(IList<Argument> Arguments, string installPath)
        {
            SubDirectoriesToFilter.GetInputs(Arguments, "SubDirectories");
            FileExtensionsToFilter.GetInputs(Arguments, "FileExtensions");
            FilesToFilter.GetInputs(Arguments, "Files");
            FileChangedFilter.GetInputs(Arguments, installPath);
        }
    }
}
