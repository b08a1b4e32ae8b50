/*
 * Declares the contract for reading and writing an InternationalizationConfiguration. It includes
 * a change event with no arguments and an enum that names a database or XML as possible sources.
 */
namespace ValreNex.Internationalization.Windows
{
    public delegate void ConfigurationChangedHandler();    
    
    public enum ConfigurationSource { Database, Xml };

    public interface IRegionalizationConfiguration
    {
        #region Public Interface
        void ReadConfiguration();
        void WriteConfiguration();
        #endregion

        #region Public Member Properties
        InternationalizationConfiguration Configuration { get; set;}
        #endregion

        #region Event Delegates
            /// <summary>
            /// The handler takes no arguments, so subscribers must read Configuration themselves to
            /// get the new values.
            /// </summary>
            event ConfigurationChangedHandler OnConfigurationChanged;
        #endregion
    }
}
