/*
 * Runs external commands with hidden windows, captures their standard output and standard error,
 * and judges success either from the exit code or from error words in the text. Every public
 * method funnels into the internal RunExecutable, which returns the combined output and the exit
 * code. The callers differ only in how they judge that result and whether each output line is
 * logged as it arrives. WriteToLog and HasError classify text by searching for the words Error,
 * Fail and Exception.
 */
using System.Diagnostics;
using ConfigurationManager.Framework.SharedTypes.Log;
using System;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using Ionic.Zip;
using System.Text;
using ConfigurationManager.Framework.SharedTypes.Enums;
using System.Runtime.Serialization.Formatters.Binary;

namespace ConfigurationManager.Business.Utilities
{
    //holds methods that are used as repetitive item executions
    public class ProcessHelper
    {       
        /// <summary>
        /// Judges success from the text only, never from the exit code: any occurrence of Error,
        /// Fail or Exception in the combined output makes the result false. If starting the process
        /// throws, the returned exception text contains "Exception", so that case also yields
        /// false.
        /// </summary>
        public bool RunExecutableWithReturn(string cmd, string args)
        {
            var output = RunExecutable(cmd, args);
            if (HasError(output.ToUpperInvariant()))
            {
                Logger.Instance.Write(string.Format("RunExecutableWithReturn recieved an error from command {0} {1}", cmd, args), Framework.SharedTypes.Enums.LogType.Actionable);               
                return false;
            }
            return true;            
        }

        public string RunExecutable(string cmd, string args) 
        {
            int exitCode;
            return RunExecutable(cmd, args, out exitCode);
        }


        /// <summary>
        /// Success means exitCode &lt;= failExitCodeAbove; with a threshold of 7, exit code 3
        /// succeeds and 8 fails. If the process never started, exitCode stays Int32.MaxValue and
        /// the call fails for any lower threshold.
        /// </summary>
        public bool RunExecutableWithExitCode(string cmd, string args, int failExitCodeAbove) 
        {
            int exitCode;
            RunExecutable(cmd, args,out exitCode);
            string finishMessage = String.Format("Command '{0}' finished with exit code: {1}", cmd, exitCode);
            bool success = exitCode <= failExitCodeAbove;
            Logger.Instance.Write(finishMessage, success ? LogType.Information : LogType.Actionable);
            return success;
        }

        /// <summary>
        /// Judges success the same way as RunExecutableWithExitCode, but output lines are not
        /// logged as they arrive; only the finish message is written.
        /// </summary>
        public bool RunExecutableWithExitCodeNoOutputLogging(string cmd, string args, int failExitCodeAbove)
        {
            int exitCode;
            RunExecutable(cmd, args, out exitCode, false);
            string finishMessage = String.Format("Command '{0}' finished with exit code: {1}", cmd, exitCode);
            bool success = exitCode <= failExitCodeAbove;
            Logger.Instance.Write(finishMessage, success ? LogType.Information : LogType.Actionable);
            return success;
        }

        internal string RunExecutable(string cmd, string args, out int exitCode, bool writeOutputToSetupLog = true) 
        {
            // Preset so that a process that fails to start reports the largest possible code
            // instead of zero.
            exitCode = Int32.MaxValue;

            //TRIM THE STRINGS
            cmd = cmd.Trim();
            args = args.Trim();

            //EXPAND STRINGS (ENVIRONMENT VARIABLES ETC.)
            cmd = Environment.ExpandEnvironmentVariables(cmd);
            // Environment variables in both the command and the arguments are expanded after
            // trimming, so %VAR% references are resolved before the process starts.
            args = Environment.ExpandEnvironmentVariables(args);

            string result;
            try
            {
                using (Process p = new Process())
                {
                    // Stream redirection requires UseShellExecute to be off, and both streams are
                    // redirected so nothing goes to a console.
                    p.StartInfo.UseShellExecute = false;
                    p.StartInfo.RedirectStandardOutput = true;
                    p.StartInfo.RedirectStandardError = true;
                    p.StartInfo.CreateNoWindow = true;

                    p.StartInfo.FileName = cmd;
                    p.StartInfo.Arguments = args;

                    //RUN THE EXCUTABLE
                    p.Start();

                    //READ THE OUTPUT
                    StringBuilder sb = new StringBuilder();

                    // Standard output is read asynchronously through this handler while standard
                    // error is read synchronously below. Reading both pipes synchronously one
                    // after the other can stall when the child fills the pipe that is not being
                    // read.
                    p.OutputDataReceived += (sender, dataReceivedArgs) =>
                    {
                        // A null Data marks the end of the output stream; it is not appended, and
                        // WriteToLog ignores it.
                        if (dataReceivedArgs.Data != null)
                        {
                            sb.AppendLine(dataReceivedArgs.Data);
                        }
                        if (writeOutputToSetupLog)
                        {
                            WriteToLog(dataReceivedArgs.Data);
                        }
                    };
                    p.BeginOutputReadLine();
                    string errOut = p.StandardError.ReadToEnd();
                    // The parameterless WaitForExit also waits for the asynchronous output handler
                    // to finish, so sb holds every stdout line before stderr is added.
                    p.WaitForExit();

                    exitCode = p.ExitCode;
                    // The result is laid out as the stdout lines, then an empty line, then all of
                    // stderr.
                    sb.AppendLine();
                    sb.AppendLine(errOut);
                    result = sb.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Write(string.Format("RunExecutable encountered a problem running process for command {0} {1}.", cmd, args), LogType.Actionable);
                // Returns the exception text in place of the output, and exitCode keeps its preset
                // value.
                return ex.ToString();
            }

            return result;
        }

        internal void WriteToLog(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                LogType logType = HasError(data) ? LogType.Actionable : LogType.Information;
                Logger.Instance.Write(data, logType);
            }
        }

        /// <summary>
        /// Case-insensitive substring search, so text such as "Failed" or "0 errors" also counts as
        /// an error; empty text has no error.
        /// </summary>
        private bool HasError(string data)
        {
            bool hasError = true;
            if ((data.IndexOf("Error", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
                &&
                (data.IndexOf("Fail", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
                &&
                 (data.IndexOf("Exception", 0, StringComparison.CurrentCultureIgnoreCase) < 0)
                )
            {
                hasError = false;
            }
            return hasError;
        }
    }
}
