namespace ConfigurationManager.Framework.SharedTypes.Constants
{
    /// <summary>
    /// Display names for each part of the tool. They are static readonly, not const, so other
    /// assemblies read the value at run time. A changed string takes effect without recompiling
    /// callers, and every caller sees the new text.
    /// </summary>
    public static class ComponentType
    {
        /// <summary>
        /// The component name for overall Configuration Manager
        /// </summary>
        public static readonly string ConfigurationManager = "Configuration Manager";

        /// <summary>
        /// The component name for Configuration Manager Read from System
        /// </summary>
        public static readonly string ReadFromSystem = "Read from System";

        /// <summary>
        /// The component name for Configuration Manager Save to Archive
        /// </summary>
        public static readonly string SaveToArchive = "Save to Archive";

        /// <summary>
        /// The component name for Configuration Manager Load from Archive
        /// </summary>
        public static readonly string LoadFromArchive = "Load from Archive";

        /// <summary>
        /// The component name for Configuration Manager Write to System
        /// </summary>
        public static readonly string WriteToSystem = "Write to System";
        
        /// <summary>
        /// The component name for Configuration Manager System Status
        /// </summary>
        public static readonly string SystemStatus = "System Status";

        /// <summary>
        /// The component name for Configuration Manager Upgrade Advisor
        /// </summary>
        public static readonly string UpgradeAdvisor = "Upgrade Advisor";

		/// <summary>
		/// The component name for Configuration Manager Summary View
		/// </summary>
		public static readonly string SummaryView = "Summary View";

		/// <summary>
		/// The component name for Configuration Manager Attachments View
		/// </summary>
		public static readonly string AttachmentsView = "Attachments View";

		/// <summary>
		/// The component name for Configuration Manager Notes View
		/// </summary>
		public static readonly string NotesView = "Notes View";

		/// <summary>
		/// The component name for Configuration Manager Log View
		/// </summary>
		public static readonly string LogView = "Log View";
    }
}
