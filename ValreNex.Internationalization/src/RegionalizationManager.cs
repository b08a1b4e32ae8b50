/*
 * Holds the process-wide culture, UI culture and print page size, built once through the lazily
 * created Instance. The private constructor starts from the current thread's cultures and overlays
 * values from the configuration source that RegionalizationConfigurationFactory returns. When that
 * source raises OnConfigurationChanged, the manager rereads it and rebuilds its values. Other
 * classes read the results through Culture, UICulture, CurrencyFormat and PrintPageSize, and can
 * also set them directly.
 */
using System;
using System.Globalization;
using System.Threading;

namespace ValreNex.Internationalization
{
	/// <summary>
	/// Summary description for InternationalStringManager.
	/// </summary>
	public class RegionalizationManager
	{
        #region Static Members

	    private static RegionalizationManager m_Instance = null;
		private const string LETTER_SIZE = "Letter";
		private const string A4_SIZE = "A4";
	    #endregion

        #region Fields

		private CultureInfo m_CurrentCulture;
	    private CultureInfo m_CurrentUICulture;
        private string m_PrintPageSize;

	    #endregion

        #region Properties

        public string PrintPageSize
        {
            get { return m_PrintPageSize; }
            set { m_PrintPageSize = value; }
        }

        public CultureInfo Culture
        {
            get { return m_CurrentCulture; }
            set { m_CurrentCulture = value; }
        }

        public CultureInfo UICulture
        {
            get { return m_CurrentUICulture; }
            set { m_CurrentUICulture = value; }
        }
	    
        #region Instance Members

	    private Windows.IRegionalizationConfiguration m_ConfigManager = null;

		#endregion

		/// <summary>
		/// Creates the configuration source on first use and subscribes to its change event then;
		/// later calls return the stored instance, so the handler is attached once. If the factory
		/// throws, the field stays null and the next access tries again.
		/// </summary>
		public Windows.IRegionalizationConfiguration RegionalizationConfigurationInstance
		{
			get
			{
				if (m_ConfigManager == null)
				{
					m_ConfigManager = Windows.RegionalizationConfigurationFactory.GetInstance();
					m_ConfigManager.OnConfigurationChanged += m_ConfigManager_ConfigurationChanged;
				}
				return m_ConfigManager;
			}
		}
	        
        public static RegionalizationManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new RegionalizationManager();
                }
                return m_Instance;
            }
        }
        #endregion
        private RegionalizationManager()
        {
            InitializeFromConfiguration();
        }

		public string GetUICultureString()
		{
			return this.UICulture.Name;
		}

		public System.Globalization.NumberFormatInfo CurrencyFormat()
		{
			return Culture.NumberFormat;
		}

		/// <summary>
		/// Each step overrides the thread defaults only when the configured value is non-empty. The
		/// catch swallows every failure, so a bad culture name or an unavailable configuration
		/// keeps whatever was assigned before the failing step. PrintPageSize then keeps its
		/// previous value, which is null on the first run.
		/// </summary>
		private void InitializeFromConfiguration()
		{
			UICulture = Thread.CurrentThread.CurrentUICulture;
			Culture = Thread.CurrentThread.CurrentCulture;
			try
			{
				string uiCulture = RegionalizationConfigurationInstance.Configuration.UICulture;
				if(uiCulture != null && uiCulture != string.Empty)
				{
					UICulture = new CultureInfo(uiCulture);
				}
				string culture = RegionalizationConfigurationInstance.Configuration.Culture;
				if(culture != null && culture != string.Empty)
				{
					Culture = new CultureInfo(culture);
				}
				
				string currencySymbol = RegionalizationConfigurationInstance.Configuration.CurrencySymbol;
				// Culture is cloned so the currency symbol is set on a writable copy instead of on
				// the shared culture object. An empty configured symbol is still applied; only
				// null keeps the culture's own symbol.
				CultureInfo ci = (CultureInfo)Culture.Clone();
				if(currencySymbol != null)
				{
					ci.NumberFormat.CurrencySymbol = currencySymbol;
				}
				Culture = ci;

				string pageSize = RegionalizationConfigurationInstance.Configuration.PrintPageSize;
                if(pageSize != null && pageSize != string.Empty)
                {
                    PrintPageSize = pageSize;
                }
                else
                {
                    PrintPageSize = FindPrintPageSizeByRegion();
                }
			}
			catch{}
		}

        /// <summary>
        /// Asks the source to reload its values, then rebuilds this manager's cultures and page
        /// size from them.
        /// </summary>
        protected void m_ConfigManager_ConfigurationChanged()
        {
            m_ConfigManager.ReadConfiguration();
            this.InitializeFromConfiguration();
        }

        /// <summary>
        /// Maps the region of Culture to a paper size. For example, en-US gives region "US" and
        /// returns "Letter", while fr-FR gives "FR" and returns "A4". A neutral Culture such as
        /// "en" makes RegionInfo throw, and InitializeFromConfiguration swallows that exception.
        /// </summary>
        private string FindPrintPageSizeByRegion()
        {
            RegionInfo info = new RegionInfo(Culture.LCID);
            if ((info.Name.ToUpper().Equals("CA")) || (info.Name.ToUpper().Equals("US")) || (info.Name.ToUpper().Equals("MX")) || (info.Name.ToUpper().Equals("CL")) || (info.Name.ToUpper().Equals("PH")))
            {
                return LETTER_SIZE;
            }
            return A4_SIZE;
        }
        
	}
}
