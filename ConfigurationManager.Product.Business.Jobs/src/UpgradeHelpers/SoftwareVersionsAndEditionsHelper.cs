/*
 * Builds ComponentItem reports for an upgrade check of this machine's operating system, SQL
 * Server, IIS, .NET Framework, web browsers and Microsoft Office, plus a fixed licence item. Each
 * component has a collector method that creates the item, adds its DataName and DataValue
 * attributes from WMI, the database, the registry or file version data, and hands back the
 * installed entries it parsed. The public entry points call that collector and then add
 * ExpectedValue and ExpectedProcedure. The plain overloads leave both empty. The advisory
 * overloads write localized supported or not-supported text, and the health overloads write
 * "Passed" or "Failed" after comparing against caller-supplied target strings. All members are
 * static and hold no state between calls, so each call reads the machine again. Target strings are
 * split by position on commas or colons, so their layout must match what each parser indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using ConfigurationManager.Product.Business.Jobs.Utilities;
using System.IO;
using ConfigurationManager.Product.Business.Jobs.UpgradeAdvisor;
using ConfigurationManager.Product.Business.Jobs.Localization;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.Business.Cymevia.Common;
using System.Data;
using System.Configuration;
using Microsoft.SqlServer.Management.Smo;
using ConfigurationManager.Business.Core;
using ConfigurationManager.Business.Utilities;
using Microsoft.Win32;


namespace ConfigurationManager.Product.Business.Jobs.UpgradeHelpers
{
    /// <summary>
    /// Helper class for Software Versions and Editions.
    /// </summary>
    internal class SoftwareVersionsAndEditionsHelper
    {
        /// <summary>
        /// TO GET The OS Info.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetOSInformation(string componentName)
        {
            ComponentItem item;
            List<OperatingSystem> sourceOSInfo;

            // The collector fills both out values, but this overload keeps only the item. The item
            // carries the DataName attribute and one DataValue per installed OS, with no
            // expected-value or item-type attributes.
            GetOSVersionInfo(componentName, out item, out sourceOSInfo);

            return item;
        }

        /// <summary>
        /// Get OS information.
        /// </summary>
        /// <param name="targetCYMEVIAVersion">Target CYMEVIA version.</param>
        /// <returns></returns>
        public static ComponentItem GetOSInformation(string componentName, string targetCYMEVIAVersion, List<string> versioninfo)
        {
            //Get source os version
            ComponentItem item;
            List<OperatingSystem> sourceOSInfo;

            GetOSVersionInfo(componentName, out item, out sourceOSInfo);

            // Every target gets the first installed OS's architecture. This needs at least one WMI
            // result, or the index throws. For that first OS the architecture test below passes
            // whenever a target matches.
            string sourceOSArchitecture = sourceOSInfo[0].OSArchitecture;
            List<OperatingSystem> targetOSInfo = new List<OperatingSystem>();
            // Each target entry is "caption" or "caption,service pack". For example "OS A,Service
            // Pack 1" gives Caption "OS A" and CSDVersion "Service Pack 1". Fields after a second
            // comma are ignored, and surrounding spaces are kept until the trimmed comparisons
            // below.
            foreach (string item1 in versioninfo)
            {
                targetOSInfo.Add(
                     new OperatingSystem
                     {
                         Caption = item1.Split(',')[0],
                         CSDVersion = item1.Contains(',') ? item1.Split(',')[1] : string.Empty,
                         OSArchitecture = sourceOSArchitecture,
                     });
            }

            // An installed OS goes into at most one of these four builders, chosen by the three
            // flags in the order of the if chain below. A fully matching OS goes into none.
            StringBuilder explanationNotSupported = new StringBuilder();
            StringBuilder explanationCSDNotSupported = new StringBuilder();
            StringBuilder explanationOSArchNotSupported = new StringBuilder();
            StringBuilder explanationBothNotSupported = new StringBuilder();

            // The check runs once per installed OS. Targets that no installed OS uses are never
            // reported as missing.
            foreach (OperatingSystem itemOs in sourceOSInfo)
            {
                // An installed OS without a service pack matches a target by trimmed caption
                // alone. One with a service pack needs both trimmed caption and trimmed service
                // pack to be equal. Both comparisons are ordinal and case-sensitive, and
                // SingleOrDefault throws InvalidOperationException if two targets match the same
                // installed OS.
                OperatingSystem findOS = string.IsNullOrEmpty(itemOs.CSDVersion) ? 
                    targetOSInfo.Where(os => os.Caption.Trim().Equals(itemOs.Caption.Trim())).SingleOrDefault()
                    : targetOSInfo.Where(os => os.Caption.Trim().Equals(itemOs.Caption.Trim()) && os.CSDVersion.Trim().Equals(itemOs.CSDVersion.Trim())).SingleOrDefault();

                // A matched target whose caption is empty, as from an entry that starts with a
                // comma, still counts as not found.
                bool isOSFound = findOS != null && !string.IsNullOrEmpty(findOS.Caption);
                bool isSupportedSPVersion = false;
                bool isSupportedArchitecture = false;

                if (isOSFound)
                {
                    // A match already required equal service packs, so the digit comparison only
                    // rejects when the digits differ after trimming. "Service Pack 1" against
                    // "Service Pack 1" gives 1 <= 1, which is true. An installed OS with no
                    // service pack always gets false here. Both strings need at least one digit,
                    // or Convert.ToInt32 fails on the empty result.
                    isSupportedSPVersion = !string.IsNullOrEmpty(itemOs.CSDVersion) ?
                        Convert.ToInt32(new string(findOS.CSDVersion.Where(c => char.IsDigit(c)).ToArray())) <= Convert.ToInt32(new string(itemOs.CSDVersion.Where(c => char.IsDigit(c)).ToArray())) : false; //source
                    // The comparison ignores case, and both values originate from WMI architecture
                    // strings.
                    isSupportedArchitecture = findOS.OSArchitecture.Equals(itemOs.OSArchitecture, StringComparison.OrdinalIgnoreCase);
                }

                //caption .. SP and architecture not found
                if (!isOSFound && !isSupportedSPVersion && !isSupportedArchitecture)
                {
                    // Both flags are only set inside the found branch, so this branch is reached
                    // exactly when no target matched the installed OS.
                    explanationNotSupported.AppendFormat("{0}{1}{2}", itemOs.Caption, itemOs.CSDVersion, itemOs.OSArchitecture);
                }
                else if (!isSupportedSPVersion && !isSupportedArchitecture)
                {
                    // Reached when a target matched but the service pack check failed and the
                    // architecture also differs from the first installed OS.
                    explanationCSDNotSupported.AppendFormat("{0}{1}{2}", itemOs.Caption, itemOs.CSDVersion, itemOs.OSArchitecture);
                }
                else if (!isSupportedSPVersion)
                {
                    // Reached when a target matched, the architecture agrees and the service pack
                    // check failed. For example, an installed OS with empty CSDVersion that
                    // matched a target by caption lands here.
                    explanationOSArchNotSupported.AppendFormat("{0}{1}{2}", itemOs.Caption, itemOs.CSDVersion, itemOs.OSArchitecture);
                }
                else if (!isSupportedArchitecture)
                {
                    // Reached when the service pack check passed but the architecture differs.
                    // This is only possible for an installed OS other than the first one returned
                    // by WMI.
                    explanationBothNotSupported.AppendFormat("{0}{1}{2}", itemOs.Caption, itemOs.CSDVersion, itemOs.OSArchitecture);
                }
                else
                {
                    // Supported Operating Systems
                }

            }

            //Adding Expected Value/Procedure
            string Osstatus = !string.IsNullOrEmpty(explanationNotSupported.ToString()) ? ResXLocalization.GetString("TEXT_NOT_SUPPORTED") : ResXLocalization.GetString("TEXT__SUPPORTED");

            // The status line depends only on the first builder, so OSes placed in the other three
            // builders still produce the supported text. The remaining lines list every installed
            // OS, with caption, service pack and architecture run together without separators.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Format("{0}\n{1}", Osstatus, string.Join("\n", sourceOSInfo.Select(ite => string.Format("{0}{1}{2}", ite.Caption, ite.CSDVersion, ite.OSArchitecture)))) });
            // The target list is shown with the installed architecture appended to each entry,
            // because the targets were given that architecture when parsed.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("{0}\n{1}\n", ResXLocalization.GetString("TEXT_SUPPORT_OS_INFO"), string.Join("\n", targetOSInfo.Select(ite => string.Format("{0}{1}{2}", ite.Caption, ite.CSDVersion, ite.OSArchitecture))))});
            // This overload marks the item as Information whatever the outcome of the comparison.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });

            return item;
        }

        /// <summary>
        /// To get the OS Health Info.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetOSHealthInformation(string componentName, string targetCYMEVIAVersion, List<string> versionInfo)
        {
            //Get source os version
            ComponentItem item;
            List<OperatingSystem> sourceOSInfo;

            GetOSVersionInfo(componentName, out item, out sourceOSInfo);

            // Parsing and architecture copying work the same way as in GetOSInformation, so the
            // same one-or-more WMI result precondition applies.
            string sourceOSArchitecture = sourceOSInfo[0].OSArchitecture;
            List<OperatingSystem> targetOSInfo = new List<OperatingSystem>();
            foreach (string item1 in versionInfo)
            {
                targetOSInfo.Add(
                     new OperatingSystem
                     {
                         Caption = item1.Split(',')[0],
                         CSDVersion = item1.Contains(',') ? item1.Split(',')[1] : string.Empty,
                         OSArchitecture = sourceOSArchitecture,
                     });
            }

            StringBuilder explanationNotSupported = new StringBuilder();
            StringBuilder explanationCSDNotSupported = new StringBuilder();
            StringBuilder explanationOSArchNotSupported = new StringBuilder();
            StringBuilder explanationBothNotSupported = new StringBuilder();

            foreach (OperatingSystem itemOs in sourceOSInfo)
            {
                // The matching rules are the same as in GetOSInformation, including the exception
                // when two targets match one installed OS.
                OperatingSystem findOS = string.IsNullOrEmpty(itemOs.CSDVersion) ?
                    targetOSInfo.Where(os => os.Caption.Trim().Equals(itemOs.Caption.Trim())).SingleOrDefault()
                    : targetOSInfo.Where(os => os.Caption.Trim().Equals(itemOs.Caption.Trim()) && os.CSDVersion.Trim().Equals(itemOs.CSDVersion.Trim())).SingleOrDefault();

                // A matched target with an empty caption is treated as not found, which leaves
                // both flags false.
                bool isOSFound = findOS != null && !string.IsNullOrEmpty(findOS.Caption);
                bool isSupportedSPVersion = false;
                bool isSupportedArchitecture = false;

                if (isOSFound)
                {
                    // A target entry is found only when its service pack equals the installed one,
                    // so this is true whenever a match exists. An installed OS with no service
                    // pack passes when the matched target asks for none. Each service pack string
                    // needs a digit, or Convert.ToInt32 throws FormatException.
                    isSupportedSPVersion = !string.IsNullOrEmpty(itemOs.CSDVersion) ?
                        Convert.ToInt32(new string(findOS.CSDVersion.Where(c => char.IsDigit(c)).ToArray())) <= Convert.ToInt32(new string(itemOs.CSDVersion.Where(c => char.IsDigit(c)).ToArray())) : string.IsNullOrEmpty(findOS.CSDVersion.Trim()); //source
                    // Only an installed OS whose architecture differs from the first WMI result
                    // can fail here.
                    isSupportedArchitecture = findOS.OSArchitecture.Equals(itemOs.OSArchitecture, StringComparison.OrdinalIgnoreCase);
                }

                //caption .. SP and architecture not found
                if (!isOSFound && !isSupportedSPVersion && !isSupportedArchitecture)
                {
                    // Each entry's fields are separated by spaces, but consecutive entries in one
                    // builder have no separator between them. Only whether a builder is empty is
                    // read afterwards.
                    explanationNotSupported.AppendFormat("{0} {1} {2}", itemOs.Caption, itemOs.CSDVersion, itemOs.OSArchitecture);
                }
                else if (!isSupportedSPVersion && !isSupportedArchitecture)
                {
                    explanationCSDNotSupported.AppendFormat("{0} {1} {2}", itemOs.Caption, itemOs.CSDVersion, itemOs.OSArchitecture);
                }
                else if (!isSupportedSPVersion)
                {
                    // With the health rule for service packs, an installed OS without a service
                    // pack lands here when its caption matches a target that names one.
                    explanationOSArchNotSupported.AppendFormat("{0} {1} {2}", itemOs.Caption, itemOs.CSDVersion, itemOs.OSArchitecture);
                }
                else if (!isSupportedArchitecture)
                {
                    explanationBothNotSupported.AppendFormat("{0} {1} {2}", itemOs.Caption, itemOs.CSDVersion, itemOs.OSArchitecture);
                }
                else
                {
                    // Supported Operating Systems
                }

            }


            // Any installed OS placed in any of the four groups gives "Failed". "Passed" needs
            // every installed OS to match a target.
            string osStatus = !string.IsNullOrEmpty(explanationNotSupported.ToString()) ? string.Format("{0}", "Failed") :
                              !string.IsNullOrEmpty(explanationCSDNotSupported.ToString()) ? string.Format("{0}", "Failed") :
                              !string.IsNullOrEmpty(explanationOSArchNotSupported.ToString()) ? string.Format("{0}", "Failed") :
                              !string.IsNullOrEmpty(explanationBothNotSupported.ToString()) ? string.Format("{0}", "Failed") : "Passed";


            // The item records only the Passed or Failed verdict. The contents of the four
            // builders are not written into any attribute.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = osStatus});
            // The help text lists every target with the installed architecture appended, fields
            // separated by spaces.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("Help : {0}\n", string.Join("\n", targetOSInfo.Select(ite => string.Format("{0} {1} {2}", ite.Caption, ite.CSDVersion, ite.OSArchitecture)))) });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });

            return item;
        }

        /// <summary>
        /// Get OS Information.
        /// </summary>
        /// <param name="componentName"></param>
        /// <param name="item"></param>
        /// <param name="sourceOSInfo"></param>
        private static void GetOSVersionInfo(string componentName, out ComponentItem item, out List<OperatingSystem> sourceOSInfo)
        {
            // Processed is set as soon as the item is created, before any data is read. Every
            // caller receives this item with DataName first and the DataValue entries after it.
            item = new ComponentItem() { Name = componentName, Processed = true };
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataName"), Value = ResXLocalization.GetString("TEXT_OS_VERSION_AND_Edition") });

            // Each returned instance becomes one DataValue attribute and one source entry, in the
            // same order, so index 0 in the callers refers to the first instance here.
            ManagementBaseObject[] baseObjects = WindowsBase.ExecuteWMIQuery("SELECT * FROM Win32_OperatingSystem");

            // The registered-mark character is removed from the caption, so it can equal
            // plain-text target captions. A null CSDVersion is written as nothing between the two
            // spaces.
            foreach (ItemAttribute item1 in baseObjects.Select(baseObject => new ItemAttribute() {Name = ResXLocalization.GetString("DataValue"), Value = string.Format("{0} {1} {2}", baseObject["Caption"].ToString().Replace("®", string.Empty), baseObject["CSDVersion"], baseObject["OSArchitecture"])}))
            {
                item.Attributes.Add(item1);
            }

            // Source OSInformation
            sourceOSInfo = new List<OperatingSystem>();

            foreach (ManagementBaseObject baseObject in baseObjects)
            {
                // Convert.ToString turns a null CSDVersion into an empty string, which sends that
                // OS down the caption-only match in the callers. Caption and OSArchitecture call
                // ToString directly and so need values.
                sourceOSInfo.Add(new OperatingSystem { Caption = baseObject["Caption"].ToString().Replace("®", string.Empty), CSDVersion = Convert.ToString(baseObject["CSDVersion"]), OSArchitecture = baseObject["OSArchitecture"].ToString() });
            }
        }

        /// <summary>
        /// Sql Server Information.
        /// </summary>
        /// <param name="componentName"></param>
        /// <returns></returns>
        public static ComponentItem GetSqlServerVersionInfo(string componentName)
        {
            ComponentItem item;
            List<Sqlserver> sourceSQLServer;
            // The collector always produces exactly one source entry. This overload ignores it and
            // keeps only the item.
            GetSqlserverVersionData(componentName, out item, out sourceSQLServer);
            // ExpectedValue and ExpectedProcedure are added empty, and no UpgradeAdvisorItemType
            // attribute is added.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty });

            return item;
        }

        /// <summary>
        /// To Get Sql Server Info.
        /// </summary>
        /// <param name="targetVersion"></param>
        /// <param name="sqlserverVersionInfo"></param>
        /// <returns></returns>
        public static ComponentItem GetSqlServerVersionInfo(string componentName, string targetVersion, List<string> sqlserverVersionInfo)
        {
            ComponentItem item;
            List<Sqlserver> sourceSQLServer;
            GetSqlserverVersionData(componentName, out item, out sourceSQLServer);

            // The bitness text is taken from between the first '(' and the first ')' of the
            // installed edition. For example "Standard Edition (64-bit)" yields "64-bit". An
            // edition without both brackets gives a negative length, and Substring throws.
            string bitinfo = sourceSQLServer[0].Edition.Substring(sourceSQLServer[0].Edition.IndexOf('(') + 1, (sourceSQLServer[0].Edition.IndexOf(')') - sourceSQLServer[0].Edition.IndexOf('(') - 1));

            // Target Sqlservers
            List<Sqlserver> targetSqlServers = new List<Sqlserver>();
            // Each target is "name,edition,product level", for example "SQL Server 2014,Standard
            // Edition,SP1". An entry with exactly one comma throws IndexOutOfRangeException on the
            // third field. An entry with no comma gets an empty edition and product level.
            foreach (string sqlserverversion in sqlserverVersionInfo)
            {
                targetSqlServers.Add(new Sqlserver
                {
                    Name = sqlserverversion.Split(',')[0],
                    Edition = sqlserverversion.Contains(',') ? sqlserverversion.Split(',')[1] : string.Empty,
                    ProductLevel = sqlserverversion.Contains(',') ? sqlserverversion.Split(',')[2] : string.Empty,
                });
            }
            // Despite its name, this list collects installed SQL Server entries that no target
            // matches.
            List<Sqlserver> osNotSupported = new List<Sqlserver>();
            foreach (var itemsourceSqlServer in sourceSQLServer)
            {
                // A target matches when its trimmed name equals the installed name, its trimmed
                // edition plus the installed bitness in parentheses equals the installed edition,
                // and its product level equals the trimmed installed level. For example "Standard
                // Edition" becomes "Standard Edition (64-bit)". The target's product level is not
                // trimmed, so "SQL Server 2014,Standard Edition, SP1" fails because of the space.
                // Two matching targets make SingleOrDefault throw.
                if (targetSqlServers.Where(os => os.Name.Trim().Equals(itemsourceSqlServer.Name.Trim()) && string.Format("{0} ({1})", os.Edition.Trim(), bitinfo).Equals(itemsourceSqlServer.Edition.Trim())
                    && os.ProductLevel.Equals(itemsourceSqlServer.ProductLevel.Trim())).SingleOrDefault() == null)
                {
                    osNotSupported.Add(itemsourceSqlServer);
                }
            }
            // The not-supported text lists only the unmatched installed entries. The supported
            // text lists all installed entries as name, edition and level separated by spaces.
            var explanationNotSUpported = osNotSupported.Count > 0 ? string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT_NOT_SUPPORTED"), string.Join("\n", osNotSupported.Select(ite => string.Format("{0} {1} {2}", ite.Name, ite.Edition, ite.ProductLevel)))) :
                string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT__SUPPORTED"), string.Join("\n", sourceSQLServer.Select(ite => string.Format("{0} {1} {2}", ite.Name, ite.Edition, ite.ProductLevel))));

            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = explanationNotSUpported });
            // The localized intro is followed directly by the first target, with no separator
            // between them. Targets are then one per line.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("{0}{1}\n", ResXLocalization.GetString("TEXT_SUPPORTED_SqlServer"), string.Join("\n", targetSqlServers.Select(ite => string.Format("{0} {1} {2}", ite.Name, ite.Edition, ite.ProductLevel)))) });
            // The item type is Information whether or not the installed version is supported.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });

            return item;
        }

        /// <summary>
        /// Get Sql Server Version Health Infomation.
        /// </summary>
        /// <param name="componentName"></param>
        /// <param name="targetVersion"></param>
        /// <param name="sqlserverVersionInfo"></param>
        /// <returns></returns>
        public static ComponentItem GetSqlServerVersionHealthInfo(string componentName, string targetVersion, List<string> sqlserverVersionInfo)
        {
            ComponentItem item;
            List<Sqlserver> sourceSQLServer;
            GetSqlserverVersionData(componentName, out item, out sourceSQLServer);

            // The same bracket extraction is used as in the advisory overload, and it throws the
            // same way on an edition without brackets.
            string bitinfo = sourceSQLServer[0].Edition.Substring(sourceSQLServer[0].Edition.IndexOf('(') + 1, (sourceSQLServer[0].Edition.IndexOf(')') - sourceSQLServer[0].Edition.IndexOf('(') - 1));

            // Target Sqlservers
            List<Sqlserver> targetSqlServers = new List<Sqlserver>();
            // Only name and edition are parsed here, so ProductLevel stays null. The product level
            // is therefore not checked, and string.Format prints it as nothing in the help text.
            foreach (string sqlserverversion in sqlserverVersionInfo)
            {
                targetSqlServers.Add(new Sqlserver
                {
                    Name = sqlserverversion.Split(',')[0],
                    Edition = sqlserverversion.Contains(',') ? sqlserverversion.Split(',')[1] : string.Empty,
                });
            }

            string explanationComplience = string.Empty;

            foreach (Sqlserver itemsourceSqlServer in sourceSQLServer)
            {
                // The verdict is overwritten on each pass, so the last installed entry decides.
                // The collector supplies exactly one, so in practice that single entry's match
                // decides Passed or Failed.
                if (targetSqlServers.Where(os => os.Name.Trim().Equals(itemsourceSqlServer.Name.Trim()) && string.Format("{0} ({1})", os.Edition.Trim(), bitinfo).Equals(itemsourceSqlServer.Edition.Trim())).SingleOrDefault() == null)
                {
                    explanationComplience = string.Format("{0}", "Failed");
                }
                else
                {
                    explanationComplience = "Passed";
                }

            }

            // ExpectedValue is "Passed" or "Failed" only, without the installed or target details.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = explanationComplience });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("Help : {0}\n", string.Join("\n", targetSqlServers.Select(ite => string.Format("{0} {1} {2}", ite.Name, ite.Edition, ite.ProductLevel)))) });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });

            return item;
        }

        /// <summary>
        /// Get Sqlserver version information.
        /// </summary>
        /// <param name="componentName"></param>
        /// <param name="item"></param>
        /// <param name="SourceSqlserverInstances"></param>
        private static void GetSqlserverVersionData(string componentName, out ComponentItem item, out List<Sqlserver> SourceSqlserverInstances)
        {
            item = new ComponentItem() { Name = componentName, Processed = true };

            // The version, edition and product level strings all come from SqlHelper on the
            // connection string looked up under this name. The parsing below assumes a version
            // with at least two dot-separated parts, and the callers assume an edition containing
            // brackets.
            SqlHelper objSql = new SqlHelper(EnterpriseUtilities.GetConnectionString("ION_Network"));
            var sqlserverVersion = objSql.GetSqlVersion();
            var sqlEdition = objSql.GetSqlEdition();

            SourceSqlserverInstances = new List<Sqlserver>();

            var sqlProdLevel = objSql.GetSqlProdLevel();

            // The product name is built from major and minor only. For example "11.0.3000.0" gives
            // "11.0" and "10.50.1600.1" gives "10.50". A version with no dot throws
            // IndexOutOfRangeException on the second element.
            string[] sqlverllionArr = sqlserverVersion.Split(new string[] { "." }, StringSplitOptions.None);

            string prodName = GetSqlServerProdName(string.Format("{0}.{1}", sqlverllionArr[0], sqlverllionArr[1]));
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataName"), Value = ResXLocalization.GetString("TEXT_SQL_VERSION") });
            var objItem = new ItemAttribute() { Name = ResXLocalization.GetString("DataValue"), Value = string.Format("{0} {1} {2}", prodName, sqlEdition, sqlProdLevel) };
            // Exactly one source entry is added, which keeps the callers' index 0 valid.
            SourceSqlserverInstances.Add(new Sqlserver { Name = prodName, Edition = sqlEdition, ProductLevel = sqlProdLevel });
            item.Attributes.Add(objItem);
        }
        /// <summary>
        /// To Get The Product Name By using the version number.
        /// </summary>
        /// <returns></returns>
        public static string GetSqlServerProdName(string version)
        {
            string sqlServerName = string.Empty;
            // The match is exact string comparison, so "12.00" or any unlisted version falls to
            // the default text. That text then fails to match any target name unless a target uses
            // it verbatim.
            switch (version)
            {
                case "6.0":
                    sqlServerName = "SQL Server 6.0";
                    break;
                case "6.5":
                    sqlServerName = "SQL Server 6.5";
                    break;
                case "7.0":
                    sqlServerName = "SQL Server 7.0";
                    break;
                case "8.0":
                    sqlServerName = "SQL Server 2000";
                    break;
                case "9.0":
                    sqlServerName = "SQL Server 2005";
                    break;
                case "10.0":
                    sqlServerName = "SQL Server 2008";
                    break;
                case "10.25":
                    sqlServerName = "Azure SQL DB";
                    break;
                case "10.50":
                    sqlServerName = "SQL Server 2008 R2";
                    break;
                case "11.0":
                    sqlServerName = "SQL Server 2012";
                    break;
                case "12.0":
                    sqlServerName = "SQL Server 2014";
                    break;
                default:
                    sqlServerName = "Installed version don't support";
                    break;
            }

            return sqlServerName;
        }

        /// <summary>
        /// To Get IIS Version
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetIISVersion(string componentName)
        {
            ComponentItem item;
            List<string> sourceIISVersions;
            // The list of installed versions is dropped here. This overload adds empty
            // expectations and no item type.
            GetIISVersionInfo(componentName, out item, out sourceIISVersions);
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty });

            return item;
        }

        /// <summary>
        /// To Get IIS Version Info.
        /// </summary>
        /// <param name="componentName"></param>
        /// <param name="item"></param>
        /// <param name="sourceIISVersions"></param>
        public static void GetIISVersionInfo(string componentName, out ComponentItem item, out List<string> sourceIISVersions)
        {
            string iisVersionNumber = string.Empty;
            item = new ComponentItem() { Name = componentName, Processed = true };
            sourceIISVersions = new List<string>();
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataName"), Value = ResXLocalization.GetString("TEXT_IIS_VERSION") });

            // The key is opened on the local machine hive and disposed by the using block. When
            // the key is absent the list stays empty.
            using (RegistryKey inetStp = RegistryHelper.GetKeyFromLocalMachine("Software\\Microsoft\\InetStp"))
            {
                if (inetStp != null)
                {
                    // The casts assume the values are stored as 32-bit registry integers. A
                    // missing value becomes -1, so an install without MinorVersion reports "8.-1".
                    int majorVersion = (int)inetStp.GetValue("MajorVersion", -1);
                    int minorVersion = (int)inetStp.GetValue("MinorVersion", -1);

                    iisVersionNumber = string.Format("{0}.{1}", majorVersion, minorVersion);
                    // At most one version is ever collected, formatted as "major.minor", for
                    // example "10.0".
                    sourceIISVersions.Add(iisVersionNumber);

                }
            }

            // When the key is absent this writes "IIS :" with nothing after it. In that case every
            // target is then unmatched in GetIISVersionAdviseOrRisk.
            ItemAttribute objItem = new ItemAttribute() { Name = ResXLocalization.GetString("DataValue"), Value = string.Format("IIS :{0}", string.Join("\n", sourceIISVersions)) };
            item.Attributes.Add(objItem);
        }

        /// <summary>
        /// to get the IIS Version or Advise Risk.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetIISVersionAdviseOrRisk(string componentName, string targetVersion, List<string> targetIISVersionColl)
        {
            ComponentItem item;

            List<string> sourceIISVersions;
            GetIISVersionInfo(componentName, out item, out sourceIISVersions);

            List<string> lstNotSUpported = new List<string>();

            // Each target is "label:version", for example "IIS:8.5". Only the part after the first
            // colon is compared, so an entry without a colon throws IndexOutOfRangeException.
            foreach (string itemIIS in targetIISVersionColl)
            {
                // The comparison ignores case and does not trim the installed version, so "8.5"
                // matches a target "IIS: 8.5" after that side is trimmed.
                if (sourceIISVersions.Where(ite => ite.Equals(itemIIS.Split(':')[1].Trim(), StringComparison.OrdinalIgnoreCase)).Count() <= 0)
                {
                    lstNotSUpported.Add(itemIIS);
                }
            }

            // Not supported only when no target version is installed; one of them is enough. The
            // not-supported text then lists every target entry.
            bool noneInstalled = lstNotSUpported.Count > 0 && lstNotSUpported.Count == targetIISVersionColl.Count;
            var explanationNotSUpported = noneInstalled ? string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT_NOT_SUPPORTED"), string.Join("\n", targetIISVersionColl.Select(ite => ite))) :
                string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT__SUPPORTED"), string.Join("\n", sourceIISVersions.Select(ite => ite)));

            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = explanationNotSUpported });
            // The raw target entries, labels included, follow the localized intro directly, one
            // per line after the first.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("{0}{1}\n", ResXLocalization.GetString("TEXT_SUPPORTED_IIS"), string.Join("\n", targetIISVersionColl.Select(ite => ite))) });
            // Warning when no target version is installed, otherwise Information.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = noneInstalled ? UpgradeAdvisorItemType.Warning.ToString() : UpgradeAdvisorItemType.Information.ToString() });

            return item;
        }

        /// <summary>
        /// to get the Dotnet Framework version info.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetDotnetFrameWorkVersionInfo(string componentName)
        {
            ComponentItem item;
            List<DotNetFrameWork> sourceDotnetFrameWorkVersions;
            // The installed framework list is discarded, and the item gets empty expectations with
            // no item type.
            GetDotnetVersionInfo(componentName, out item, out sourceDotnetFrameWorkVersions);
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty });

            return item;
        }

        /// <summary>
        /// To Get the Dotnet Version information.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetDotnetFrameWorkVersionInfo(string componentName, string targetVersion, List<string> targetDotnetVersionColl)
        {
            ComponentItem item;
            List<DotNetFrameWork> sourceDotnetFrameWorkVersions;
            GetDotnetVersionInfo(componentName, out item, out sourceDotnetFrameWorkVersions);

            List<DotNetFrameWork> targetFrameWork = new List<DotNetFrameWork>();
            foreach (string dotnetVersion in targetDotnetVersionColl)
            {
                // Each target is "label,version" or "label,version,service pack". For example
                // "NET,3.5,Service Pack 1" gives Version "3.5" and ServicePack "Service Pack 1".
                // An entry without a comma throws IndexOutOfRangeException.
                string[] frameWork = dotnetVersion.Split(',');
                targetFrameWork.Add(new DotNetFrameWork { Version = frameWork[1], ServicePack = frameWork.Count() > 2 ? frameWork[2] : string.Empty });
            }

            List<DotNetFrameWork> lstNotSUpported = new List<DotNetFrameWork>();

            foreach (DotNetFrameWork itemtargetFramework in targetFrameWork)
            {
                // Versions are compared after trimming, but service packs are compared exactly. A
                // target written as "NET,3.5, Service Pack 1" keeps the leading space and so never
                // matches the collector's "Service Pack 1". Two installed entries that both match
                // one target make SingleOrDefault throw.
                if (sourceDotnetFrameWorkVersions.Where(ite => ite.Version.Trim().Equals(itemtargetFramework.Version.Trim()) && ite.ServicePack.Equals(itemtargetFramework.ServicePack)).SingleOrDefault() == null)
                {
                    lstNotSUpported.Add(itemtargetFramework);
                }

            }

            // Not supported only when none of the target frameworks is installed; one of them is
            // enough.
            var explanationNotSUpported = lstNotSUpported.Count > 0 && lstNotSUpported.Count == targetFrameWork.Count ? string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT_NOT_SUPPORTED"), string.Join("\n", lstNotSUpported.Select(ite => string.Format("Microsoft .NET Framework {0} {1}", ite.Version, ite.ServicePack)))) :
                string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT__SUPPORTED"), string.Join("\n", sourceDotnetFrameWorkVersions.Select(ite => string.Format("Microsoft .NET Framework {0} {1}", ite.Version, ite.ServicePack))));

            // With an empty target list, or when at least one target is installed, the supported
            // text is written with the full installed list.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = explanationNotSUpported });
            // The procedure text lists the installed frameworks from the collector after the
            // localized intro, not the target list.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("{0}{1}\n", ResXLocalization.GetString("TEXT_SUPPORTED_DOTNET"), string.Join("\n", sourceDotnetFrameWorkVersions.Select(ite => string.Format("Microsoft .NET Framework {0} {1}", ite.Version, ite.ServicePack)))) });
            // The item type is Information regardless of whether any target framework is
            // installed.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });

            return item;
        }

        /// <summary>
        /// To Get the Dotnet health Framework version info.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetDotnetFrameWorkVersionHealthInfo(string componentName, string targetVersion, List<string> targetDotnetVersionColl)
        {
            ComponentItem item;
            List<DotNetFrameWork> sourceDotnetFrameWorkVersions;
            GetDotnetVersionInfo(componentName, out item, out sourceDotnetFrameWorkVersions);

            List<DotNetFrameWork> targetFrameWork = new List<DotNetFrameWork>();
            foreach (string dotnetVersion in targetDotnetVersionColl)
            {
                string[] frameWork = dotnetVersion.Split(',');
                // Parsing is the same as in GetDotnetFrameWorkVersionInfo, with the same comma
                // requirement.
                targetFrameWork.Add(new DotNetFrameWork { Version = frameWork[1], ServicePack = frameWork.Count() > 2 ? frameWork[2] : string.Empty });
            }
            StringBuilder sbNotSUpported = new StringBuilder();
            int notInstalledCount = 0;

            foreach (DotNetFrameWork itemtargetFramework in targetFrameWork)
            {
                if (sourceDotnetFrameWorkVersions.Where(ite => ite.Version.Trim().Equals(itemtargetFramework.Version.Trim()) && ite.ServicePack.Equals(itemtargetFramework.ServicePack)).SingleOrDefault() == null)
                {
                    sbNotSUpported.AppendFormat("Microsoft .NET Framework {0} {1}", itemtargetFramework.Version, itemtargetFramework.ServicePack);
                    sbNotSUpported.AppendLine();
                    // Only this count feeds the verdict below.
                    notInstalledCount++;
                }
            }

            // Failed only when none of the target frameworks is installed; one of them is enough.
            if (notInstalledCount > 0 && notInstalledCount == targetFrameWork.Count)
            {
                // With no targets, the count and target total are both zero, and the else branch
                // writes "Passed".
                item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = "Failed"});
            }
            else
            {
                item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = "Passed" });
            }

            // The help text appends the installed frameworks, one per line, after a fixed English
            // sentence.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("Please install one of .Net framework versions {0}\n", string.Join("\n", sourceDotnetFrameWorkVersions.Select(ite => string.Format("Microsoft .NET Framework {0} {1}", ite.Version, ite.ServicePack)))) });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });

            return item;
        }

        /// <summary>
        /// To Get Dotnetversion info.
        /// </summary>
        /// <param name="componentName"></param>
        /// <param name="item"></param>
        /// <param name="sourceDotnetFrameWorkVersions"></param>
        public static void GetDotnetVersionInfo(string componentName, out ComponentItem item, out List<DotNetFrameWork> sourceDotnetFrameWorkVersions)
        {
            // The item and an empty list are created before the registry is read, so the early
            // return below still hands back valid out values.
            item = new ComponentItem() { Name = componentName, Processed = true };
            sourceDotnetFrameWorkVersions = new List<DotNetFrameWork>();
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataName"), Value = ResXLocalization.GetString("TEXT_DOTNET_VERSION") });

            // Opens the registry key for the .NET Framework entry.
            RegistryKey ndpKey =
                RegistryHelper.GetKeyFromLocalMachine("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP");
            // Without the NDP key the item has only DataName and no DataValue, and the list stays
            // empty. Any non-empty target list then counts as not installed.
            if (ndpKey == null)
            {
                return;
            }

            // Only subkeys whose name starts with lowercase "v" are read. Other names under NDP
            // are skipped.
            foreach (string versionKeyName in ndpKey.GetSubKeyNames())
            {
                if (versionKeyName.StartsWith("v"))
                {

                    // Subkeys are opened read-only.
                    RegistryKey versionKey = ndpKey.OpenSubKey(versionKeyName);
                    // Version, SP and Install default to empty strings when absent.
                    string name = (string)versionKey.GetValue("Version", "");
                    string sp = versionKey.GetValue("SP", "").ToString();
                    string install = versionKey.GetValue("Install", "").ToString();
                    // A version key carrying both an SP value and Install equal to "1" is recorded
                    // under major.minor with "Service Pack N". For example Version
                    // "3.5.30729.4926" with SP 1 gives "3.5" and "Service Pack 1". A later entry
                    // with the same major.minor is skipped, so the first one found wins.
                    if (sp != "" && install == "1")
                    {
                        // GetNthIndex finds the second dot. A Version with fewer than two dots
                        // gives -1, and Substring then throws.
                        string verString = name.Substring(0, GetNthIndex(name, '.', 2));
                        if (!sourceDotnetFrameWorkVersions.Any(ite => ite.Version.Equals(verString)))
                        {
                            sourceDotnetFrameWorkVersions.Add(new DotNetFrameWork { Version = name.Substring(0, GetNthIndex(name, '.', 2)), ServicePack = string.Format("{0}{1}", "Service Pack ", sp) });
                        }

                    }

                    // A version key that has its own Version value is fully handled above. Only
                    // keys without one, whose details sit in child keys, continue into the loop
                    // below.
                    if (name != "")
                    {
                        continue;
                    }

                    // Each child of a version key without its own Version, for example the
                    // children of a 4.x key, is read in turn.
                    foreach (string subKeyName in versionKey.GetSubKeyNames())
                    {
                        RegistryKey subKey = versionKey.OpenSubKey(subKeyName);
                        name = (string)subKey.GetValue("Version", "");
                        // A Release value is mapped to a label that carries an empty service pack.
                        // That entry is added without the duplicate check used for the other
                        // entries.
                        var tempRelease = subKey.GetValue("Release");
                        var fourthFrameWork = string.Empty;
                        if (tempRelease != null)
                        {
                            // Convert.ToInt32 assumes the Release value is numeric.
                            fourthFrameWork = CheckFor45DotVersion(Convert.ToInt32(tempRelease));
                            if (!string.IsNullOrEmpty(fourthFrameWork))
                            {
                                // source dot net framework versions
                                sourceDotnetFrameWorkVersions.Add(new DotNetFrameWork { Version = fourthFrameWork, ServicePack = string.Empty });
                            }
                        }

                        // SP is re-read only when the child has a Version. Otherwise the value
                        // read from the parent key stays in sp.
                        if (name != "")
                            sp = subKey.GetValue("SP", "").ToString();
                        install = subKey.GetValue("Install", "").ToString();
                        // The branch order gives an installed child with a service pack that
                        // recording, and an installed child without one the empty-service-pack
                        // recording below.
                        if (sp != "" && install == "1")
                        {
                            string verString = name.Substring(0, GetNthIndex(name, '.', 2));
                            if (!sourceDotnetFrameWorkVersions.Any(ite => ite.Version.Equals(verString)))
                            {
                                sourceDotnetFrameWorkVersions.Add(new DotNetFrameWork { Version = name.Substring(0, GetNthIndex(name, '.', 2)), ServicePack = string.Format("{0}{1}", "Service Pack ", sp) });
                            }
                        }
                        else if (install == "1")
                        {
                            // This duplicate check ignores case, unlike the two ordinal checks
                            // above. An installed child whose major.minor is already listed is
                            // skipped.
                            if (!sourceDotnetFrameWorkVersions.Any(ite => ite.Version.Equals(name.Substring(0, GetNthIndex(name, '.', 2)), StringComparison.OrdinalIgnoreCase)))
                            {
                                sourceDotnetFrameWorkVersions.Add(new DotNetFrameWork { Version = name.Substring(0, GetNthIndex(name, '.', 2)), ServicePack = string.Empty });
                            }
                        }

                    }

                }
            }

            // Each entry is written as "Microsoft .NET Framework version service pack". Entries
            // with no service pack therefore end in a trailing space.
            ItemAttribute objItem = new ItemAttribute() { Name = ResXLocalization.GetString("DataValue"), Value = string.Join("\n", sourceDotnetFrameWorkVersions.Select(ite => string.Format("Microsoft .NET Framework {0} {1}", ite.Version, ite.ServicePack))) };
            item.Attributes.Add(objItem);
        }

        /// <summary>
        /// To Get Nth Index from the string.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="ch"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static int GetNthIndex(string str, char ch, int n)
        {
            // Characters are paired with their positions and filtered to the wanted character, and
            // the first n-1 occurrences are skipped. For "4.0.30319" with '.' and n 2, the dots
            // are at 1 and 3, so the result is 3 and the caller takes "4.0".
            var result = str.Select((c, i) => new { c, i }).Where(x => x.c == ch).Skip(n - 1).FirstOrDefault();
            // Fewer than n occurrences give -1. Callers pass that straight to Substring, where it
            // throws.
            if (result == null)
                return -1;

            return result.i;
        }

        /// <summary>
        /// Checks Release key for major version updates in 4.5.
        /// </summary>
        /// <param name="releaseKey"></param>
        /// <returns></returns>
        private static string CheckFor45DotVersion(int releaseKey)
        {
            // Only these exact Release values produce a label. The checks are plain equality, so
            // their order does not matter. The "4.6 " label carries a trailing space, which the
            // callers' trimmed version comparison removes before matching a target "4.6".
            if (releaseKey == 393273)
                return "4.6 ";
            if (releaseKey == 379893)
                return "4.5.2";
            if (releaseKey == 378675)
                return "4.5.1";
            if ((releaseKey == 378389))
                return "4.5";

            // Any other Release value yields an empty string, and the caller adds nothing for it.
            return string.Empty;
        }


        /// <summary>
        /// To Get the Browser Versions Info.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetBrowserVersions(string componentName)
        {
            ComponentItem item;
            List<Browser> sourceBrowsers;
            // Browser detection runs as usual, but the parsed list is dropped, and the item gets
            // empty expectations with no item type.
            GetBrowserVersionInfo(componentName, out item, out sourceBrowsers);
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty });

            return item;
        }

        /// <summary>
        /// get the Browser versions.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetBrowserVersions(string componentName, string targetVersion, List<string> targetBrowsersColl)
        {
            ComponentItem item;
            List<Browser> sourceBrowsers;
            GetBrowserVersionInfo(componentName, out item, out sourceBrowsers);

            List<Browser> targetBrowsers = new List<Browser>();
            foreach (string browser in targetBrowsersColl)
            {
                // Name keeps every non-digit character and Version takes the first run of digits.
                // For example "Browser 11" gives Name "Browser " and Version "11", while "Browser
                // 11.0" gives Name "Browser ." and Version "11". An entry with no digits gets
                // Version "", and Convert.ToInt32 throws on it when an installed browser matches
                // that target.
                targetBrowsers.Add(new Browser() { Name = new string(browser.Where(c => !char.IsDigit(c)).ToArray()), Version = System.Text.RegularExpressions.Regex.Match(browser, @"\d+").Value });
            }

            // The shared routine adds ExpectedValue and ExpectedProcedure to the same item.
            GetBrowserAdviceOrRisk(item, sourceBrowsers, targetBrowsers, targetVersion);

            // The advisory browser item is always typed Warning, whatever the comparison found.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Warning.ToString() });

            return item;
        }

        /// <summary>
        /// To Get the Browser versions.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetBrowserVersionsHealthInfo(string componentName, string targetVersion, List<string> targetBrowsersColl)
        {
            ComponentItem item;
            List<Browser> sourceBrowsers;
            GetBrowserVersionInfo(componentName, out item, out sourceBrowsers);

            List<Browser> targetBrowsers = new List<Browser>();
            foreach (string browser in targetBrowsersColl)
            {
                targetBrowsers.Add(new Browser() { Name = new string(browser.Where(c => !char.IsDigit(c)).ToArray()), Version = System.Text.RegularExpressions.Regex.Match(browser, @"\d+").Value });
            }

            // GetBrowserHealth has already added an Information item type. This Warning is added
            // after it, so the item carries both attributes.
            GetBrowserHealth(item, sourceBrowsers, targetBrowsers, targetVersion);

            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Warning.ToString() });

            return item;
        }

        /// <summary>
        /// To Get Browser versions..
        /// </summary>
        /// <param name="componentName"></param>
        /// <param name="item"></param>
        /// <param name="sourceBrowsers"></param>
        private static void GetBrowserVersionInfo(string componentName, out ComponentItem item, out List<Browser> sourceBrowsers)
        {
            item = new ComponentItem() { Name = componentName, Processed = true };
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataName"), Value = ResXLocalization.GetString("TEXT_BROWSER_VERSION") });
            StringBuilder sbText = new StringBuilder();

            sourceBrowsers = GetBrowsers();

            foreach (Browser itemBrowser in sourceBrowsers)
            {
                // Only the major part before the first dot is shown, for example "11.0.9600.16428"
                // gives "11". A version without a dot gives IndexOf -1, and Substring throws.
                string str = string.Format("{0} {1}", itemBrowser.Name, itemBrowser.Version.Substring(0, itemBrowser.Version.IndexOf('.')));
                sbText.Append(str);
                sbText.AppendLine();
            }

            ItemAttribute objItem = new ItemAttribute() { Name = ResXLocalization.GetString("DataValue"), Value = sbText.ToString() };
            item.Attributes.Add(objItem);
        }

        /// <summary>
        /// To get Browser Advice or Risk
        /// </summary>
        /// <returns></returns>
        public static void GetBrowserAdviceOrRisk(ComponentItem item, List<Browser> sourceBrowsers, List<Browser> targetBrowsers, string targetCYMEVIA)
        {
            List<Browser> diffBrowserversion = new List<Browser>();

            foreach (Browser itemBrowser in sourceBrowsers)
            {

                // A target matches when its name contains the installed name as an ordinal,
                // case-sensitive substring. For example the installed "Browser" matches the parsed
                // target "Browser ". When two targets contain the same installed name,
                // SingleOrDefault throws.
                Browser browser = targetBrowsers.Where(brow => brow.Name.Contains(itemBrowser.Name)).SingleOrDefault();
                bool isBrowserTrue = browser != null && !string.IsNullOrEmpty(browser.Name);
                bool isVesionTrue = false;

                if (isBrowserTrue)
                {
                    // A target's version is a minimum major version. Target 11 against installed
                    // "11.0.9600" gives 11 <= 11, which is true, while installed "10.0.1" gives
                    // false.
                    isVesionTrue = Convert.ToInt32(browser.Version) <= Convert.ToInt32(itemBrowser.Version.Substring(0, itemBrowser.Version.IndexOf('.')));
                }

                if (!isBrowserTrue && !isVesionTrue)
                {
                    // Reached when no target names this browser, because the version flag is only
                    // set after a match.
                    diffBrowserversion.Add(itemBrowser);
                }
                else if (!isVesionTrue)
                {
                    // Reached when the browser is listed but its major version is below the
                    // target.
                    diffBrowserversion.Add(itemBrowser);
                }
                else
                {
                    // Correct Browser Version
                }

            }

            // Browsers are written as name followed directly by the full file version, with no
            // space between them.
            var explanationNotSUpported = diffBrowserversion.Count > 0 ? string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT_NOT_SUPPORTED"), string.Join("\n", diffBrowserversion.Select(ite => string.Format("{0}{1}", ite.Name, ite.Version)))) :
                string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT__SUPPORTED"), string.Join("\n", sourceBrowsers.Select(ite => string.Format("{0}{1}", ite.Name, ite.Version))));

            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = explanationNotSUpported });
            // Each target is shown as name, minimum version and the localized "or later" text.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("{0}{1}\n", ResXLocalization.GetString("TEXT_SUPPORTED_BROWSERS"), string.Join("\n", targetBrowsers.Select(ite => string.Format("{0}{1} {2}", ite.Name, ite.Version, ResXLocalization.GetString("TEXT_OR_LATER"))))) });
        }

        /// <summary>
        /// To get the Browser Health.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="sourceBrowsers"></param>
        /// <param name="targetBrowsers"></param>
        /// <param name="targetCYMEVIA"></param>
        public static void GetBrowserHealth(ComponentItem item, List<Browser> sourceBrowsers, List<Browser> targetBrowsers, string targetCYMEVIA)
        {
            StringBuilder sbBrowsers = new StringBuilder();

            StringBuilder sbNotSUpportedBrowsers = new StringBuilder();
            StringBuilder sbNotSUpportedBrowsersVersion = new StringBuilder();

            foreach (Browser itemBrowser in sourceBrowsers)
            {
                // Matching and the version rule are the same as in GetBrowserAdviceOrRisk.
                Browser tempBrowser = targetBrowsers.Where(brow => brow.Name.Contains(itemBrowser.Name)).SingleOrDefault();
                bool isBrowserTrue = tempBrowser != null && !string.IsNullOrEmpty(tempBrowser.Name);
                bool isVesionTrue = false;

                if (isBrowserTrue)
                {
                    isVesionTrue = Convert.ToInt32(tempBrowser.Version) <= Convert.ToInt32(itemBrowser.Version.Substring(0, itemBrowser.Version.IndexOf('.')));
                }

                if (!isBrowserTrue && !isVesionTrue)
                {
                    // Browsers that no target names go into this builder.
                    sbNotSUpportedBrowsers.AppendFormat("{0}{1}", itemBrowser.Name, itemBrowser.Version);
                    sbNotSUpportedBrowsers.AppendLine();
                }
                else if (!isVesionTrue)
                { 
                    // Browsers that are listed but older than the target go into this builder.
                    sbNotSUpportedBrowsersVersion.AppendFormat("{0}{1}", itemBrowser.Name, itemBrowser.Version);
                    sbNotSUpportedBrowsersVersion.AppendLine();
                }
                else
                {
                   // Correct Browser Version
                }

            }

            if (!string.IsNullOrEmpty(sbNotSUpportedBrowsers.ToString()))
            {
                // "Failed" is appended once for each non-empty builder.
                sbBrowsers.AppendFormat("{0}", "Failed");
            }
            if (!string.IsNullOrEmpty(sbNotSUpportedBrowsersVersion.ToString()))
            {
                sbBrowsers.AppendFormat("{0}", "Failed");
            }
            
            // The value is "Passed" when both builders are empty, "Failed" when one is not, and
            // "FailedFailed" when both are not.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.IsNullOrEmpty(sbBrowsers.ToString()) ? "Passed" : sbBrowsers.ToString() });
            // Targets are listed as name plus minimum version after a fixed English sentence.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("Please install one of Browsers {0}\n", string.Join("\n", targetBrowsers.Select(ite => string.Format("{0}{1}", ite.Name, ite.Version)))) });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });
        }

        /// <summary>
        /// To Get the Browser list with version num.
        /// </summary>
        /// <returns></returns>
        public static List<Browser> GetBrowsers()
        {
            // The 32-bit registry view path is tried first, and the native path is used only when
            // that key is missing.
            RegistryKey browsers = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Clients\\StartMenuInternet");
            if (browsers == null)
            {
                browsers = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Clients\\StartMenuInternet");
            }

            // Each subkey name is one registered browser, and all are returned whatever their
            // vendor.
            var browserNames = browsers.GetSubKeyNames();

            List<Browser> allBrowsers = new List<Browser>();

            for (int i = 0; i < browserNames.Length; i++)
            {
                Browser browser = new Browser();
                RegistryKey browserKey = browsers.OpenSubKey(browserNames[i]);
                // The display name is the key's default value, which is the name the target
                // matching runs against.
                browser.Name = (string)browserKey.GetValue(null);
                // The launch command comes from the default value under shell\open\command and
                // passes through StripQuotes before being used as a file path.
                string tempLocation = browserKey.OpenSubKey("shell\\open\\command").GetValue(null).ToString().StripQuotes();
                if (tempLocation != null)
                {
                    // The version is the file's version resource string. The callers require it to
                    // contain a dot.
                    browser.Version = System.Diagnostics.FileVersionInfo.GetVersionInfo(tempLocation).FileVersion;
                }
                else
                {
                    browser.Version = "unknown";
                }

                allBrowsers.Add(browser);
            }

            return allBrowsers;
        }

        /// <summary>
        /// To Get the MS Office.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetOfficeVersions(string componentName)
        {
            ComponentItem item;
            List<string> sourceOfficeVersions;
            // Office detection runs and the single year string is discarded. Expectations are
            // added empty with no item type.
            GetOfficeVersionsInfo(componentName, out item, out sourceOfficeVersions);
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty });

            return item;
        }

        /// <summary>
        /// To Get the MS Office.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetOfficeVersions(string componentName, string targetVersion, List<string> targetMsOfficeColl)
        {
            ComponentItem item;
            List<string> sourceOfficeVersions;
            GetOfficeVersionsInfo(componentName, out item, out sourceOfficeVersions);

            List<string> targetMsOffice = new List<string>();
            foreach (string msOffice in targetMsOfficeColl)
            {
                // All digits in an entry are concatenated. For example "Microsoft Office 2013"
                // gives "2013", while "Office 2013 SP1" gives "20131". An entry without digits
                // leaves an empty string that Convert.ToInt32 rejects.
                targetMsOffice.Add(new string(msOffice.Where(c => char.IsDigit(c)).ToArray()));
            }

            List<string> lstNotSUpported = new List<string>();

            foreach (string itemOffive in sourceOfficeVersions)
            {
                int sourceversion;
                // Only a year parses here, so "Not Installed" is skipped and can never be reported
                // as unsupported.
                if (int.TryParse(itemOffive, out sourceversion))
                {
                    // Supported means exactly one target year is at or above the installed year.
                    // With targets 2010 and 2013, installed 2013 matches only 2013, while
                    // installed 2007 makes both qualify and SingleOrDefault throws.
                    if (string.IsNullOrEmpty(targetMsOffice.Where(office => Convert.ToInt32(office) >= sourceversion).SingleOrDefault()))
                    {
                        lstNotSUpported.Add(itemOffive);
                    }
                }
            }

            // When Office is not installed the list stays empty, so the supported text is written
            // followed by "Not Installed".
            var explanationNotSUpported = lstNotSUpported.Count > 0 ? string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT_NOT_SUPPORTED"), string.Join("\n", lstNotSUpported.Select(ite => ite))) :
                string.Format("{0}\n{1}", ResXLocalization.GetString("TEXT__SUPPORTED"), string.Join("\n", sourceOfficeVersions.Select(ite => ite)));

            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = explanationNotSUpported });
            // The raw target strings are listed after the localized intro, not the digits
            // extracted from them.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("{0}{1}\n", ResXLocalization.GetString("TEXT_SUPPORTED_MSOFFICE"), string.Join("\n", targetMsOfficeColl.Select(ite => ite))) });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });

            return item;
        }

        /// <summary>
        /// To Get the MS Office.
        /// </summary>
        /// <returns></returns>
        public static ComponentItem GetOfficeVersionsHealthInfo(string componentName, string targetVersion, List<string> targetMsOfficeColl)
        {
            ComponentItem item;
            List<string> sourceOfficeVersions;
            GetOfficeVersionsInfo(componentName, out item, out sourceOfficeVersions);

            List<string> targetMsOffice = new List<string>();
            foreach (string msOffice in targetMsOfficeColl)
            {
                // Targets are reduced to their digits the same way as in GetOfficeVersions.
                targetMsOffice.Add(new string(msOffice.Where(c => char.IsDigit(c)).ToArray()));
            }
            StringBuilder sbNotSUpported = new StringBuilder();
            foreach (string itemOffive in sourceOfficeVersions)
            {
                int sourceversion;
                if (int.TryParse(itemOffive, out sourceversion))
                {
                    // The same single-target rule applies, including the exception when two or
                    // more target years are at or above the installed year.
                    if (string.IsNullOrEmpty(targetMsOffice.Where(office => Convert.ToInt32(office) >= sourceversion).SingleOrDefault()))
                    {
                        // Each unsupported installed year appends "Failed". The collector supplies
                        // one entry, so at most one "Failed" is written.
                        sbNotSUpported.AppendFormat("{0}", "Failed");
                    }
                }
                else
                {
                    // A missing Office install yields this Passed message, because the collector's
                    // "Not Installed" fails to parse.
                    sbNotSUpported.AppendFormat("Passed {0}\n", "Microsoft Office is not installed");
                }
                      
            }

            // An installed year that a target covers appends nothing, so ExpectedValue is an empty
            // string in that case.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = sbNotSUpported.ToString() });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Format("Please install one of Microsoft Office version {0}\n", string.Join("\n", targetMsOfficeColl.Select(ite => ite))) });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Information.ToString() });

            return item;
        }

        /// <summary>
        /// To Get Ms Office version Info.
        /// </summary>
        /// <param name="componentName"></param>
        /// <param name="item"></param>
        /// <param name="sourceOfficeInstances"></param>
        private static void GetOfficeVersionsInfo(string componentName, out ComponentItem item, out List<string> sourceOfficeInstances)
        {
            item = new ComponentItem() { Name = componentName, Processed = true };
            string officeVersionNumber = string.Empty;
            // Only the Word executable is probed, so the Office version shown is Word's file major
            // version.
            var MsOfficeMajor = GetMajorVersion(GetComponentPath(OfficeComponent.Word));

            // Major versions map to release years. Major 13 has no case, and a missing file gives
            // 0, so both fall to "Not Installed".
            switch (MsOfficeMajor)
            {
                case 7:
                    officeVersionNumber = "95";
                    break;
                case 8:
                    officeVersionNumber = "97";
                    break;
                case 9:
                    officeVersionNumber = "2000";
                    break;
                case 10:
                    officeVersionNumber = "2002";
                    break;
                case 11:
                    officeVersionNumber = "2003";
                    break;
                case 12:
                    officeVersionNumber = "2007";
                    break;
                case 14:
                    officeVersionNumber = "2010";
                    break;
                case 15:
                    officeVersionNumber = "2013";
                    break;
                default:
                    officeVersionNumber = "Not Installed";
                    break;
            }
            sourceOfficeInstances = new List<string>();
            // Exactly one entry is produced: a year string or "Not Installed".
            sourceOfficeInstances.Add(officeVersionNumber);

            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataName"), Value = ResXLocalization.GetString("TEXT_OFFICE_VERSION") });

            // The DataValue reads "Microsoft Office" followed by the year or "Not Installed".
            ItemAttribute objItem = new ItemAttribute() { Name = ResXLocalization.GetString("DataValue"), Value = string.Format("{0} {1}", "Microsoft Office", officeVersionNumber) };
            item.Attributes.Add(objItem);

        }

        /// <summary>
        /// Geting Component paths and versions.
        /// </summary>
        /// <param name="_component"></param>
        /// <returns></returns>
        private static string GetComponentPath(OfficeComponent _component)
        {
            string path = string.Empty;
            string strFileName = string.Empty;
            // The executable's full path is read from the default value of its App Paths subkey.
            string regKeyName = "Software\\Microsoft\\Windows\\CurrentVersion\\App Paths";

            switch (_component)
            {
                case OfficeComponent.Word:
                    strFileName = "winword.exe";
                    break;

                case OfficeComponent.Excel:
                    strFileName = "excel.exe";
                    break;

                case OfficeComponent.PowerPoint:
                    strFileName = "powerpnt.exe";
                    break;

                case OfficeComponent.Outlook:
                    strFileName = "outlook.exe";
                    break;

                default:
                    break;


            }

            // The current user's App Paths is tried first. Any exception there is swallowed and
            // leaves path empty.
            RegistryKey regKey = Microsoft.Win32.Registry.CurrentUser;
            try
            {
                regKey = regKey.OpenSubKey(regKeyName + @"\" + strFileName, false);
                if (null != regKey)
                {
                    // A key without a default value returns null, so ToString throws inside the
                    // try and path stays empty.
                    path = regKey.GetValue(string.Empty).ToString();
                }
            }
            catch { }

            // The local machine hive is consulted only when the current user gave no path.
            regKey = Microsoft.Win32.Registry.LocalMachine;
            if (string.IsNullOrEmpty(path))
            {
                try
                {
                    regKey = regKey.OpenSubKey(regKeyName + @"\" + strFileName, false);
                    if (null != regKey)
                    {
                        path = regKey.GetValue(string.Empty).ToString();
                    }
                }
                catch { }
            }

            // Only the key last held in regKey is closed.
            if (regKey != null)
                regKey.Close();

            return path;
        }

        /// <summary>
        /// Geting Major Version of Ms office.
        /// </summary>
        /// <param name="_path"></param>
        /// <returns></returns>
        private static int GetMajorVersion(string _path)
        {
            int ver = 0;
            // The result is 0 when the path is empty, the file is absent, or reading its version
            // fails. The caller maps 0 to "Not Installed".
            if (File.Exists(_path))
            {
                try
                {
                    ver = System.Diagnostics.FileVersionInfo.GetVersionInfo(_path).FileMajorPart;
                }
                catch { }
            }
            return ver;
        }

        /// <summary>
        /// To Get LIcense Details.
        /// </summary>
        /// <param name="componentName"></param>
        /// <returns></returns>
        public static ComponentItem GetLicencedVersion(string componentName)
        {
            // A fixed item with every value empty. No machine data is read.
            ComponentItem item = new ComponentItem() { Name = componentName, Processed = true };
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataName"), Value = ResXLocalization.GetString("TEXT_LiCENCED_VERSION") });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("DataValue"), Value = string.Empty });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedValue"), Value = string.Empty });
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("ExpectedProcedure"), Value = string.Empty });
            // The licence item is always typed Warning.
            item.Attributes.Add(new ItemAttribute() { Name = ResXLocalization.GetString("UpgradeAdvisorItemType"), Value = UpgradeAdvisorItemType.Warning.ToString() });

            return item;
        }
    }
}
