/*
 * Picks the configuration source. The parameterless overload returns the database version; the
 * overload taking a source returns the XML version for ConfigurationSource.Xml and the database
 * version for any other value.
 */
namespace ValreNex.Internationalization.Windows
{
    public static class RegionalizationConfigurationFactory
    {
        public static IRegionalizationConfiguration GetInstance()
        {
            return new DatabaseRegionalizationConfiguration();
        }
        public static IRegionalizationConfiguration GetInstance(ConfigurationSource source)
        {
            switch (source)
            {
                case ConfigurationSource.Xml:
                    return new XmlRegionalizationConfiguration();
                default:
                    return new DatabaseRegionalizationConfiguration();
            }
        }
    }
}
