/*
 * Describes a product with a name, source and target versions and a job list, which runs with
 * arbitrary parameters, checks credentials, system and archive state, and reports version info.
 */
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel;

namespace ConfigurationManager.Business.Core
{
    public interface IProduct
    {
        string Namespace { get; }
        string Name { get; }
        
        string SourceVersion { get; }
        string TargetVersion { get; }
        void Execute(params object[] paramenters);
        IList<IJob> JobList { get; }

        bool IsAthenticationRequired();
        LoginValidation ValidateCredentials(string username, string password);
        void ValidateSystem();
        bool IsArchiveLoaded();
        ProductVersionInfo GetVersionInfo();
        /// <summary>
        /// Builds the component collection from an operation kind and the installed version string.
        /// </summary>
        ComponentCollection<Component> GetComponentCollection(ConfigurationManagerOperation operation,string installedCYMEVIAVersion);

    }
}
