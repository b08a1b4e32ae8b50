// Stand-in for ValreNex.Security.Cryptography.CymeviaKeyManager of the product's key store,
// which is not available. Only the member 011 UserAccess uses. The system encryption key lives
// in the installed product's key store; this stand-in has none and does not invent one: the
// export throws NotSupportedException and writes nothing.
using System;

namespace ValreNex.Security.Cryptography
{
    public static class CymeviaKeyManager
    {
        public static void ExportCymeviaSystemKeyToFile(string fileName)
        {
            throw new NotSupportedException("The product key store is not available; the system key cannot be exported to '" + fileName + "'.");
        }
    }
}
