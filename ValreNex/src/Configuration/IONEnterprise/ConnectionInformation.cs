/*
 * Settable holder for a database server, catalog, user, password and a nullable UseMars flag.
 */
namespace ValreNex.Configuration.IONEnterprise
{
    internal class ConnectionInformation
    {
        public string UserId { get; set; }
        public string InitialCatalog { get; set; }
        public string Server { get; set; }
        public string Password { get; set; }
        public bool? UseMars { get; set; }
    }
}
