/*
 * Runs a configuration generator inside a separate application domain rooted at the target folder.
 * The inputs are placed in that domain as named data slots, an instance of the wrapper type from
 * the Framework assembly is created there, and a boolean is then read back from the Result slot.
 * Every failure, from an empty path to a missing assembly or type, is logged and reported as false
 * rather than thrown.
 */
using System;
using System.IO;

namespace Installer.InstallTools
{
    /// <summary>
    /// Tools for generating the object factory configuration
    /// </summary>
    public class ObjectFactoryTools
    {
        /// <summary>
        /// The parameter names below are the keys that SetData and GetData use in the child domain,
        /// and data passes between the domains only under these exact names.
        /// </summary>
        private const string FrameworkAssemblyName = "Framework";
        private const string ApplicationName = "ObjectFactoryWrapper";
        private const string ObjectFactoryWrapperClassName = "Framework.Common.Factory.Support.ObjectFactoryWrapper";
        private const string TargetDirectoryPathParameterName = "TargetDirectoryPath";
        private const string OrderedCategoriesParameterName = "OrderedCategories";
        private const string OutputToConsoleParameterName = "OutputToConsole";
        private const string ResultParameterName = "Result";

        /// <summary>
        /// Using a target directory path and a comma separated list of categories, run the object factory
        /// to create a configuration file in the target directory folder made up by those categories.
        /// </summary>
        /// <param name="targetDirectoryPath"> Output directory path</param>
        /// <param name="categories">list of category</param>
        /// <returns> returns true or false depends on ObjectFactoryWrapper class method call</returns>
        public bool GenerateObjectFactoryConfiguration(string targetDirectoryPath, string categories)
        {
            if (string.IsNullOrEmpty(targetDirectoryPath))
            {
                Installer.InstallerUtil.GlobalLog.LogError("Object Factory Tools GenerateObjectFactoryConfiguration was passed an empty target directory path.");
                return false;
            }

            try
            {
                AppDomainSetup setup = new AppDomainSetup();
                // Setting ApplicationBase to the target folder makes the child domain resolve the
                // Framework assembly from that folder, so a folder without it ends in the
                // FileNotFoundException branch.
                setup.ApplicationBase = targetDirectoryPath;
                setup.ApplicationName = ApplicationName;
                AppDomainSetup domainSetup = setup;
                AppDomain domain = AppDomain.CreateDomain(ApplicationName, AppDomain.CurrentDomain.Evidence, domainSetup);
                if (domain == null)
                {
                    Installer.InstallerUtil.GlobalLog.LogError("ObjectFactoryTools was unable to create App Domain in folder: {0}", targetDirectoryPath);
                    return false;
                }

                domain.SetData(TargetDirectoryPathParameterName, targetDirectoryPath);
                domain.SetData(OrderedCategoriesParameterName, ExtractOrderedCategories(categories));
                domain.SetData(OutputToConsoleParameterName, false);

                // The Result slot is read right after construction, so the outcome has to be
                // stored while the instance is being created.
                domain.CreateInstance(FrameworkAssemblyName, ObjectFactoryWrapperClassName);
                var result = domain.GetData(ResultParameterName);
                // A null Result means nothing was stored; checking it first keeps the bool cast
                // below from throwing.
                if (result == null)
                {
                    Installer.InstallerUtil.GlobalLog.LogError("ObjectFactoryTools.GenerateObjectFactoryConfiguration was unable to retrieve a result from the configuration generation process.");
                    return false;
                }
                var success = (bool)domain.GetData(ResultParameterName);
                if (!success)
                {
                    Installer.InstallerUtil.GlobalLog.LogError("ObjectFactoryTools.GenerateObjectFactoryConfiguration call to AppDomain returned error.");
                }
                return success;
            }
            catch (FileNotFoundException ex)
            {
                Installer.InstallerUtil.GlobalLog.LogError(ex, "ObjectFactoryTools.GenerateObjectFactoryConfiguration was unable to find assembly {0} in folder {1}", FrameworkAssemblyName, targetDirectoryPath);
            }
            catch (TypeLoadException ex)
            {
                Installer.InstallerUtil.GlobalLog.LogError(ex, "ObjectFactoryTools.GenerateObjectFactoryConfiguration was unable  to find the class '{0}' in the assembly '{1}'.", ObjectFactoryWrapperClassName, FrameworkAssemblyName);
            }
            catch (Exception ex)
            {
                Installer.InstallerUtil.GlobalLog.LogError(ex, "ObjectFactoryTools.GenerateObjectFactoryConfiguration encountered an error.");      
            }

            return false;
        }

        /// <summary>
        /// Converts string (concatenat with ',')to array of string.
        /// </summary>
        /// <param name="categories"> string of object categories </param>
        /// <returns>array of string</returns>
        private static string[] ExtractOrderedCategories(string categories)
        {
            // Splits on commas and drops empty pieces but keeps their order and any surrounding
            // spaces: "a,,b," gives ["a","b"] and "a, b" gives ["a"," b"]; a null string throws,
            // and the caller's general catch turns that into false.
            return categories.Split(new string[] { ",", }, StringSplitOptions.RemoveEmptyEntries);
        }
        
    }
}
