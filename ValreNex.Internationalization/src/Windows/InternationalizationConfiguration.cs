/*
 * Holds the four regionalization settings as strings, starting empty. It is filled from system
 * properties or serialized to and from XML.
 */
using System;

namespace ValreNex.Internationalization.Windows
{
	/// <summary>
	/// Summary description for InternationalizationConfiguration.
	/// </summary>
	public class InternationalizationConfiguration
	{
		private string m_UICulture = null;
		private string m_Culture = null;
		private string m_CurrencySymbol = null;
		private string m_PrintPageSize = null;

		public InternationalizationConfiguration()
		{
			
			m_UICulture = string.Empty;
			m_Culture = string.Empty;
			m_CurrencySymbol = string.Empty;
			m_PrintPageSize = string.Empty;
		}

		/// <summary>
		/// Trims on read, so " en-US " is returned as "en-US". Culture does the same, while
		/// CurrencySymbol and PrintPageSize are returned exactly as stored.
		/// </summary>
		public string UICulture
		{
			get
			{
				return m_UICulture.Trim();
			}
			set
			{
				m_UICulture = value;
			}
		}

		public string Culture
		{
			get
			{
				return m_Culture.Trim();
			}
			set
			{
				m_Culture = value;
			}
		}
		
		public string CurrencySymbol
		{
			get
			{
				return m_CurrencySymbol;
			}
			set
			{
				m_CurrencySymbol = value;
			}
		}

		public string PrintPageSize
		{
			get
			{
				return m_PrintPageSize;
			}
			set
			{
				m_PrintPageSize = value;
			}
		}
	}
}
