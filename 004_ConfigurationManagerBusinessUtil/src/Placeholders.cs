// A namespace IZipHelper imports without using a type from it; the empty marker type lets the
// import resolve.

namespace ConfigurationManager.Business.Common
{
    public static class CommonNamespace { }
}
