/*
 * Checks the shipped program against its resources and settings. The first test gathers every
 * resource key the program may look up. Keys come from ResXKeyConstants and from scanning the
 * source tree's .cs and .xaml files with four patterns, and each must have non-empty text in the
 * embedded resources. The second test reads the .config beside the assembly. It loads each
 * business type named there from the program folder, then checks it against its interface and for
 * a public parameterless constructor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Localization;
using Xunit;

namespace ConfigurationManager.Tests.Ui
{
    /// <summary>
    /// The program's resources and settings as shipped in the program folder.
    /// </summary>
    public class UiResourcesAndSettingsTests
    {
        /// <summary>
        /// Any type from the program assembly locates it. Its Location gives the program folder
        /// used by both tests and by FindRepositoryRoot.
        /// </summary>
        private static readonly Assembly Program = typeof(ResXKeyConstants).Assembly;

        [Fact]
        public void EveryKeyTheProgramLooksUp_HasATextInTheEmbeddedResources()
        {
            var resources = new ResourceManager("ConfigurationManager.Languages.ConfigurationManagerResources", Program);
            string source = Path.Combine(FindRepositoryRoot(), "ConfigurationManager", "src");
            var patterns = new[]
            {
                new Regex(@"GetString\(([^()]*(?:\(\)[^()]*)?)\)"),     // literal keys, also inside ?: choices
                new Regex(@"\{loc:ResX (\w+)\}"),                        // XAML labels
                new Regex(@"Disable\(\w+, ""(\w+)""\)"),                 // UiStateManager reasons
                new Regex(@"ConfigurationManagerResources\.(\w+)"),      // Designer properties
            };

            // Starts from the value of every public field of ResXKeyConstants, read as static
            // strings.
            var keys = new HashSet<string>(typeof(ResXKeyConstants).GetFields().Select(f => (string)f.GetValue(null)));
            foreach (string file in Directory.GetFiles(source, "*.*", SearchOption.AllDirectories)
                         .Where(f => (f.EndsWith(".cs") || f.EndsWith(".xaml")) && !f.EndsWith(".Designer.cs")))
            {
                string text = File.ReadAllText(file);
                // XAML files use only the loc:ResX pattern, and code files use the other three.
                foreach (Regex pattern in file.EndsWith(".xaml") ? patterns.Skip(1).Take(1) : patterns.Where((p, i) => i != 1))
                {
                    foreach (Match match in pattern.Matches(text))
                    {
                        // Group 1 is the argument text. A GetString argument may contain one pair
                        // of empty parentheses, so GetString(x ? "A" : "B") yields x ? "A" : "B".
                        string found = match.Groups[1].Value;
                        // Every quoted identifier inside the argument counts as a key, so both
                        // branches of a ?: choice are collected.
                        foreach (Match literal in Regex.Matches(found, "\"(\\w+)\""))
                        {
                            keys.Add(literal.Groups[1].Value);
                        }
                        // A bare identifier is itself taken as a key, except for the variable and
                        // property names that pass a key along rather than being one.
                        if (Regex.IsMatch(found, @"^\w+$") && found != "ResourceManager" && found != "key" && found != "Key" && found != "reasonKey")
                        {
                            keys.Add(found);
                        }
                    }
                }
            }

            // Guards the scan itself: if the patterns stopped matching, this key would be missing
            // and the check below could not pass vacuously.
            Assert.Contains("WELCOME_TEXT_UPGRADEADVISOR", keys);
            // A key counts as missing when the lookup gives null or an empty text.
            var missing = keys.Where(k => string.IsNullOrEmpty(resources.GetString(k))).ToList();
            Assert.Empty(missing);
        }

        [Fact]
        public void EveryBusinessTypeNamedInAppConfig_LoadsFromTheProgramFolder_AndImplementsItsInterface()
        {
            string programFolder = Path.GetDirectoryName(Program.Location);
            // The config sits beside the assembly, named after the assembly file with .config
            // appended.
            var config = XDocument.Load(Program.Location + ".config");
            var settings = config.Descendants("ConfigurationManager.Properties.Settings").Single().Elements("setting")
                                 .ToDictionary(s => (string)s.Attribute("name"), s => s.Element("value").Value.Trim());
            var interfaces = new Dictionary<string, Type>
            {
                { "BusinessCore", typeof(IConfigurationManager) },
                { "BusinessAttachment", typeof(IAttachment) },
                { "BusinessNotes", typeof(INotes) },
                { "BusinessUpgradeAdvisor", typeof(IUpgradeAdvisor) },
                { "BusinessSystemStatus", typeof(IProductSystemStatus) },
            };

            // The config must name exactly these five settings, no more and no fewer.
            Assert.Equal(interfaces.Keys.OrderBy(k => k), settings.Keys.OrderBy(k => k));
            foreach (var setting in settings)
            {
                // Each value holds a type name, then an assembly name. The assembly name gets .dll
                // appended and is loaded from the program folder.
                string[] parts = setting.Value.Split(',');
                Assembly assembly = Assembly.LoadFrom(Path.Combine(programFolder, parts[1].Trim() + ".dll"));
                // throwOnError makes a missing type fail with an exception instead of returning
                // null.
                Type type = assembly.GetType(parts[0].Trim(), throwOnError: true);
                Assert.True(interfaces[setting.Key].IsAssignableFrom(type), setting.Key);
                Assert.NotNull(type.GetConstructor(Type.EmptyTypes));
            }
            // The ArchivesFolder appSettings entry must appear exactly once and hold a non-empty
            // value.
            Assert.False(string.IsNullOrEmpty(config.Descendants("add").Single(a => (string)a.Attribute("key") == "ArchivesFolder").Attribute("value").Value));
        }

        private static string FindRepositoryRoot()
        {
            var directory = new DirectoryInfo(Path.GetDirectoryName(Program.Location));
            // Walks up from the program folder until it finds a directory holding a
            // ConfigurationManager subfolder. Null means the walk reached the root without finding
            // one, and the assertion below fails.
            while (directory != null && !Directory.Exists(Path.Combine(directory.FullName, "ConfigurationManager")))
            {
                directory = directory.Parent;
            }
            Assert.NotNull(directory);
            return directory.FullName;
        }
    }
}
