/*
 * Runs ExecuteBroker first on a broker file holding three steps in two groups, then on a path that
 * does not exist, and collects every notification. Status notifications count the steps across
 * both groups, from 1/3 to 3/3, using a step's UIName when it has one. Each step also raises an
 * error, and the missing file raises one more error naming its path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ConfigurationManager.Business.Cymevia.Common.Events;
using ConfigurationManager.Business.Cymevia.Services;
using Microsoft.Win32;
using Xunit;

namespace ConfigurationManager.Tests.Cymevia
{
    /// <summary>
    /// 011's InstallerAccess runs a broker file's requests through ConfigurationManagerRequest on
    /// the installer-engine stand-in, which runs no method.
    /// </summary>
    public class InstallerAccessBrokerTests
    {
        [Fact]
        public void ExecuteBroker_CountsEveryStepAndReportsEachUnrunnableMethodAsAnError()
        {
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "Broker." + Guid.NewGuid().ToString("N"))).FullName;
            string broker = Path.Combine(folder, "Broker.xml");
            string globals = Path.Combine(folder, "InstallGlobal.xml");
            // Only StepA has a UIName, so its status shows "Step A" while the others show their
            // element names.
            File.WriteAllText(broker, "<Broker><First><Method><StepA UIName=\"Step A\" /><StepB /></Method></First>" +
                                      "<Second><Method><StepC /></Method></Second></Broker>");
            File.WriteAllText(globals, "<InstallGlobal globalSetupType=\"Upgrade\" />");
            // The global property export reads the processor architecture from the machine's registry
            // (HKLM\SYSTEM, which Mono's emulated registry lacks: stood up here and removed again).
            bool seeded = Registry.LocalMachine.OpenSubKey("SYSTEM") == null;
            // The SYSTEM key is deleted afterwards only if this test created it.
            if (seeded)
            {
                using (RegistryKey environment = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Control\Session Manager\Environment"))
                {
                    environment.SetValue("PROCESSOR_ARCHITECTURE", "AMD64");
                }
            }
            var notes = new List<NotificationArgs>();
            var installer = new InstallerAccess();
            // The handler stores notifications in the order they are raised, which the asserts
            // rely on.
            installer.SendNotification += (sender, args) => notes.Add(args);

            try
            {
                installer.ExecuteBroker("Run Broker", broker, globals);
                installer.ExecuteBroker("Run Broker", Path.Combine(folder, "Missing.xml"), globals);
            }
            finally
            {
                // Cleanup is in finally so it runs even if ExecuteBroker throws, and the asserts
                // come only after it.
                Directory.Delete(folder, true);
                if (seeded) Registry.LocalMachine.DeleteSubKeyTree("SYSTEM", false);
            }

            Assert.Equal(new[] { "Step A 1/3", "StepB 2/3", "StepC 3/3" },
                         notes.Where(n => n.Type == NotificationType.Status)
                              .Select(n => n.Action + " " + n.CurrentCount + "/" + n.TotalItems));
            var errors = notes.Where(n => n.Type == NotificationType.Error).ToList();
            Assert.Equal(4, errors.Count);
            // Splitting on spaces and carriage returns, the fourth token of each of the first
            // three errors is the step name.
            Assert.Equal(new[] { "StepA", "StepB", "StepC" }, errors.Take(3).Select(e => e.ErrorMsg.Split(' ', '\r')[3]));
            // The error for the missing broker file carries that file's path as its ItemName.
            Assert.Equal(Path.Combine(folder, "Missing.xml"), errors[3].ItemName);
        }
    }
}
