using System;
using System.Collections.Generic;
using ConfigurationManager.Framework.SharedTypes.Classes;

namespace ConfigurationManager.Business.Utilities.VersionSupport
{
    /// <summary>
    /// Interface for supported version manager
    /// </summary>
    public interface ISupportedVersionManager
    {
        /// <summary>
        /// Returns true if the system information is supported
        /// </summary>
        /// <param name="system"></param>
        /// <param name="unsupportedAttributeValues"></param>
        /// <returns></returns>
        bool IsSourceSystemSupported(SystemInformation system, ICollection<string> unsupportedAttributeValues);

        /// <summary>
        /// Returns true if the source and destination system combination is supported
        /// </summary>
        /// <param name="sourceSystemInformation"></param>
        /// <param name="destinationSystemInformation"></param>
        /// <param name="unsupportedSourceAttributeValues"></param>
        /// <param name="unsupportedDestinationAttributeValues"></param>
        /// <returns></returns>
        bool IsSourceDestinationCombinationSupported(SystemInformation sourceSystemInformation, SystemInformation destinationSystemInformation,
            ICollection<string> unsupportedSourceAttributeValues, ICollection<string> unsupportedDestinationAttributeValues);        

        /// <summary>
        /// Returns a list of all supported source systems that have the given version
        /// </summary>
        /// <param name="sourceVersion"></param>
        /// <returns></returns>
        IEnumerable<SystemDescriptor> GetSupportedSystemsForSourceVersion(Version sourceVersion);

        /// <summary>
        /// Returns a list of all source systems supported by the given target system
        /// </summary>
        /// <param name="destinationSystem"></param>
        /// <returns>A collection of supported source systems</returns>
        IEnumerable<SystemDescriptor> GetSupportedCombinationsForDestinationSystem(SystemInformation destinationSystem);
    }
}
