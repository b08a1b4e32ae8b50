// A namespace 013's product interfaces import without using a type from it; the empty marker type
// lets the import resolve.

namespace ConfigurationManager.Business.Cymevia.Common.CYMEVIAModel.Whitelist
{
    public static class WhitelistNamespace { }
}
