using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Extensions;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
	/// <summary>
	/// Defines the <see cref="DataSourceSignatureWriter" />.
	/// </summary>
	public class DataSourceSignatureWriter : WriterJobBase
	{
		public const string c_add_datasource_driver_signature = "SELECT [Signature] FROM ApplicationModules.DataSourceBus.DataSource where [FamilyName] = '@dsdFamilyName'";

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceSignatureWriter"/> class.
		/// </summary>
		/// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
		/// <param name="jobName">The jobName<see cref="string"/>.</param>
		/// <param name="arguments">The arguments<see cref="IList{Argument}"/>.</param>
		public DataSourceSignatureWriter(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceSignatureWriter"/> class.
		/// </summary>
		/// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
		/// <param name="jobName">The jobName<see cref="string"/>.</param>
		public DataSourceSignatureWriter(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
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
			NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_UPDATING_DATA_SOURCE_SIG"), Name, string.Empty, string.Empty, Name);

			string database = this.Arguments.GetArgumentValue("Database");
			string fileName = this.Arguments.GetArgumentValue("Filename");
			string dsdFamilyName = this.Arguments.GetArgumentValue("DsdFamilyName");

			try
			{
				// The config file is always taken from Applications\bin under the install root,
				// whatever the Database argument is.
				string filePath = Path.Combine(EnterpriseUtilities.GetInstallRoot(), @"Applications\bin");
				SetDSDSignature(filePath, fileName, dsdFamilyName, database);
			}
			catch (Exception ex)
			{
				// Any failure, including a missing file or a missing key, comes back as an error
				// result and is not thrown.
				return NotificationHelper.NotifyError(ex.Message, this.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
			}

			return ErrorResponse.COMPLETED_SUCCESS;
		}

		/// <summary>
		/// The SetDSDSignature.
		/// </summary>
		/// <param name="filePath">The filePath<see cref="string"/>.</param>
		/// <param name="fileName">The fileName<see cref="string"/>.</param>
		/// <param name="dsdFamilyName">The dsdFamilyName<see cref="string"/>.</param>
		/// <param name="dbName">The dbName<see cref="string"/>.</param>
		private void SetDSDSignature(string filePath, string fileName, string dsdFamilyName, string dbName)
		{
			// A blank or missing Filename argument makes the job a no-op that still succeeds.
			if (string.IsNullOrWhiteSpace(fileName)) return;

			string dataSourceDriverSignature = "";
			SqlHelper sqlhelper = new SqlHelper(EnterpriseUtilities.GetConnectionString(dbName));
			// A null family name becomes empty, and quotes are doubled so that the name stays
			// inside the literal.
			var get_dsd_signature_query = c_add_datasource_driver_signature.Replace("@dsdFamilyName", (dsdFamilyName ?? string.Empty).Replace("'", "''"));
			var result = sqlhelper.ExecuteScalar(get_dsd_signature_query, dbName);

			// When there is no matching row or the value is not a GUID, an empty string is
			// written. This overwrites any existing value.
			if (Guid.TryParse(result, out var guid))
			{
				// The output is in the hyphenated lowercase form, for example
				// "0f8fad5b-d9cb-469f-a165-70867728950e".
				dataSourceDriverSignature = guid.ToString();
			}

			SetConfigFileValue("DataSourceSignature", dataSourceDriverSignature, filePath, fileName);
		}

		/// <summary>
		/// The SetConfigFileValue.
		/// </summary>
		/// <param name="key">The key<see cref="string"/>.</param>
		/// <param name="value">The value<see cref="string"/>.</param>
		/// <param name="filePath">The filePath<see cref="string"/>.</param>
		/// <param name="fileName">The fileName<see cref="string"/>.</param>
		private void SetConfigFileValue(string key, string value, string filePath, string fileName)
		{
			ExeConfigurationFileMap map = new ExeConfigurationFileMap()
			{
				ExeConfigFilename = Path.Combine(filePath, fileName)
			};
			// ConfigurationUserLevel.None opens the mapped file itself, without merging in any
			// user-level settings.
			Configuration configuration = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(map, ConfigurationUserLevel.None);
			// The key must already exist in appSettings. Otherwise the indexer returns null and
			// the assignment throws.
			configuration.AppSettings.Settings[key].Value = value;
			configuration.Save();
		}

		#endregion Methods
	}
}
