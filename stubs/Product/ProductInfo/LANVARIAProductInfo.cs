// Stand-in for the installed product's COM product-information API under its other name,
// Interop.LANVARIAProductInfo (used by 018 SqlPackageWrapper). Same API as Interop.PMLProductInfo:
// these derive from the PMLProductInfo stand-in (PMLProductInfo.cs), which reads the product's
// registry key.
namespace Interop.LANVARIAProductInfo
{
    public class ProductInfo : Interop.PMLProductInfo.ProductInfo
    {
    }

    public class ProductDirectories : Interop.PMLProductInfo.ProductDirectories
    {
    }
}
