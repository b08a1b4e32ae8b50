namespace Framework.Interfaces.Time
{
    /// <summary>
    /// Changing NamespaceV1 changes the namespace of any contract declared with it.
    /// </summary>
    public static class NamespaceInfo
    {
        // Local name. Static member of type string other than those used for the
        // namespace element in the schema.
        public const string LocalName = "Time";

        // Qualified name. V1 namespace - Static member of type string.
        public const string NamespaceV1 = "http://contracts.example/power/services/2012/01/Time";
    } // class NamespaceInfo
}
