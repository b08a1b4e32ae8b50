namespace Framework.Interfaces.ServiceModel
{
    /// <summary>
    /// NamespaceV1 is the wire namespace of the host health contract and ServiceStatus; changing it
    /// breaks clients.
    /// </summary>
    public static class NamespaceInfo
    {
        // Local name. Static member of type string other than those used for the
        // namespace element in the schema.
        public const string LocalName = "ServiceModel";

        // Qualified name. V1 namespace - Static member of type string.
        public const string NamespaceV1 = "http://contracts.example/power/services/2012/01/ServiceModel";
    } // class NamespaceInfo
}
