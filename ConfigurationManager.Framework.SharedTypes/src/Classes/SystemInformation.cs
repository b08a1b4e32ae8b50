using System;
using System.Collections.Generic;
using System.Globalization;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
	/// <summary>
	/// Represents the system public properties.
	/// </summary>
	public class SystemInformation
	{
		/// <summary>
		/// Gets or sets the product's name.
		/// </summary>
		public string ProductName { get; set; }

		/// <summary>
		/// Gets or sets the product's full name.
		/// </summary>
		public string FormalProductName { get; set; }

		/// <summary>
		/// Gets or sets the version number of the actual installed product.
		/// </summary>
		public string ProductVersionWithoutServicePack { get; set; }

		/// <summary>
		/// Gets or sets the SP version of the actual installed product.
		/// </summary>
		public string ProductSpVersion { get; set; }

		/// <summary>
		/// Returns the actual full product version string, including service pack if any.
		/// </summary>
		public string ProductVersionString => GetVersionString(ProductVersionWithoutServicePack, ProductSpVersion);

		/// <summary>
		/// Returns the System.Version form of the product version string
		/// </summary>
		public Version ProductVersion => (!string.IsNullOrWhiteSpace(ProductVersionString)) ? Version.Parse(ProductVersionString) : null;

		/// <summary>
		/// Gets or sets the SQL version.
		/// </summary>
		public string SqlVersion { get; set; }

		/// <summary>
		/// Gets or sets the SQL edition.
		/// </summary>
		public string SqlEdition { get; set; }

		/// <summary>
		/// The SQL instance name.
		/// </summary>
		public string SqlServerInstanceName { get; set; }

		/// <summary>
		/// Gets or sets the Product language specification/culture.
		/// </summary>
		public string ProductLanguage { get; set; }

		/// <summary>
		/// Get's the display name of the culture for function/lanuage language
		/// that is specified in ProductLanguage.
		/// </summary>
		public string ProductLanguageDisplayName => new CultureInfo(ProductLanguage).DisplayName;

		/// <summary>
		/// Gets or sets the product's installation settings.
		/// </summary>
		public string ProductSetupType { get; set; }

		/// <summary>
		/// Product Segment (or edition) used for the install
		/// </summary>
		public string ProductSegmentEdition { get; set; }

		/// <summary>
		/// Gets or sets the computer name of where the CYMEVIA is actually installed.
		/// </summary>
		public string ServerName { get; set; }

		/// <summary>
		/// Returns a boolean if it's distributed system
		/// </summary>
		public bool IsDistributedSystem { get; set; }

		/// <summary>
		/// Returns the type of system installation
		/// </summary>
		public string InstallationType
		{
			get
			{
				// An install counts as Standalone unless it is flagged as distributed.
				if (!IsDistributedSystem)
				{
					return Constants.Constants.InstallTypeStandalone;
				}
				else
				{
					return Constants.Constants.InstallTypeDistributed;
				}
			}
		}

		/// <summary>
		/// Joins the product version and the service pack with a dot. Example: "8.1" and "2" give
		/// "8.1.2". "8.1" with "0", null or empty gives "8.1". An empty product version gives ""
		/// whatever the service pack is.
		/// </summary>
		public static string GetVersionString(string productVersion, string servicePackVersion)
		{
			if (string.IsNullOrEmpty(productVersion))
			{
				return "";
			}
			else if (string.IsNullOrEmpty(servicePackVersion) || servicePackVersion.Equals("0"))
			{
				return productVersion;
			}
			else
			{
				return $"{productVersion}.{servicePackVersion}";
			}
		}

		/// <summary>
		/// Similar to ToString - but provides additional information before converting to string
		/// </summary>
		public override string ToString()
		{
			List<string> nameParts = new List<string>();
			// InstallationType always returns one of two constants, so in practice this part is
			// always added.
			if (!string.IsNullOrEmpty(InstallationType))
			{
				nameParts.Add(InstallationType);
			}
			// ProductLanguageDisplayName builds a CultureInfo from ProductLanguage. A null or
			// empty culture name is skipped; an unknown one throws here.
			if (!string.IsNullOrEmpty(ProductLanguage) && !string.IsNullOrEmpty(ProductLanguageDisplayName))
			{
				nameParts.Add(ProductLanguageDisplayName);
			}
			if (!string.IsNullOrEmpty(ProductSegmentEdition))
			{
				nameParts.Add(ProductSegmentEdition);
			}

			// ProductVersion runs Version.Parse on the joined string, so a string Version.Parse
			// rejects throws here. An empty version string gives null, which prints as nothing.
			return $"{FormalProductName} {ProductVersion} ({string.Join(", ", nameParts)})";
		}
	}
}
