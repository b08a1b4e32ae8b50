namespace Framework.Interfaces.UnitConversion
{
    /// <summary>
    /// Changing NamespaceV1 changes the namespace of any contract declared with it, breaking
    /// existing clients.
    /// </summary>
    public static class NamespaceInfo
    {
        // Local name. Static member of type string other than those used for the
        // namespace element in the schema.
        public const string LocalName = "UnitConversion";

        // Qualified name. V1 namespace - Static member of type string.
        public const string NamespaceV1 = "http://contracts.example/power/services/2012/01/UnitConversion";
    } // class NamespaceInfo
}
