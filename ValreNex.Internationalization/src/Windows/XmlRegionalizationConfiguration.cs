/*
 * Loads the regionalization settings from InternationalizationConfiguration.xml in the application
 * base directory with XmlSerializer, and writes them back to the same file. Reading happens in the
 * constructor, so construction throws if the file is missing or cannot be parsed. Writing raises
 * OnConfigurationChanged after the file is closed.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace ValreNex.Internationalization.Windows
{
	/// <summary>
	/// Summary description for XmlRegionalizationConfiguration.
	/// </summary>
	internal class XmlRegionalizationConfiguration : IRegionalizationConfiguration
	{
		private const string c_NoFileError = "Could not find configuration file {0}.";
		private const string c_BadFormatError = "Cannot parse the  file '{0}'. The file format may be incorrect.";
		readonly string c_XmlFile = "InternationalizationConfiguration.xml";
		private InternationalizationConfiguration m_Configuration = null;

		public XmlRegionalizationConfiguration()
		{
			ReadConfiguration();
		}

		public InternationalizationConfiguration Configuration
		{
			get
			{
				return m_Configuration;
			}
			set
			{
				m_Configuration = value;
			}
		}

		/// <summary>
		/// Replaces the configuration object instead of updating it, so a caller holding the
		/// previous instance keeps the old values. A missing file throws FileNotFoundException
		/// directly, while read or parse failures are wrapped in ApplicationException.
		/// </summary>
		public void ReadConfiguration()
		{
			string AppDirectory = AppDomain.CurrentDomain.BaseDirectory;
			FileInfo xmlLocation = new FileInfo(System.IO.Path.Combine(AppDirectory, c_XmlFile));
			
			if(! xmlLocation.Exists)
			{
				throw new FileNotFoundException(string.Format(c_NoFileError, c_XmlFile));
			}
			
			// now read the xml
			try
			{
				using (StreamReader sr = new StreamReader(xmlLocation.FullName))
				{
					XmlSerializer xs = new XmlSerializer(typeof(InternationalizationConfiguration));

					XmlReaderSettings settings = new XmlReaderSettings();
					// DTDs are refused and no resolver is set, so the reader neither processes a
					// DTD nor fetches external resources.
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					m_Configuration = (InternationalizationConfiguration)xs.Deserialize(XmlReader.Create(sr, settings));

					sr.Close();
				}
			}
			catch(Exception e)
			{
				string message = string.Format(c_BadFormatError, c_XmlFile);
				throw new ApplicationException(message, e);
			}

		}

		/// <summary>
		/// The event is raised inside the try, so an exception from a handler is also reported as a
		/// write failure.
		/// </summary>
		public void WriteConfiguration()
		{
			try
			{
				StreamWriter writer = new StreamWriter(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, c_XmlFile)); 
				XmlSerializer xs = new XmlSerializer(typeof(InternationalizationConfiguration));

				xs.Serialize(writer, m_Configuration);

				writer.Close();

				ConfigurationChanged();
				
			}
			catch(Exception e)
			{
				string message = string.Format("Cannot write to the '{0}' stream.", c_XmlFile);
				throw new ApplicationException(message, e);
			}
		}

		public event ConfigurationChangedHandler OnConfigurationChanged;

		protected virtual void ConfigurationChanged()
		{
			if (OnConfigurationChanged != null)
				OnConfigurationChanged();
		}

	}
}
