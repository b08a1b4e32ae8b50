namespace ConfigurationManager.ViewModels
{
    using ConfigurationManager.Controller;
    using ConfigurationManager.Localization;
    using ConfigurationManager.Model;
    using ConfigurationManager.UIBase;
    /// <summary>
    /// Manages logic for the control confirming reset or restore information for 
    /// use with the <see cref="WriteToSystemWizardUCVM"/>.
    /// </summary>
    public class WriteToSystemConfirmationUCVM : ViewModelBase
    {
        #region Properties

        public string SourceSystemAndVersion { get; set; }

        public string TargetSystemAndVersion { get; set; }

        public string WriteToSystemType { get; set; }

        /// <summary>
        /// The placeholders, in order, are source system, target system and write type. The text is
        /// rebuilt on every read, so later changes to the properties show up.
        /// </summary>
        public string SeeUpgradeGuideMessage
        {
            get { return string.Format(ResXLocalization.GetString("WTS_SEE_UPGRADE_GUIDE_3"), SourceSystemAndVersion, TargetSystemAndVersion, WriteToSystemType); }
        }
        #endregion
    }
}
