/*
 * Declares the upgrade advisor operation that adds the analyzed upgrade data to the archive being
 * written in the given directory.
 */
using System.Windows;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Utilities;
using ConfigurationManager.Framework.SharedTypes.Interfaces;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;
using ConfigurationManager.UIBase;
using ConfigurationManager.Localization;
using ConfigurationManager.Utilities;
using ConfigurationManager.ViewModels;
using ConfigurationManager.Messages;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Properties;

namespace ConfigurationManager.Controller
{
    /// <summary>
    /// Has one member, so an implementation only needs to know the archive directory.
    /// </summary>
    public interface IUpgradeAdvisorController
    {

        /// <summary>
        /// Add analyzed upgrade data into zip component
        /// </summary>
        void AddAnalyzedDetailsToArchive(string archiveDirectory);
    }
}
