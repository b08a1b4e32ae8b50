/*
 * Source and target versions; WriteToSystem compares them to choose migration or upgrade jobs.
 */
namespace ConfigurationManager.Business.Core
{
    public class ProductVersionInfo
    {
        public string SourceVersion;
        public string TargetVersion;
    }
}
