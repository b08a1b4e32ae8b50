using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Constants;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Extensions;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using Microsoft.SqlServer.Management.Smo;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
	/// <summary>
	/// Defines the <see cref="DatabaseLoginWriter" />.
	/// </summary>
	public class DatabaseLoginWriter : WriterJobBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DatabaseLoginWriter"/> class.
		/// </summary>
		/// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
		/// <param name="jobName">The jobName<see cref="string"/>.</param>
		/// <param name="arguments">The arguments<see cref="IList{Argument}"/>.</param>
		public DatabaseLoginWriter(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DatabaseLoginWriter"/> class.
		/// </summary>
		/// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
		/// <param name="jobName">The jobName<see cref="string"/>.</param>
		public DatabaseLoginWriter(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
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
			NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_EXECUTING_SCRIPTS"), Name, string.Empty, string.Empty, this.Name);
			// The Database argument picks both the connection string and the target passed to the
			// script runner.
			string database = this.Arguments.GetArgumentValue("Database");
			string scriptName = this.Arguments.GetArgumentValue("ScriptFile");
			string sqlScriptPath = this.GetScriptLocation(scriptName);
			var strError = string.Empty;
			
			try
			{
				List<Tuple<string, string>> scriptArguments = new List<Tuple<string, string>>();
				// The server name is looked up before the script runs, so the placeholder is
				// filled in first.
				SetServerNameArgument(scriptArguments);
				
				SqlHelper sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString(database));
				// Each "<SERVER_NAME>" token in the script is replaced with the machine name
				// before it is executed against the chosen database.
				sqlHelper.ExecuteSQLScript(sqlScriptPath, scriptArguments, database);
			}
			catch (SmoException ex)
			{
				// SMO failures and all other exceptions are reported the same way, as an
				// unhandled-exception error result, instead of being thrown.
				return NotificationHelper.NotifyError(ex.Message, this.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
			}
			catch (Exception ex)
			{
				return NotificationHelper.NotifyError(ex.Message, this.Name, string.Empty, Constants.UNHANDLED_EXCEPTION, GetType().ToString());
			}

			if (!string.IsNullOrEmpty(strError))
			{
				return NotificationHelper.NotifyError(strError, this.Name, string.Empty, "", GetType().ToString());
			}

			return ErrorResponse.COMPLETED_SUCCESS;
		}

		/// <summary>
		/// The SetServerNameArgument.
		/// </summary>
		/// <param name="scriptArguments">The scriptArguments<see cref="List{Tuple{string, string}}"/>.</param>
		private void SetServerNameArgument(List<Tuple<string, string>> scriptArguments)
		{
			// The machine name always comes from the ION_Network connection, whatever database the
			// script targets.
			SqlHelper sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
			// SERVERPROPERTY returns one row, so the first cell holds the name.
			var serverName = sqlHelper.ExecuteQuery("SELECT(SERVERPROPERTY('MachineName'))", "ION_Network").Rows[0][0].ToString();
			scriptArguments.Add(new Tuple<string, string>("<SERVER_NAME>", serverName));
		}

		#endregion Methods
	}
}
