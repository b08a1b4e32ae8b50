/*
 * Keeps a process-wide, case-insensitive map of directory paths to category lists, then runs
 * ObjectFactoryTools.exe in each registered directory. Registration keeps the first category list
 * seen for a path. Configuration walks the map in sorted key order and succeeds only if every run
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Installer.InstallerUtil;

namespace Installer.InstallTools
{
    public class ObjectFactoryDirectories
    {
        private readonly WinUtilities _utilities = new WinUtilities();

        /// <summary>
        /// Static, so every instance shares registrations; the comparer makes paths differing only
        /// in case one entry and sets the order used by logging and configuration.
        /// </summary>
        private static readonly IDictionary<String, String> Directories = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public void RegisterObjectFactoryDirectory(String path, String categories)
        {
            // Null is stored as empty, so null and empty lists compare equal below.
            categories = categories ?? String.Empty;
            String existing;
            if (Directories.TryGetValue(path, out existing))
            {
                if (!String.Equals(existing, categories, StringComparison.OrdinalIgnoreCase))
                {
                    GlobalLog.Log(GlobalLog.LogLevel.Warning, String.Format("Object factory registrations have different category lists: {0} <==> {1}.", existing, categories));
                }

                // The first registration wins; a later differing list is only warned about.
                return;
            }

            Directories[path] = categories;
        }

        public void LogObjectFactoryDirectories()
        {
            var lines = new List<String> { "Object Factory Directories" };
            lines.AddRange(Directories.Select(d => String.Format("{0} => {1}", d.Key, d.Value)));
            
            var message = String.Join(Environment.NewLine, lines);
            GlobalLog.Log(GlobalLog.LogLevel.Info, message);
        }

        public bool ConfigureObjectFactoryDirectories()
        {
            var result = true;

            GlobalLog.Log(GlobalLog.LogLevel.Info, "Configuring ObjectFactory in {0} directories.", Directories.Count);
            foreach (var entry in Directories)
            {
                // The non-short-circuiting &= still configures every directory after a failure.
                result &= ConfigureObjectFactoryInDirectory(entry.Key, entry.Value);
            }

            return result;
        }

        public bool ConfigureObjectFactoryInDirectory(String path, String categories)
        {
            var exitCode = 0;

            var categoryArgument = String.Empty;
            if (!String.IsNullOrWhiteSpace(categories))
            {
                // Whitespace-only categories add no argument.
                categoryArgument = String.Format("-categories:{0}", categories);
            }

            _utilities.RunExecutable("ObjectFactoryTools.exe", String.Format("configure {0}", categoryArgument), out exitCode, true, path);

            // Exit codes up to 1 count as success; for example, 2 fails.
            var result = exitCode <= 1;
            if (!result)
            {
                GlobalLog.Log(GlobalLog.LogLevel.Warning, "Could not generate ObjectFactory.config for directory: {0}", path);
            }

            return result;
        }
    }
}
