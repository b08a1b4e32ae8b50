using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Cymevia.Services.InstallerSupport;
using Installer.InstallTools;
using Installer.InstallerUtil;
using Interop.PMLProductInfo;

namespace ConfigurationManager.Business.Cymevia.Services
{
    /// <summary>
    /// File, service and process work on the installed product's machine, done with the
    /// installer's own tools.
    /// </summary>
    public class InstallerAccess : CymeviaService, IInstallerAccess
    {
        private const string DefaultVipFormat = "VIP.{0}";
        private const string RegisterVipArguments = "-Regserver -N";

        /// <summary>
        /// Reads the whole file, retrying while another process holds it locked.
        /// </summary>
        public string TryReadFile(string fileName)
        {
            return CommonClass.TryReadFile(fileName);
        }

        public bool FileExists(string sourcePath, string sourceFile)
        {
            return new WinUtilities().FileExists(sourcePath, sourceFile);
        }

        public bool FolderExists(string directory)
        {
            return Directory.Exists(directory);
        }

        /// <summary>
        /// False for a stopped service and for one that does not exist.
        /// </summary>
        public bool IsServiceRunning(string serviceName)
        {
            return new WinUtilities().IsServiceRunning(serviceName);
        }

        /// <summary>
        /// Deletes the files in filePath that match fileName, which may hold the wildcards * and ?.
        /// </summary>
        /// <returns>Empty when every matching file was deleted (or none matched), else the reason
        /// the deletion stopped.</returns>
        public string DeleteFiles(string filePath, string fileName)
        {
            try
            {
                foreach (var file in Directory.GetFiles(filePath, fileName))
                {
                    File.Delete(file);
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                GlobalLog.LogError(ex, "Could not delete {0} in {1}.", fileName, filePath);
                return ex.Message;
            }
        }

        /// <summary>
        /// Deletes the folder with everything in it.
        /// </summary>
        public bool DeleteFolder(string destPath)
        {
            try
            {
                Directory.Delete(destPath, true);
                return true;
            }
            catch (Exception ex)
            {
                GlobalLog.LogError(ex, "Could not delete the folder {0}.", destPath);
                return false;
            }
        }

        /// <summary>
        /// The machine the product is installed to, as the product records it (the name the
        /// default VIP is named after, "VIP.machine").
        /// </summary>
        public string GetMachineName()
        {
            return new ProductInfoClass().NOMMachineName;
        }

        /// <summary>
        /// Each VIP has its own folder under servicesPath. The default VIP ("VIP.machineName") is the
        /// product's own service; every other one is registered with "vip.exe -Regserver -Nname",
        /// the counterpart of the "-Unregserver -Nname" that removes it.
        /// </summary>
        /// <returns>Whether every VIP was registered.</returns>
        public bool RegisterVipServices(string servicesPath, string machineName, string execPath)
        {
            var utilities = new WinUtilities();
            var defaultVip = string.Format(DefaultVipFormat, machineName);
            var registered = true;
            foreach (var folder in Directory.GetDirectories(servicesPath))
            {
                var vip = Path.GetFileName(folder);
                if (string.Equals(vip, defaultVip, StringComparison.OrdinalIgnoreCase))
                    continue;

                if (!utilities.RunExecutableWithExitCode(execPath, RegisterVipArguments + vip, 0))
                {
                    GlobalLog.LogError("Could not register the VIP service {0}.", vip);
                    registered = false;
                }
            }
            return registered;
        }

        /// <summary>
        /// Loads the installation's global properties into a GlobalPropertyStore (the file holds its
        /// encrypted export) and runs every request of the broker file, each element with a Method
        /// child, through ConfigurationManagerRequest, with this service as the parent that receives
        /// status and errors. The requests share the store's exported global element, naming the
        /// broker file, as their client request, and one step count over the whole broker. A relative
        /// broker file name is taken from the program folder. A broker or global property file that
        /// cannot be read is notified as an error, and nothing runs.
        /// </summary>
        public void ExecuteBroker(string jobName, string brokerFileName, string globalPropertyFilePath)
        {
            XElement broker;
            XElement clientRequest;
            try
            {
                broker = XElement.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, brokerFileName));
                clientRequest = new GlobalPropertyStore(XElement.Load(globalPropertyFilePath), true).GlobalElement;
                if (clientRequest == null)
                    throw new InvalidDataException("the global properties could not be exported (see the installer log).");
                clientRequest.SetAttributeValue("FileName", brokerFileName);
            }
            catch (Exception ex)
            {
                NotifyError(string.Format("The broker {0} cannot run: {1}", brokerFileName, ex.Message),
                            jobName, brokerFileName, string.Empty, "InstallerAccess");
                return;
            }

            var requests = broker.DescendantsAndSelf().Where(e => e.Element("Method") != null).ToList();
            var totalMethods = requests.Sum(r => r.Element("Method").Elements().Count());
            var executedMethods = 0;
            for (var i = 0; i < requests.Count; i++)
            {
                var request = new ConfigurationManagerRequest(this, jobName, requests[i], clientRequest, i, executedMethods, totalMethods);
                request.DoJob();
                executedMethods = request.ExecutedFunctions;
            }
        }

        public bool RunExecutableWithExitCode(string cmd, string args, int failExitCodeAbove)
        {
            return new WinUtilities().RunExecutableWithExitCode(cmd, args, failExitCodeAbove);
        }

        /// <summary>
        /// Starts the command without waiting for it, in the executable's own folder so that a
        /// service it starts keeps a working directory.
        /// </summary>
        /// <returns>Whether the command started.</returns>
        public bool RunExecutableWithReturn(string cmd, string args)
        {
            try
            {
                int exitCode;
                return new WinUtilities().RunExecutable(cmd, args, out exitCode, false, Path.GetDirectoryName(cmd));
            }
            catch (Exception ex)
            {
                GlobalLog.LogError(ex, "Could not start {0} {1}.", cmd, args);
                return false;
            }
        }
    }
}
