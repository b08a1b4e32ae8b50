/*
 * Unregisters and removes every installed VIP except those listed in the VipsToKeep argument. For
 * each removed VIP it runs vip.exe to unregister it, deletes its diagram .cfg file and matching
 * menu tree entries, then deletes its config folder. The file work goes through the
 * IInstallerAccess service, which comes from a DependencyManager that stays open for the whole
 * loop. Progress is reported after each VIP.
 */
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Cymevia.Common.DependencyManagement;
using ConfigurationManager.Business.Cymevia.Common.Services;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.FileHandles;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
	/// <summary>
	/// Defines the <see cref="VIPCleaner" />.
	/// </summary>
	public class VIPCleaner : WriterJobBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="VIPCleaner"/> class.
		/// </summary>
		/// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
		/// <param name="jobName">The jobName<see cref="string"/>.</param>
		/// <param name="arguments">The arguments<see cref="IList{Argument}"/>.</param>
		public VIPCleaner(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="VIPCleaner"/> class.
		/// </summary>
		/// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
		/// <param name="jobName">The jobName<see cref="string"/>.</param>
		public VIPCleaner(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
		{
		}

		#endregion Constructors

		#region Methods

		/// <summary>
		/// The Commit.
		/// </summary>
		/// <param name="archiveFilePath">The archiveFilePath<see cref="string"/>.</param>
		/// <param name="componentCollection">The componentCollection<see cref="ComponentCollection{Component}"/>.</param>
		/// <param name="cts">The cts<see cref="CancellationTokenSource"/>.</param>
		/// <returns>The <see cref="ErrorResponse"/>.</returns>
		public override ErrorResponse Commit(string archiveFilePath, ComponentCollection<Framework.SharedTypes.Classes.ConfigurationModel.Component> componentCollection, CancellationTokenSource cts)
		{
			NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_CLEANING_VIPS"), Name, string.Empty, string.Empty, this.Name);

			// With no arguments at all, the job only logs and reports success without touching any
			// VIP.
			if (this.Arguments == null)
			{
				return ErrorResponse.COMPLETED_SUCCESS;
			}

			// Single throws when the named argument is missing or appears more than once, and
			// Commit does not catch it, so the exception leaves this method.
			var locationConfigArg = Arguments.Single(p => p.Name.Equals("Location_Config"));
			var configDirectory = Path.Combine(this.InstallationPath, locationConfigArg.Value);

			var locationDiagramArg = Arguments.Single(p => p.Name.Equals("Location_Diagram"));
			var vipsToKeepArg = Arguments.Single(p => p.Name.Equals("VipsToKeep"));
			// The value is split on commas with exact, case-sensitive matching, so "A,B" keeps A
			// and B, while "A, B" keeps A and " B".
			var vipsToKeep = vipsToKeepArg != null ? vipsToKeepArg.Value.Split(',') : new string[] { "" };
			var diagramDirectory = Path.Combine(this.InstallationPath, locationDiagramArg.Value);

			using (DependencyManager dependencyManager = new DependencyManager(ProductIdentifier.InstalledProductVersion))
			{
				IInstallerAccess installerService = dependencyManager.GetService<IInstallerAccess>();
				string vipFilePath = Path.Combine(this.InstallationPath, "system\\bin\\vip.exe");

				IEnumerable<string> vips = EnterpriseUtilities.GetVIPInfo(false);

				int count = 0;
				// A VIP is cleaned only if it equals none of the kept names.
				foreach (var vip in vips.Where(v => !vipsToKeep.Any(vtk => vtk == v)))
				{
					// The return value is not examined, so the file and folder cleanup below runs
					// whatever the unregistration returned.
					installerService.RunExecutableWithReturn(vipFilePath, "-Unregserver -N" + vip);

					string fileToMatchAgainst = string.Format("{0}.cfg", vip);

					// Menu tree entries named after the VIP are deleted only when its diagram .cfg
					// file existed.
					if (installerService.FileExists(diagramDirectory, fileToMatchAgainst))
					{
						installerService.DeleteFiles(diagramDirectory, fileToMatchAgainst);

						var menuTreeLocation = Path.Combine(this.InstallationPath, "config\\trees");
						var fileToMatch = vip;
						installerService.DeleteFiles(menuTreeLocation, fileToMatch);
					}

					string vipConfigFolder = Path.Combine(configDirectory, vip);
					if (installerService.FolderExists(vipConfigFolder))
					{
						installerService.DeleteFolder(vipConfigFolder);
					}

					count++;
					// The total is every VIP from GetVIPInfo, including kept ones, so with 5 VIPs
					// and 2 kept the reports end at 3 of 5.
					NotificationHelper.NotifyStatus(Name, ResXLocalization.GetString("CLEANING"), vip, count, vips.Count(), cts);
				}
			}

			// The DependencyManager has already been disposed when the using block ended.
			return ErrorResponse.COMPLETED_SUCCESS;
		}
		#endregion Methods
	}
}
