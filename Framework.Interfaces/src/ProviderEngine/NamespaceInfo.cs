namespace Framework.Interfaces.ProviderEngine
{
    /// <summary>
    /// NamespaceV1 is the wire namespace of the Request contract; changing it breaks existing
    /// clients.
    /// </summary>
    public static class NamespaceInfo
    {
        // Local name. Static member of type string other than those used for the
        // namespace element in the schema.
        public const string LocalName = "ProviderEngine";

        // Qualified name. V1 namespace - Static member of type string.
        public const string NamespaceV1 = "http://contracts.example/power/services/2012/01/ProviderEngine";
    } // class NamespaceInfo
}
