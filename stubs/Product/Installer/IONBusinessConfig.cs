// Stand-in for the installer engine's IONBusinessConfig (product business configuration), as 011's
// ConfigureSQL uses it: new(), GetProductInfoConnectionString(), GetEncryptedPassword(string).
// The program itself calls neither (only installer scripts reach those ConfigureSQL methods).
// GetProductInfoConnectionString builds a Windows-authentication connection string to the
// product's network database from the product registry (product-information stand-in).
// GetEncryptedPassword is the product's password cryptography: not available, it throws
// NotSupportedException; no encryption is invented.
using System;
using System.Data.SqlClient;
using Interop.PMLProductInfo;

namespace Installer
{
    public class IONBusinessConfig
    {
        /// <summary>
        /// Server and catalog of the product's network database (Databases\ION_Network), with
        /// Windows authentication. Throws when the product is not installed.
        /// </summary>
        public string GetProductInfoConnectionString()
        {
            IProductInfo productInfo = new ProductInfoClass();
            var builder = new SqlConnectionStringBuilder
            {
                DataSource = productInfo.NOMMachineName,
                InitialCatalog = productInfo.NOMInitialCatalog,
                IntegratedSecurity = true
            };
            return builder.ToString();
        }

        public string GetEncryptedPassword(string unencryptedPassword)
        {
            throw new NotSupportedException("Password encryption is done by the product's cryptography, which is not part of this build.");
        }
    }
}
