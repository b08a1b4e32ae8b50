namespace ConfigurationManager.Business.Cymevia.Common.Services
{
    /// <summary>
    /// Obtained through DependencyManager.GetService and run inside the child domain, so file paths
    /// and executables are resolved by the child domain's process. Paths relative to the working
    /// directory depend on the process, not on the caller's code.
    /// </summary>
    public interface IInstallerAccess : ICymeviaService
    {
        #region IInstallerAccess Members

        string TryReadFile(string fileName);

        bool FileExists(string sourcePath, string sourceFile);
        bool FolderExists(string directory);

        bool IsServiceRunning(string serviceName);

        string DeleteFiles(string filePath, string fileName);

        bool DeleteFolder(string destPath);

        string GetMachineName();

        bool RegisterVipServices(string servicesPath, string machineName, string execPath);

        void ExecuteBroker(string jobName, string brokerFileName, string globalPropertyFilePath);

        /// <summary>
        /// For executing a command that we want to wait on until it's done (i.e. broker), and
        /// we are interested in the exit code of the executable.
        /// </summary>
        /// <param name="cmd">The executable to run, including path if necessary</param>
        /// <param name="args">The command line arguments, if any</param>
        /// <param name="failExitCodeAbove">Specify the value of exit code that should be considered a failure.  Exit codes below are considered success.</param>
        /// <returns>Whether the command's exit code was less than or equal to failExitCodeAbove</returns>
        bool RunExecutableWithExitCode(string cmd, string args, int failExitCodeAbove);

        /// <summary>
        /// For executing a command that will not return.  It will be killed when installer ends.
        /// Dont't do this if it can cause a background service to fail to create a system object
        /// because we will kill the process if we don't set the working directory! 
        /// </summary>
        /// <param name="cmd">The executable to run, including path if necessary</param>
        /// <param name="args">The command line arguments, if any</param>
        /// <returns>Whether the command started successfully.  There is no parameter for checking the command failure because the command may require stopping the service!  
        /// We have no way of knowing that the returned exit code is from our cmd or ExtSysMgrService!
        /// </returns>

        bool RunExecutableWithReturn(string cmd, string args);

        #endregion
    }
}
