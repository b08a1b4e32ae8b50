using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;

namespace ConfigurationManager.Product.Business.Jobs.Writers
{
	/// <summary>
	/// Defines the <see cref="DashBoardWriter" />.
	/// </summary>
	public class DashBoardWriter : WriterJobBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="DashBoardWriter"/> class.
		/// </summary>
		/// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
		/// <param name="jobName">The jobName<see cref="string"/>.</param>
		/// <param name="arguments">The arguments<see cref="IList{Argument}"/>.</param>
		public DashBoardWriter(string jobNameSpace, string jobName, IList<Argument> arguments) : base(jobNameSpace, jobName, arguments)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DashBoardWriter"/> class.
		/// </summary>
		/// <param name="jobNameSpace">The jobNameSpace<see cref="string"/>.</param>
		/// <param name="jobName">The jobName<see cref="string"/>.</param>
		public DashBoardWriter(string jobNameSpace, string jobName) : base(jobNameSpace, jobName, null)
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
			NotificationHelper.WriteToLog(ResXLocalization.GetString("LOG_RESETTING_DASHBOARDS"), Name, string.Empty, string.Empty, this.Name);

			SqlHelper sqlHelper = new SqlHelper(EnterpriseUtilities.GetConnectionString("ApplicationModules"));

			// This one signature is applied to every dashboard row.
			var signature = sqlHelper.ExecuteScalar("SELECT Signature from DataSourceBus.DataSource", "ApplicationModules");
			// Column 0 is DashboardID and column 1 is CreatorId; the loop reads the columns by
			// position.
			DataTable dbData = sqlHelper.ExecuteQuery("Select DashboardID, CreatorId FROM Dashboard.Dashboard", "ApplicationModules");
			foreach (DataRow row in dbData.Rows)
			{
				string creatorData = row[1].ToString();
				// The old signature is the text before the first colon. With no colon, it is the
				// whole value.
				string oldsignature = creatorData.Split(':')[0];
				if (string.IsNullOrEmpty(oldsignature))
				{
					continue;
				}
				// Example: CreatorId "old:42" with signature "new" becomes "new:42". Replace
				// changes every occurrence of the old text in the value, not only the leading one.
				creatorData = creatorData.Replace(oldsignature, signature);
				// Single quotes are doubled so that values stay inside the SQL string literals.
				string updateCreatorQuery = string.Format("UPDATE Dashboard.Dashboard SET CreatorId = '{0}' WHERE DashboardId = '{1}'", creatorData.Replace("'", "''"), row[0].ToString().Replace("'", "''"));
				sqlHelper.ExecuteNonQuery(updateCreatorQuery, "ApplicationModules");
			}

			return ErrorResponse.COMPLETED_SUCCESS;
		}

		#endregion Methods
	}
}
