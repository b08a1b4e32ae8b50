namespace ConfigurationManager.Languages {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ConfigurationManagerResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ConfigurationManagerResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ConfigurationManager.Languages.ConfigurationManagerResources", typeof(ConfigurationManagerResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string ACTION_CLEAR_SORT {
            get {
                return ResourceManager.GetString("ACTION_CLEAR_SORT", resourceCulture);
            }
        }
        
        internal static string ACTION_LOAD {
            get {
                return ResourceManager.GetString("ACTION_LOAD", resourceCulture);
            }
        }

        internal static string ACTION_SAVE {
            get {
                return ResourceManager.GetString("ACTION_SAVE", resourceCulture);
            }
        }

        internal static string AddingFileToArchive {
            get {
                return ResourceManager.GetString("AddingFileToArchive", resourceCulture);
            }
        }
        
        internal static string ARCHIVE_GRID_DEFAULTTEXT_ATTACHMENTS {
            get {
                return ResourceManager.GetString("ARCHIVE_GRID_DEFAULTTEXT_ATTACHMENTS", resourceCulture);
            }
        }

        internal static string ARCHIVE_INVALID {
            get {
                return ResourceManager.GetString("ARCHIVE_INVALID", resourceCulture);
            }
        }
        
        internal static string ARCHIVE_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("ARCHIVE_NOT_SUPPORTED", resourceCulture);
            }
        }

        internal static string ARCHIVE_TOOL_VERSION_UNKNOWN {
            get {
                return ResourceManager.GetString("ARCHIVE_TOOL_VERSION_UNKNOWN", resourceCulture);
            }
        }
        
        internal static string ATTACHMENT_DISKSPACE_ERROR {
            get {
                return ResourceManager.GetString("ATTACHMENT_DISKSPACE_ERROR", resourceCulture);
            }
        }

        internal static string ATTACHMENT_DUPLICATEFILE_ERROR {
            get {
                return ResourceManager.GetString("ATTACHMENT_DUPLICATEFILE_ERROR", resourceCulture);
            }
        }

        internal static string ATTACHMENT_ERROR {
            get {
                return ResourceManager.GetString("ATTACHMENT_ERROR", resourceCulture);
            }
        }
        
        internal static string AttachmentsGridDefaultText {
            get {
                return ResourceManager.GetString("AttachmentsGridDefaultText", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTUC_ARCHIVE_SELECT {
            get {
                return ResourceManager.GetString("ATTACHMENTUC_ARCHIVE_SELECT", resourceCulture);
            }
        }

        internal static string ATTACHMENTUC_BROWSE {
            get {
                return ResourceManager.GetString("ATTACHMENTUC_BROWSE", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTUC_DELETE {
            get {
                return ResourceManager.GetString("ATTACHMENTUC_DELETE", resourceCulture);
            }
        }

        internal static string ATTACHMENTUC_DOWNLOAD {
            get {
                return ResourceManager.GetString("ATTACHMENTUC_DOWNLOAD", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTUC_DOWNLOADALL {
            get {
                return ResourceManager.GetString("ATTACHMENTUC_DOWNLOADALL", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTUC_OPEN {
            get {
                return ResourceManager.GetString("ATTACHMENTUC_OPEN", resourceCulture);
            }
        }
        
        internal static string ATTACHMENTUC_SELECT {
            get {
                return ResourceManager.GetString("ATTACHMENTUC_SELECT", resourceCulture);
            }
        }
        
        internal static string BUSYINDICATORUC_MESSAGE {
            get {
                return ResourceManager.GetString("BUSYINDICATORUC_MESSAGE", resourceCulture);
            }
        }

        internal static string BUTTON_TEXT_ARCHIVE {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_ARCHIVE", resourceCulture);
            }
        }
        
        internal static string BUTTON_TEXT_DISCARD {
            get {
                return ResourceManager.GetString("BUTTON_TEXT_DISCARD", resourceCulture);
            }
        }

        internal static string CAPTION_TEXT_REPLACE {
            get {
                return ResourceManager.GetString("CAPTION_TEXT_REPLACE", resourceCulture);
            }
        }

        internal static string CAPTION_TEXT_SERVICE_CANNOT_RESTART {
            get {
                return ResourceManager.GetString("CAPTION_TEXT_SERVICE_CANNOT_RESTART", resourceCulture);
            }
        }
        
        internal static string CAPTION_TEXT_SERVICE_RESTARTED {
            get {
                return ResourceManager.GetString("CAPTION_TEXT_SERVICE_RESTARTED", resourceCulture);
            }
        }
        
        internal static string CAPTION_TEXT_STOP_SERVICES {
            get {
                return ResourceManager.GetString("CAPTION_TEXT_STOP_SERVICES", resourceCulture);
            }
        }
        
        internal static string CHKDNTSHOWCONTENT {
            get {
                return ResourceManager.GetString("CHKDNTSHOWCONTENT", resourceCulture);
            }
        }

        internal static string COMP_PROGRESSSUC_ACTION {
            get {
                return ResourceManager.GetString("COMP_PROGRESSSUC_ACTION", resourceCulture);
            }
        }
        
        internal static string COMP_PROGRESSSUC_OF {
            get {
                return ResourceManager.GetString("COMP_PROGRESSSUC_OF", resourceCulture);
            }
        }
        
        internal static string COMP_PROGRESSSUC_OPERATION {
            get {
                return ResourceManager.GetString("COMP_PROGRESSSUC_OPERATION", resourceCulture);
            }
        }

        internal static string COMP_PROGRESSSUC_STEP {
            get {
                return ResourceManager.GetString("COMP_PROGRESSSUC_STEP", resourceCulture);
            }
        }

        internal static string Compressing {
            get {
                return ResourceManager.GetString("Compressing", resourceCulture);
            }
        }

        internal static string CONFIG_DATA_OVERWRITE_CONFIRMATION_CAPTION {
            get {
                return ResourceManager.GetString("CONFIG_DATA_OVERWRITE_CONFIRMATION_CAPTION", resourceCulture);
            }
        }
        
        internal static string CONFIG_DATA_OVERWRITE_CONFIRMATION_MESSAGE {
            get {
                return ResourceManager.GetString("CONFIG_DATA_OVERWRITE_CONFIRMATION_MESSAGE", resourceCulture);
            }
        }
        
        internal static string CONFIGSUMMARYUC_ARCHIVE_PASSWORD {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_ARCHIVE_PASSWORD", resourceCulture);
            }
        }

        internal static string CONFIGSUMMARYUC_ARCHIVEDATE {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_ARCHIVEDATE", resourceCulture);
            }
        }
        
        internal static string CONFIGSUMMARYUC_ARCHIVEDTO {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_ARCHIVEDTO", resourceCulture);
            }
        }

        internal static string CONFIGSUMMARYUC_ARCHIVESIZE {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_ARCHIVESIZE", resourceCulture);
            }
        }
        
        internal static string CONFIGSUMMARYUC_CHK_SHOWUNSUPPORTEDTYPES {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_CHK_SHOWUNSUPPORTEDTYPES", resourceCulture);
            }
        }
        
        internal static string CONFIGSUMMARYUC_COMPONENT {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_COMPONENT", resourceCulture);
            }
        }

        internal static string CONFIGSUMMARYUC_COMPUTER {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_COMPUTER", resourceCulture);
            }
        }
        
        internal static string CONFIGSUMMARYUC_COUNT {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_COUNT", resourceCulture);
            }
        }

        internal static string CONFIGSUMMARYUC_DETAILS {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_DETAILS", resourceCulture);
            }
        }

        internal static string CONFIGSUMMARYUC_HARDDRIVE {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_HARDDRIVE", resourceCulture);
            }
        }

        internal static string CONFIGSUMMARYUC_INSTALLED_PATH {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_INSTALLED_PATH", resourceCulture);
            }
        }
        
        internal static string CONFIGSUMMARYUC_INSTALLEDON {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_INSTALLEDON", resourceCulture);
            }
        }
        
        internal static string CONFIGSUMMARYUC_ITEMS {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_ITEMS", resourceCulture);
            }
        }

        internal static string CONFIGSUMMARYUC_OP_SYSTEM {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_OP_SYSTEM", resourceCulture);
            }
        }

        internal static string CONFIGSUMMARYUC_PMEVERSION {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_PMEVERSION", resourceCulture);
            }
        }
        
        internal static string CONFIGSUMMARYUC_SQLSERVER_VERSION {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_SQLSERVER_VERSION", resourceCulture);
            }
        }
        
        internal static string CONFIGSUMMARYUC_WEB_URL {
            get {
                return ResourceManager.GetString("CONFIGSUMMARYUC_WEB_URL", resourceCulture);
            }
        }
        
        internal static string CONTENTUC_ARCHIVE_INFO {
            get {
                return ResourceManager.GetString("CONTENTUC_ARCHIVE_INFO", resourceCulture);
            }
        }
        
        internal static string CONTENTUC_CHECKBOX_TEXT_SHOWUNSUPPORTEDTYPES {
            get {
                return ResourceManager.GetString("CONTENTUC_CHECKBOX_TEXT_SHOWUNSUPPORTEDTYPES", resourceCulture);
            }
        }
        
        internal static string CONTENTUC_COMPONENTS {
            get {
                return ResourceManager.GetString("CONTENTUC_COMPONENTS", resourceCulture);
            }
        }
        
        internal static string CONTENTUC_COMPTYPES {
            get {
                return ResourceManager.GetString("CONTENTUC_COMPTYPES", resourceCulture);
            }
        }
        
        internal static string CONTENTUC_SYSTEM_INFO {
            get {
                return ResourceManager.GetString("CONTENTUC_SYSTEM_INFO", resourceCulture);
            }
        }
        
        internal static string CONTENTUC_TITLE {
            get {
                return ResourceManager.GetString("CONTENTUC_TITLE", resourceCulture);
            }
        }

        internal static string DIR_NOT_EXIST {
            get {
                return ResourceManager.GetString("DIR_NOT_EXIST", resourceCulture);
            }
        }
        
        internal static string DISTSYSTEM_FURTHERACTIONS_MESSAGE {
            get {
                return ResourceManager.GetString("DISTSYSTEM_FURTHERACTIONS_MESSAGE", resourceCulture);
            }
        }
        
        internal static string DISTSYSTEM_FURTHERACTIONS_TITLE {
            get {
                return ResourceManager.GetString("DISTSYSTEM_FURTHERACTIONS_TITLE", resourceCulture);
            }
        }

        internal static string DSM_AVAILABLE_FREE_SPACE {
            get {
                return ResourceManager.GetString("DSM_AVAILABLE_FREE_SPACE", resourceCulture);
            }
        }
        
        internal static string DSM_BLOCKING_THRESHOLD_ACTION {
            get {
                return ResourceManager.GetString("DSM_BLOCKING_THRESHOLD_ACTION", resourceCulture);
            }
        }
        
        internal static string DSM_BLOCKING_THRESHOLD_MET {
            get {
                return ResourceManager.GetString("DSM_BLOCKING_THRESHOLD_MET", resourceCulture);
            }
        }
        
        internal static string DSM_DRIVE_NAME {
            get {
                return ResourceManager.GetString("DSM_DRIVE_NAME", resourceCulture);
            }
        }
        
        internal static string DSM_MESSAGE_TITLE {
            get {
                return ResourceManager.GetString("DSM_MESSAGE_TITLE", resourceCulture);
            }
        }
        
        internal static string DSM_REQUIRED_SPACE {
            get {
                return ResourceManager.GetString("DSM_REQUIRED_SPACE", resourceCulture);
            }
        }

        internal static string DSM_RESULTING_FREE_SPACE {
            get {
                return ResourceManager.GetString("DSM_RESULTING_FREE_SPACE", resourceCulture);
            }
        }

        internal static string DSM_TOTAL_SIZE {
            get {
                return ResourceManager.GetString("DSM_TOTAL_SIZE", resourceCulture);
            }
        }
        
        internal static string DSM_WARNING_THRESHOLD_ACTION {
            get {
                return ResourceManager.GetString("DSM_WARNING_THRESHOLD_ACTION", resourceCulture);
            }
        }

        internal static string DSM_WARNING_THRESHOLD_MET {
            get {
                return ResourceManager.GetString("DSM_WARNING_THRESHOLD_MET", resourceCulture);
            }
        }
        
        internal static string ERROR_ATTACHMENT_REMOVE {
            get {
                return ResourceManager.GetString("ERROR_ATTACHMENT_REMOVE", resourceCulture);
            }
        }

        internal static string ERROR_DATABASE_CONNECTION {
            get {
                return ResourceManager.GetString("ERROR_DATABASE_CONNECTION", resourceCulture);
            }
        }
        
        internal static string ERROR_DOLOADFROMSYSTEM {
            get {
                return ResourceManager.GetString("ERROR_DOLOADFROMSYSTEM", resourceCulture);
            }
        }
        
        internal static string ERROR_INITIALIZATION_DETAIL {
            get {
                return ResourceManager.GetString("ERROR_INITIALIZATION_DETAIL", resourceCulture);
            }
        }
        
        internal static string ERROR_INITIALIZATION_TITLE {
            get {
                return ResourceManager.GetString("ERROR_INITIALIZATION_TITLE", resourceCulture);
            }
        }
        
        internal static string ERROR_UNSUPPORTED_ARCHIVE {
            get {
                return ResourceManager.GetString("ERROR_UNSUPPORTED_ARCHIVE", resourceCulture);
            }
        }
        
        internal static string ExtractingFileFromArchive {
            get {
                return ResourceManager.GetString("ExtractingFileFromArchive", resourceCulture);
            }
        }

        internal static string FILE_NOT_FOUND_MESSAGE {
            get {
                return ResourceManager.GetString("FILE_NOT_FOUND_MESSAGE", resourceCulture);
            }
        }
        
        internal static string FIRST_LINE_TSE_DIALOG {
            get {
                return ResourceManager.GetString("FIRST_LINE_TSE_DIALOG", resourceCulture);
            }
        }

        internal static string HEADER_DETAILS_PANE {
            get {
                return ResourceManager.GetString("HEADER_DETAILS_PANE", resourceCulture);
            }
        }
        
        internal static string HEADER_FILTER_PANE {
            get {
                return ResourceManager.GetString("HEADER_FILTER_PANE", resourceCulture);
            }
        }
        
        internal static string IMPORTANT {
            get {
                return ResourceManager.GetString("IMPORTANT", resourceCulture);
            }
        }
        
        internal static string LOAD_FROM_TEXT {
            get {
                return ResourceManager.GetString("LOAD_FROM_TEXT", resourceCulture);
            }
        }
        
        internal static string LOG_ATTACHMENT_ADDED {
            get {
                return ResourceManager.GetString("LOG_ATTACHMENT_ADDED", resourceCulture);
            }
        }

        internal static string LOG_ATTACHMENT_REMOVED {
            get {
                return ResourceManager.GetString("LOG_ATTACHMENT_REMOVED", resourceCulture);
            }
        }
        
        internal static string LOG_NOTE_TEXT_ADDED {
            get {
                return ResourceManager.GetString("LOG_NOTE_TEXT_ADDED", resourceCulture);
            }
        }
        
        internal static string LOG_NOTE_TEXT_DELETED {
            get {
                return ResourceManager.GetString("LOG_NOTE_TEXT_DELETED", resourceCulture);
            }
        }
        
        internal static string LoginDialogMessageFormat {
            get {
                return ResourceManager.GetString("LoginDialogMessageFormat", resourceCulture);
            }
        }
        
        internal static string LOGUC_ACTION {
            get {
                return ResourceManager.GetString("LOGUC_ACTION", resourceCulture);
            }
        }

        internal static string LOGUC_COMP_NAME {
            get {
                return ResourceManager.GetString("LOGUC_COMP_NAME", resourceCulture);
            }
        }
        
        internal static string LOGUC_COMP_TYPE {
            get {
                return ResourceManager.GetString("LOGUC_COMP_TYPE", resourceCulture);
            }
        }
        
        internal static string LOGUC_DATE {
            get {
                return ResourceManager.GetString("LOGUC_DATE", resourceCulture);
            }
        }

        internal static string LOGUC_ENTRIES {
            get {
                return ResourceManager.GetString("LOGUC_ENTRIES", resourceCulture);
            }
        }
        
        internal static string LOGUC_MESSAGE {
            get {
                return ResourceManager.GetString("LOGUC_MESSAGE", resourceCulture);
            }
        }
        
        internal static string LOGUC_TIMESTAMP {
            get {
                return ResourceManager.GetString("LOGUC_TIMESTAMP", resourceCulture);
            }
        }
        
        internal static string LOGUC_TYPE {
            get {
                return ResourceManager.GetString("LOGUC_TYPE", resourceCulture);
            }
        }
        
        internal static string MAIN_OP_LOAD {
            get {
                return ResourceManager.GetString("MAIN_OP_LOAD", resourceCulture);
            }
        }
        
        internal static string MAIN_OP_READ_FROM_SYSTEM {
            get {
                return ResourceManager.GetString("MAIN_OP_READ_FROM_SYSTEM", resourceCulture);
            }
        }

        internal static string MAIN_OP_SAVE {
            get {
                return ResourceManager.GetString("MAIN_OP_SAVE", resourceCulture);
            }
        }

        internal static string MAIN_OP_WRITE_TO_SYSTEM {
            get {
                return ResourceManager.GetString("MAIN_OP_WRITE_TO_SYSTEM", resourceCulture);
            }
        }

        internal static string MESSAGE_ARCHIVE_PASSWORD {
            get {
                return ResourceManager.GetString("MESSAGE_ARCHIVE_PASSWORD", resourceCulture);
            }
        }
        
        internal static string MSG_OPERATION_CANCELED {
            get {
                return ResourceManager.GetString("MSG_OPERATION_CANCELED", resourceCulture);
            }
        }

        internal static string MSG_OPERATION_COMPLETED {
            get {
                return ResourceManager.GetString("MSG_OPERATION_COMPLETED", resourceCulture);
            }
        }
        
        internal static string MSG_OPERATION_STOPED {
            get {
                return ResourceManager.GetString("MSG_OPERATION_STOPED", resourceCulture);
            }
        }
        
        internal static string NO_HISTORICAL_ARCHIVED_DATA {
            get {
                return ResourceManager.GetString("NO_HISTORICAL_ARCHIVED_DATA", resourceCulture);
            }
        }
        
        internal static string NO_HISTORICAL_DATA_ARCHIVE_IN_ARCHIVE {
            get {
                return ResourceManager.GetString("NO_HISTORICAL_DATA_ARCHIVE_IN_ARCHIVE", resourceCulture);
            }
        }
        
        internal static string NO_HISTORICAL_DATA_IN_ARCHIVE {
            get {
                return ResourceManager.GetString("NO_HISTORICAL_DATA_IN_ARCHIVE", resourceCulture);
            }
        }

        internal static string NOT_NULL_ARCHIVEPATH {
            get {
                return ResourceManager.GetString("NOT_NULL_ARCHIVEPATH", resourceCulture);
            }
        }
        
        internal static string NOTES_FORARCHIVE {
            get {
                return ResourceManager.GetString("NOTES_FORARCHIVE", resourceCulture);
            }
        }
        
        internal static string NOTES_FORSYSTEM {
            get {
                return ResourceManager.GetString("NOTES_FORSYSTEM", resourceCulture);
            }
        }
        
        internal static string NOTES_HEADER {
            get {
                return ResourceManager.GetString("NOTES_HEADER", resourceCulture);
            }
        }
        
        internal static string NOTES_HEADERMAIN {
            get {
                return ResourceManager.GetString("NOTES_HEADERMAIN", resourceCulture);
            }
        }
        
        internal static string NotesGridDefaultText {
            get {
                return ResourceManager.GetString("NotesGridDefaultText", resourceCulture);
            }
        }

        internal static string NOTESNEW_HEADER {
            get {
                return ResourceManager.GetString("NOTESNEW_HEADER", resourceCulture);
            }
        }
        
        internal static string NOTESUC_DATE {
            get {
                return ResourceManager.GetString("NOTESUC_DATE", resourceCulture);
            }
        }

        internal static string NOTESUC_DATE1 {
            get {
                return ResourceManager.GetString("NOTESUC_DATE1", resourceCulture);
            }
        }
        
        internal static string NOTESUC_DELETE {
            get {
                return ResourceManager.GetString("NOTESUC_DELETE", resourceCulture);
            }
        }
        
        internal static string NOTESUC_ENTERED_BY {
            get {
                return ResourceManager.GetString("NOTESUC_ENTERED_BY", resourceCulture);
            }
        }
        
        internal static string NOTESUC_ENTEREDBY {
            get {
                return ResourceManager.GetString("NOTESUC_ENTEREDBY", resourceCulture);
            }
        }

        internal static string NOTESUC_NEW {
            get {
                return ResourceManager.GetString("NOTESUC_NEW", resourceCulture);
            }
        }
        
        internal static string NOTESUC_NEXT {
            get {
                return ResourceManager.GetString("NOTESUC_NEXT", resourceCulture);
            }
        }

        internal static string NOTESUC_PREVIOUS {
            get {
                return ResourceManager.GetString("NOTESUC_PREVIOUS", resourceCulture);
            }
        }
        
        internal static string NOTESUC_SUBJECT {
            get {
                return ResourceManager.GetString("NOTESUC_SUBJECT", resourceCulture);
            }
        }
        
        internal static string NOTESUC_SUBJECT1 {
            get {
                return ResourceManager.GetString("NOTESUC_SUBJECT1", resourceCulture);
            }
        }

        internal static string NOTESUC_TITLE {
            get {
                return ResourceManager.GetString("NOTESUC_TITLE", resourceCulture);
            }
        }

        internal static string OPERATION_LOAD_SYSTEM {
            get {
                return ResourceManager.GetString("OPERATION_LOAD_SYSTEM", resourceCulture);
            }
        }

        internal static string OPERATION_LOAD_SYSTEM_CANCELLED {
            get {
                return ResourceManager.GetString("OPERATION_LOAD_SYSTEM_CANCELLED", resourceCulture);
            }
        }
        
        internal static string OPERATION_STOPPED {
            get {
                return ResourceManager.GetString("OPERATION_STOPPED", resourceCulture);
            }
        }
        
        internal static string OPERATIONCOMPLETEUC_COMPONENTS {
            get {
                return ResourceManager.GetString("OPERATIONCOMPLETEUC_COMPONENTS", resourceCulture);
            }
        }
        
        internal static string OPERATIONCOMPLETEUC_SHOW_UNSUPPOTED_TYPES {
            get {
                return ResourceManager.GetString("OPERATIONCOMPLETEUC_SHOW_UNSUPPOTED_TYPES", resourceCulture);
            }
        }

        internal static string PATH_NOT_EXIST {
            get {
                return ResourceManager.GetString("PATH_NOT_EXIST", resourceCulture);
            }
        }
        
        internal static string RFS_COMPLETE_NO_ERRORS {
            get {
                return ResourceManager.GetString("RFS_COMPLETE_NO_ERRORS", resourceCulture);
            }
        }
        
        internal static string RFS_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("RFS_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }

        internal static string SAVE_SYSTEM_STATUS {
            get {
                return ResourceManager.GetString("SAVE_SYSTEM_STATUS", resourceCulture);
            }
        }
        
        internal static string SECOND_LINE_TSE_DIALOG {
            get {
                return ResourceManager.GetString("SECOND_LINE_TSE_DIALOG", resourceCulture);
            }
        }
        
        internal static string STA_COMPLETE_NO_ERRORS {
            get {
                return ResourceManager.GetString("STA_COMPLETE_NO_ERRORS", resourceCulture);
            }
        }

        internal static string STA_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("STA_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }
        
        internal static string STA_ENCRYPTIONKEY_MESSAGE {
            get {
                return ResourceManager.GetString("STA_ENCRYPTIONKEY_MESSAGE", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_APPMODS_DB {
            get {
                return ResourceManager.GetString("STA_OPTION_APPMODS_DB", resourceCulture);
            }
        }

        internal static string STA_OPTION_ARCHIVED_HISTORICAL_DATA {
            get {
                return ResourceManager.GetString("STA_OPTION_ARCHIVED_HISTORICAL_DATA", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_CANCEL {
            get {
                return ResourceManager.GetString("STA_OPTION_CANCEL", resourceCulture);
            }
        }

        internal static string STA_OPTION_HISTORICAL_DATA {
            get {
                return ResourceManager.GetString("STA_OPTION_HISTORICAL_DATA", resourceCulture);
            }
        }

        internal static string STA_OPTION_HISTORICAL_DATA_END_DATE {
            get {
                return ResourceManager.GetString("STA_OPTION_HISTORICAL_DATA_END_DATE", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_HISTORICAL_DATA_SIZE {
            get {
                return ResourceManager.GetString("STA_OPTION_HISTORICAL_DATA_SIZE", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_HISTORICAL_DATA_START_DATE {
            get {
                return ResourceManager.GetString("STA_OPTION_HISTORICAL_DATA_START_DATE", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_HISTORICAL_DATA_WARNING {
            get {
                return ResourceManager.GetString("STA_OPTION_HISTORICAL_DATA_WARNING", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_HISTORICAL_WARNING {
            get {
                return ResourceManager.GetString("STA_OPTION_HISTORICAL_WARNING", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_NETWORK_DB {
            get {
                return ResourceManager.GetString("STA_OPTION_NETWORK_DB", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_PASSWORD {
            get {
                return ResourceManager.GetString("STA_OPTION_PASSWORD", resourceCulture);
            }
        }

        internal static string STA_OPTION_PASSWORD_EMPTY {
            get {
                return ResourceManager.GetString("STA_OPTION_PASSWORD_EMPTY", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_PASSWORD_PROTECTED {
            get {
                return ResourceManager.GetString("STA_OPTION_PASSWORD_PROTECTED", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_PASSWORDS_DO_NOT_MATCH {
            get {
                return ResourceManager.GetString("STA_OPTION_PASSWORDS_DO_NOT_MATCH", resourceCulture);
            }
        }

        internal static string STA_OPTION_PASSWORDS_MATCH {
            get {
                return ResourceManager.GetString("STA_OPTION_PASSWORDS_MATCH", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_SAVE {
            get {
                return ResourceManager.GetString("STA_OPTION_SAVE", resourceCulture);
            }
        }

        internal static string STA_OPTION_SELECT {
            get {
                return ResourceManager.GetString("STA_OPTION_SELECT", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_SELECT_HISTORICAL {
            get {
                return ResourceManager.GetString("STA_OPTION_SELECT_HISTORICAL", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_SELECT_LOCATIONS {
            get {
                return ResourceManager.GetString("STA_OPTION_SELECT_LOCATIONS", resourceCulture);
            }
        }
        
        internal static string STA_OPTION_VERIFY_PASSWORD {
            get {
                return ResourceManager.GetString("STA_OPTION_VERIFY_PASSWORD", resourceCulture);
            }
        }
        
        internal static string STA_PASSWORDS_NOT_MATCHED {
            get {
                return ResourceManager.GetString("STA_PASSWORDS_NOT_MATCHED", resourceCulture);
            }
        }

        internal static string StateLoadFromArchiveFirst {
            get {
                return ResourceManager.GetString("StateLoadFromArchiveFirst", resourceCulture);
            }
        }
        
        internal static string StateNoSysAdminRole {
            get {
                return ResourceManager.GetString("StateNoSysAdminRole", resourceCulture);
            }
        }
        
        internal static string StateReadFromSystemFirst {
            get {
                return ResourceManager.GetString("StateReadFromSystemFirst", resourceCulture);
            }
        }
        
        internal static string StateSupportedSourceInstallations {
            get {
                return ResourceManager.GetString("StateSupportedSourceInstallations", resourceCulture);
            }
        }
        
        internal static string StateSupportedTargetInstallations {
            get {
                return ResourceManager.GetString("StateSupportedTargetInstallations", resourceCulture);
            }
        }
        
        internal static string StateTargetVersionOlderThanDbVersion {
            get {
                return ResourceManager.GetString("StateTargetVersionOlderThanDbVersion", resourceCulture);
            }
        }
        
        internal static string StateUnconventionalDbNames {
            get {
                return ResourceManager.GetString("StateUnconventionalDbNames", resourceCulture);
            }
        }
        
        internal static string StateUnsupportedPowerMonitoringSystem {
            get {
                return ResourceManager.GetString("StateUnsupportedPowerMonitoringSystem", resourceCulture);
            }
        }
        
        internal static string StateUnsupportedReadFromSystemVersion {
            get {
                return ResourceManager.GetString("StateUnsupportedReadFromSystemVersion", resourceCulture);
            }
        }
        
        internal static string StateUnsupportedWriteToSystemVersion {
            get {
                return ResourceManager.GetString("StateUnsupportedWriteToSystemVersion", resourceCulture);
            }
        }
        
        internal static string TB_TEXT_UNSAVED_ARCHIVE {
            get {
                return ResourceManager.GetString("TB_TEXT_UNSAVED_ARCHIVE", resourceCulture);
            }
        }

        internal static string TB_TEXT_UNSAVED_NOTES {
            get {
                return ResourceManager.GetString("TB_TEXT_UNSAVED_NOTES", resourceCulture);
            }
        }
        
        internal static string TEXT_ABOUT {
            get {
                return ResourceManager.GetString("TEXT_ABOUT", resourceCulture);
            }
        }

        internal static string TEXT_ACTION {
            get {
                return ResourceManager.GetString("TEXT_ACTION", resourceCulture);
            }
        }

        internal static string TEXT_AN_ERROR_OCCURED {
            get {
                return ResourceManager.GetString("TEXT_AN_ERROR_OCCURED", resourceCulture);
            }
        }

        internal static string TEXT_ANALYSE {
            get {
                return ResourceManager.GetString("TEXT_ANALYSE", resourceCulture);
            }
        }
        
        internal static string TEXT_ARCHIVE {
            get {
                return ResourceManager.GetString("TEXT_ARCHIVE", resourceCulture);
            }
        }

        internal static string TEXT_ARCHIVE_CONFIG {
            get {
                return ResourceManager.GetString("TEXT_ARCHIVE_CONFIG", resourceCulture);
            }
        }
        
        internal static string TEXT_ARCHIVE_DATE {
            get {
                return ResourceManager.GetString("TEXT_ARCHIVE_DATE", resourceCulture);
            }
        }
        
        internal static string TEXT_ARCHIVE_DOES_NOT_EXIST {
            get {
                return ResourceManager.GetString("TEXT_ARCHIVE_DOES_NOT_EXIST", resourceCulture);
            }
        }
        
        internal static string TEXT_ARCHIVE_SIZE {
            get {
                return ResourceManager.GetString("TEXT_ARCHIVE_SIZE", resourceCulture);
            }
        }
        
        internal static string TEXT_ARCHIVE_TO {
            get {
                return ResourceManager.GetString("TEXT_ARCHIVE_TO", resourceCulture);
            }
        }
        
        internal static string TEXT_ARCHIVING {
            get {
                return ResourceManager.GetString("TEXT_ARCHIVING", resourceCulture);
            }
        }

        internal static string TEXT_ASSESSMENT {
            get {
                return ResourceManager.GetString("TEXT_ASSESSMENT", resourceCulture);
            }
        }
        
        internal static string TEXT_Attach {
            get {
                return ResourceManager.GetString("TEXT_Attach", resourceCulture);
            }
        }

        internal static string TEXT_ATTACH_TOARCHIVE {
            get {
                return ResourceManager.GetString("TEXT_ATTACH_TOARCHIVE", resourceCulture);
            }
        }
        
        internal static string TEXT_ATTACHMENT {
            get {
                return ResourceManager.GetString("TEXT_ATTACHMENT", resourceCulture);
            }
        }
        
        internal static string TEXT_ATTACHMENT_CNFRM_DELETE {
            get {
                return ResourceManager.GetString("TEXT_ATTACHMENT_CNFRM_DELETE", resourceCulture);
            }
        }
        
        internal static string TEXT_ATTACHMENT_DATE_ADDED {
            get {
                return ResourceManager.GetString("TEXT_ATTACHMENT_DATE_ADDED", resourceCulture);
            }
        }
        
        internal static string TEXT_ATTACHMENT_DATE_MODIFIED {
            get {
                return ResourceManager.GetString("TEXT_ATTACHMENT_DATE_MODIFIED", resourceCulture);
            }
        }
        
        internal static string TEXT_ATTACHMENT_NAME {
            get {
                return ResourceManager.GetString("TEXT_ATTACHMENT_NAME", resourceCulture);
            }
        }
        
        internal static string TEXT_ATTACHMENT_SIZE {
            get {
                return ResourceManager.GetString("TEXT_ATTACHMENT_SIZE", resourceCulture);
            }
        }
        
        internal static string TEXT_ATTACHMENT_TYPE {
            get {
                return ResourceManager.GetString("TEXT_ATTACHMENT_TYPE", resourceCulture);
            }
        }
        
        internal static string TEXT_ATTACHMENTS {
            get {
                return ResourceManager.GetString("TEXT_ATTACHMENTS", resourceCulture);
            }
        }

        internal static string TEXT_CAN_NOT_DELETE_NOTE {
            get {
                return ResourceManager.GetString("TEXT_CAN_NOT_DELETE_NOTE", resourceCulture);
            }
        }

        internal static string TEXT_CANCEL {
            get {
                return ResourceManager.GetString("TEXT_CANCEL", resourceCulture);
            }
        }
        
        internal static string TEXT_CB_SKIP {
            get {
                return ResourceManager.GetString("TEXT_CB_SKIP", resourceCulture);
            }
        }
        
        internal static string TEXT_CHECK_DETECTED_ISSUE {
            get {
                return ResourceManager.GetString("TEXT_CHECK_DETECTED_ISSUE", resourceCulture);
            }
        }

        internal static string TEXT_CHECK_ISSUES {
            get {
                return ResourceManager.GetString("TEXT_CHECK_ISSUES", resourceCulture);
            }
        }

        internal static string TEXT_CLEAR_FILTER {
            get {
                return ResourceManager.GetString("TEXT_CLEAR_FILTER", resourceCulture);
            }
        }
        
        internal static string TEXT_CLOSE {
            get {
                return ResourceManager.GetString("TEXT_CLOSE", resourceCulture);
            }
        }
        
        internal static string TEXT_COMP_NAME {
            get {
                return ResourceManager.GetString("TEXT_COMP_NAME", resourceCulture);
            }
        }

        internal static string TEXT_COMP_TYPE {
            get {
                return ResourceManager.GetString("TEXT_COMP_TYPE", resourceCulture);
            }
        }

        internal static string TEXT_COMP_TYPE_ERROR {
            get {
                return ResourceManager.GetString("TEXT_COMP_TYPE_ERROR", resourceCulture);
            }
        }

        internal static string TEXT_COMP_TYPES {
            get {
                return ResourceManager.GetString("TEXT_COMP_TYPES", resourceCulture);
            }
        }

        internal static string TEXT_COMPLETE {
            get {
                return ResourceManager.GetString("TEXT_COMPLETE", resourceCulture);
            }
        }
        
        internal static string TEXT_COMPLETED {
            get {
                return ResourceManager.GetString("TEXT_COMPLETED", resourceCulture);
            }
        }
        
        internal static string TEXT_COMPONENT_COLON {
            get {
                return ResourceManager.GetString("TEXT_COMPONENT_COLON", resourceCulture);
            }
        }
        
        internal static string TEXT_COMPONENT_TYPE {
            get {
                return ResourceManager.GetString("TEXT_COMPONENT_TYPE", resourceCulture);
            }
        }
        
        internal static string TEXT_COMPONENTS {
            get {
                return ResourceManager.GetString("TEXT_COMPONENTS", resourceCulture);
            }
        }
        
        internal static string TEXT_COMPUTER {
            get {
                return ResourceManager.GetString("TEXT_COMPUTER", resourceCulture);
            }
        }

        internal static string TEXT_CONFIG_EXCEPTION {
            get {
                return ResourceManager.GetString("TEXT_CONFIG_EXCEPTION", resourceCulture);
            }
        }

        internal static string TEXT_CONFIGSAVEDSYSTEM {
            get {
                return ResourceManager.GetString("TEXT_CONFIGSAVEDSYSTEM", resourceCulture);
            }
        }

        internal static string TEXT_CONFIRMATION {
            get {
                return ResourceManager.GetString("TEXT_CONFIRMATION", resourceCulture);
            }
        }

        internal static string TEXT_CONFIRMATION_DELETE {
            get {
                return ResourceManager.GetString("TEXT_CONFIRMATION_DELETE", resourceCulture);
            }
        }
        
        internal static string TEXT_CONFIRMATION_NO {
            get {
                return ResourceManager.GetString("TEXT_CONFIRMATION_NO", resourceCulture);
            }
        }
        
        internal static string TEXT_CONFIRMATION_TEXT {
            get {
                return ResourceManager.GetString("TEXT_CONFIRMATION_TEXT", resourceCulture);
            }
        }
        
        internal static string TEXT_CONFIRMATION_TEXT_GENERAL {
            get {
                return ResourceManager.GetString("TEXT_CONFIRMATION_TEXT_GENERAL", resourceCulture);
            }
        }

        internal static string TEXT_CONFIRMATION_TEXT_HEADER {
            get {
                return ResourceManager.GetString("TEXT_CONFIRMATION_TEXT_HEADER", resourceCulture);
            }
        }
        
        internal static string TEXT_CONFIRMATION_YES {
            get {
                return ResourceManager.GetString("TEXT_CONFIRMATION_YES", resourceCulture);
            }
        }
        
        internal static string TEXT_CONTENT {
            get {
                return ResourceManager.GetString("TEXT_CONTENT", resourceCulture);
            }
        }
        
        internal static string TEXT_CONTINUE {
            get {
                return ResourceManager.GetString("TEXT_CONTINUE", resourceCulture);
            }
        }
        
        internal static string TEXT_COPY_SYSTEM {
            get {
                return ResourceManager.GetString("TEXT_COPY_SYSTEM", resourceCulture);
            }
        }
        
        internal static string TEXT_COUNT {
            get {
                return ResourceManager.GetString("TEXT_COUNT", resourceCulture);
            }
        }

        internal static string TEXT_CPU {
            get {
                return ResourceManager.GetString("TEXT_CPU", resourceCulture);
            }
        }

        internal static string TEXT_CREDENTIALS_ARE_NOT_FOR {
            get {
                return ResourceManager.GetString("TEXT_CREDENTIALS_ARE_NOT_FOR", resourceCulture);
            }
        }
        
        internal static string TEXT_CRITERIA {
            get {
                return ResourceManager.GetString("TEXT_CRITERIA", resourceCulture);
            }
        }
        
        internal static string TEXT_CURRENT_OPERATION {
            get {
                return ResourceManager.GetString("TEXT_CURRENT_OPERATION", resourceCulture);
            }
        }

        internal static string TEXT_DATE {
            get {
                return ResourceManager.GetString("TEXT_DATE", resourceCulture);
            }
        }
        
        internal static string TEXT_DELETE_NOTE {
            get {
                return ResourceManager.GetString("TEXT_DELETE_NOTE", resourceCulture);
            }
        }
        
        internal static string TEXT_DETAILS {
            get {
                return ResourceManager.GetString("TEXT_DETAILS", resourceCulture);
            }
        }

        internal static string TEXT_DETAILS_COLON {
            get {
                return ResourceManager.GetString("TEXT_DETAILS_COLON", resourceCulture);
            }
        }

        internal static string TEXT_DISCARD_CONFIG {
            get {
                return ResourceManager.GetString("TEXT_DISCARD_CONFIG", resourceCulture);
            }
        }

        internal static string TEXT_DOES_NOT_EXIST_LOAD_ARCHIVE {
            get {
                return ResourceManager.GetString("TEXT_DOES_NOT_EXIST_LOAD_ARCHIVE", resourceCulture);
            }
        }

        internal static string TEXT_ENTER_ADMINLEVEL {
            get {
                return ResourceManager.GetString("TEXT_ENTER_ADMINLEVEL", resourceCulture);
            }
        }
        
        internal static string TEXT_ERROR {
            get {
                return ResourceManager.GetString("TEXT_ERROR", resourceCulture);
            }
        }
        
        internal static string TEXT_ERROR_COLON {
            get {
                return ResourceManager.GetString("TEXT_ERROR_COLON", resourceCulture);
            }
        }
        
        internal static string TEXT_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("TEXT_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        internal static string TEXT_ERROR_MESSAGE_COLON {
            get {
                return ResourceManager.GetString("TEXT_ERROR_MESSAGE_COLON", resourceCulture);
            }
        }
        
        internal static string TEXT_EXIT {
            get {
                return ResourceManager.GetString("TEXT_EXIT", resourceCulture);
            }
        }

        internal static string TEXT_EXPORT {
            get {
                return ResourceManager.GetString("TEXT_EXPORT", resourceCulture);
            }
        }

        internal static string TEXT_EXTRACTING {
            get {
                return ResourceManager.GetString("TEXT_EXTRACTING", resourceCulture);
            }
        }

        internal static string TEXT_FILE {
            get {
                return ResourceManager.GetString("TEXT_FILE", resourceCulture);
            }
        }

        internal static string TEXT_FILTER {
            get {
                return ResourceManager.GetString("TEXT_FILTER", resourceCulture);
            }
        }
        
        internal static string TEXT_FILTERED_COLON {
            get {
                return ResourceManager.GetString("TEXT_FILTERED_COLON", resourceCulture);
            }
        }
        
        internal static string TEXT_HARD_DRIVES {
            get {
                return ResourceManager.GetString("TEXT_HARD_DRIVES", resourceCulture);
            }
        }
        
        internal static string TEXT_HELP {
            get {
                return ResourceManager.GetString("TEXT_HELP", resourceCulture);
            }
        }
        
        internal static string TEXT_INFO_COLON {
            get {
                return ResourceManager.GetString("TEXT_INFO_COLON", resourceCulture);
            }
        }
        
        internal static string TEXT_INSTALL_CONFIGURATION {
            get {
                return ResourceManager.GetString("TEXT_INSTALL_CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string TEXT_INSTALL_SYSTEM {
            get {
                return ResourceManager.GetString("TEXT_INSTALL_SYSTEM", resourceCulture);
            }
        }
        
        internal static string TEXT_INSTALLED_ON {
            get {
                return ResourceManager.GetString("TEXT_INSTALLED_ON", resourceCulture);
            }
        }

        internal static string TEXT_INVALID_USERNAME_PASSWORD {
            get {
                return ResourceManager.GetString("TEXT_INVALID_USERNAME_PASSWORD", resourceCulture);
            }
        }
        
        internal static string TEXT_ITEM {
            get {
                return ResourceManager.GetString("TEXT_ITEM", resourceCulture);
            }
        }

        internal static string TEXT_JOB_CANCELLED_HEADER {
            get {
                return ResourceManager.GetString("TEXT_JOB_CANCELLED_HEADER", resourceCulture);
            }
        }
        
        internal static string TEXT_JOB_CANCELLED_SUBHEADER {
            get {
                return ResourceManager.GetString("TEXT_JOB_CANCELLED_SUBHEADER", resourceCulture);
            }
        }
        
        internal static string TEXT_LABEL_SOURCE_VERSION {
            get {
                return ResourceManager.GetString("TEXT_LABEL_SOURCE_VERSION", resourceCulture);
            }
        }
        
        internal static string TEXT_LOAD {
            get {
                return ResourceManager.GetString("TEXT_LOAD", resourceCulture);
            }
        }

        internal static string TEXT_LOAD_FROM {
            get {
                return ResourceManager.GetString("TEXT_LOAD_FROM", resourceCulture);
            }
        }

        internal static string TEXT_LOCAL_MACHINE {
            get {
                return ResourceManager.GetString("TEXT_LOCAL_MACHINE", resourceCulture);
            }
        }
        
        internal static string TEXT_LOG {
            get {
                return ResourceManager.GetString("TEXT_LOG", resourceCulture);
            }
        }
        
        internal static string TEXT_LOGIN {
            get {
                return ResourceManager.GetString("TEXT_LOGIN", resourceCulture);
            }
        }
        
        internal static string TEXT_LOGTYPE_DIAGNOSTIC {
            get {
                return ResourceManager.GetString("TEXT_LOGTYPE_DIAGNOSTIC", resourceCulture);
            }
        }

        internal static string TEXT_LOGTYPE_ERROR {
            get {
                return ResourceManager.GetString("TEXT_LOGTYPE_ERROR", resourceCulture);
            }
        }
        
        internal static string TEXT_LOGTYPE_INFORMATION {
            get {
                return ResourceManager.GetString("TEXT_LOGTYPE_INFORMATION", resourceCulture);
            }
        }
        
        internal static string TEXT_LOGTYPE_NONE {
            get {
                return ResourceManager.GetString("TEXT_LOGTYPE_NONE", resourceCulture);
            }
        }

        internal static string TEXT_LOGTYPE_WARNING {
            get {
                return ResourceManager.GetString("TEXT_LOGTYPE_WARNING", resourceCulture);
            }
        }
        
        internal static string TEXT_MESSAGE {
            get {
                return ResourceManager.GetString("TEXT_MESSAGE", resourceCulture);
            }
        }
        
        internal static string TEXT_MESSAGE_BOX_TITLE {
            get {
                return ResourceManager.GetString("TEXT_MESSAGE_BOX_TITLE", resourceCulture);
            }
        }
        
        internal static string TEXT_NEXT {
            get {
                return ResourceManager.GetString("TEXT_NEXT", resourceCulture);
            }
        }

        internal static string TEXT_NO_PASSWORD {
            get {
                return ResourceManager.GetString("TEXT_NO_PASSWORD", resourceCulture);
            }
        }

        internal static string TEXT_NOTE {
            get {
                return ResourceManager.GetString("TEXT_NOTE", resourceCulture);
            }
        }

        internal static string TEXT_NOTES {
            get {
                return ResourceManager.GetString("TEXT_NOTES", resourceCulture);
            }
        }
        
        internal static string TEXT_NOTES_COLUMN {
            get {
                return ResourceManager.GetString("TEXT_NOTES_COLUMN", resourceCulture);
            }
        }
        
        internal static string TEXT_OF {
            get {
                return ResourceManager.GetString("TEXT_OF", resourceCulture);
            }
        }

        internal static string TEXT_OK {
            get {
                return ResourceManager.GetString("TEXT_OK", resourceCulture);
            }
        }
        
        internal static string TEXT_ONLINE {
            get {
                return ResourceManager.GetString("TEXT_ONLINE", resourceCulture);
            }
        }
        
        internal static string TEXT_OPERATION_COLON {
            get {
                return ResourceManager.GetString("TEXT_OPERATION_COLON", resourceCulture);
            }
        }
        
        internal static string TEXT_OPERATION_LFA {
            get {
                return ResourceManager.GetString("TEXT_OPERATION_LFA", resourceCulture);
            }
        }
        
        internal static string TEXT_OPERATION_LFA_CANCELLED {
            get {
                return ResourceManager.GetString("TEXT_OPERATION_LFA_CANCELLED", resourceCulture);
            }
        }
        
        internal static string TEXT_OPERATION_LFA_COMPLETED {
            get {
                return ResourceManager.GetString("TEXT_OPERATION_LFA_COMPLETED", resourceCulture);
            }
        }
        
        internal static string TEXT_OPERATION_LFA_COMPLETED_TITLE {
            get {
                return ResourceManager.GetString("TEXT_OPERATION_LFA_COMPLETED_TITLE", resourceCulture);
            }
        }

        internal static string TEXT_OPERATION_STA {
            get {
                return ResourceManager.GetString("TEXT_OPERATION_STA", resourceCulture);
            }
        }
        
        internal static string TEXT_OPERATION_STA_CANCELLED {
            get {
                return ResourceManager.GetString("TEXT_OPERATION_STA_CANCELLED", resourceCulture);
            }
        }
        
        internal static string TEXT_OPTCANCEL {
            get {
                return ResourceManager.GetString("TEXT_OPTCANCEL", resourceCulture);
            }
        }
        
        internal static string TEXT_OS {
            get {
                return ResourceManager.GetString("TEXT_OS", resourceCulture);
            }
        }

        internal static string TEXT_PARAMETER {
            get {
                return ResourceManager.GetString("TEXT_PARAMETER", resourceCulture);
            }
        }
        
        internal static string TEXT_PASSWORD_PROTECTED {
            get {
                return ResourceManager.GetString("TEXT_PASSWORD_PROTECTED", resourceCulture);
            }
        }
        
        internal static string TEXT_CYMEVIA_NOT_FUNCTION {
            get {
                return ResourceManager.GetString("TEXT_CYMEVIA_NOT_FUNCTION", resourceCulture);
            }
        }

        internal static string TEXT_CYMEVIA_VERSION {
            get {
                return ResourceManager.GetString("TEXT_CYMEVIA_VERSION", resourceCulture);
            }
        }
        
        internal static string TEXT_PREREQUISITES_NOT_MET {
            get {
                return ResourceManager.GetString("TEXT_PREREQUISITES_NOT_MET", resourceCulture);
            }
        }
        
        internal static string TEXT_PREVIOUS {
            get {
                return ResourceManager.GetString("TEXT_PREVIOUS", resourceCulture);
            }
        }
        
        internal static string TEXT_PROGRESSUC_OVERALL_PROGRESS {
            get {
                return ResourceManager.GetString("TEXT_PROGRESSUC_OVERALL_PROGRESS", resourceCulture);
            }
        }
        
        internal static string TEXT_PWD {
            get {
                return ResourceManager.GetString("TEXT_PWD", resourceCulture);
            }
        }
        
        internal static string TEXT_RAM {
            get {
                return ResourceManager.GetString("TEXT_RAM", resourceCulture);
            }
        }
        
        internal static string TEXT_READ {
            get {
                return ResourceManager.GetString("TEXT_READ", resourceCulture);
            }
        }
        
        internal static string TEXT_RECOMMENDATION {
            get {
                return ResourceManager.GetString("TEXT_RECOMMENDATION", resourceCulture);
            }
        }

        internal static string TEXT_REPLACE {
            get {
                return ResourceManager.GetString("TEXT_REPLACE", resourceCulture);
            }
        }
        
        internal static string TEXT_REPLACE_SYSTEM {
            get {
                return ResourceManager.GetString("TEXT_REPLACE_SYSTEM", resourceCulture);
            }
        }
        
        internal static string TEXT_REQUIRED {
            get {
                return ResourceManager.GetString("TEXT_REQUIRED", resourceCulture);
            }
        }

        internal static string TEXT_RESET {
            get {
                return ResourceManager.GetString("TEXT_RESET", resourceCulture);
            }
        }
        
        internal static string TEXT_SAVE {
            get {
                return ResourceManager.GetString("TEXT_SAVE", resourceCulture);
            }
        }

        internal static string TEXT_SAVE_CONFIGURATION {
            get {
                return ResourceManager.GetString("TEXT_SAVE_CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string TEXT_SAVE_TO {
            get {
                return ResourceManager.GetString("TEXT_SAVE_TO", resourceCulture);
            }
        }

        internal static string TEXT_SAVE_TO_SYSTEM {
            get {
                return ResourceManager.GetString("TEXT_SAVE_TO_SYSTEM", resourceCulture);
            }
        }

        internal static string TEXT_SAVE_TO_SYSTEM_CANCELLED {
            get {
                return ResourceManager.GetString("TEXT_SAVE_TO_SYSTEM_CANCELLED", resourceCulture);
            }
        }

        internal static string TEXT_SAVE_TO_SYSTEM_STOPPED {
            get {
                return ResourceManager.GetString("TEXT_SAVE_TO_SYSTEM_STOPPED", resourceCulture);
            }
        }

        internal static string TEXT_SELECT_ARCHIVE {
            get {
                return ResourceManager.GetString("TEXT_SELECT_ARCHIVE", resourceCulture);
            }
        }

        internal static string TEXT_SELECT_OPTION {
            get {
                return ResourceManager.GetString("TEXT_SELECT_OPTION", resourceCulture);
            }
        }
        
        internal static string TEXT_SERVICE_CANNOT_RESTART {
            get {
                return ResourceManager.GetString("TEXT_SERVICE_CANNOT_RESTART", resourceCulture);
            }
        }

        internal static string TEXT_SERVICE_STOPPED_HEADER {
            get {
                return ResourceManager.GetString("TEXT_SERVICE_STOPPED_HEADER", resourceCulture);
            }
        }
        
        internal static string TEXT_SERVICES_MANUALLY_RESTART {
            get {
                return ResourceManager.GetString("TEXT_SERVICES_MANUALLY_RESTART", resourceCulture);
            }
        }
        
        internal static string TEXT_SERVICES_RESTARTED {
            get {
                return ResourceManager.GetString("TEXT_SERVICES_RESTARTED", resourceCulture);
            }
        }

        internal static string TEXT_SERVICES_TO_RESTART {
            get {
                return ResourceManager.GetString("TEXT_SERVICES_TO_RESTART", resourceCulture);
            }
        }

        internal static string TEXT_SERVICES_TO_STOP {
            get {
                return ResourceManager.GetString("TEXT_SERVICES_TO_STOP", resourceCulture);
            }
        }

        internal static string TEXT_SHOW_UNSUPPORTED_TYPES {
            get {
                return ResourceManager.GetString("TEXT_SHOW_UNSUPPORTED_TYPES", resourceCulture);
            }
        }
        
        internal static string TEXT_SKIP {
            get {
                return ResourceManager.GetString("TEXT_SKIP", resourceCulture);
            }
        }

        internal static string TEXT_SORTBY_DATE_AND_TIME {
            get {
                return ResourceManager.GetString("TEXT_SORTBY_DATE_AND_TIME", resourceCulture);
            }
        }
        
        internal static string TEXT_SOURCE {
            get {
                return ResourceManager.GetString("TEXT_SOURCE", resourceCulture);
            }
        }
        
        internal static string TEXT_SOURCE_NEW {
            get {
                return ResourceManager.GetString("TEXT_SOURCE_NEW", resourceCulture);
            }
        }
        
        internal static string TEXT_SQL_VERSION {
            get {
                return ResourceManager.GetString("TEXT_SQL_VERSION", resourceCulture);
            }
        }
        
        internal static string TEXT_STATUS {
            get {
                return ResourceManager.GetString("TEXT_STATUS", resourceCulture);
            }
        }

        internal static string TEXT_STOP {
            get {
                return ResourceManager.GetString("TEXT_STOP", resourceCulture);
            }
        }

        internal static string TEXT_STOP_SERVICES {
            get {
                return ResourceManager.GetString("TEXT_STOP_SERVICES", resourceCulture);
            }
        }

        internal static string TEXT_SUMMARY {
            get {
                return ResourceManager.GetString("TEXT_SUMMARY", resourceCulture);
            }
        }

        internal static string TEXT_SUMMARY_EXPORT_COMP_TYPES_EXTN {
            get {
                return ResourceManager.GetString("TEXT_SUMMARY_EXPORT_COMP_TYPES_EXTN", resourceCulture);
            }
        }
        
        internal static string TEXT_SYSIFO_UPDATE {
            get {
                return ResourceManager.GetString("TEXT_SYSIFO_UPDATE", resourceCulture);
            }
        }
        
        internal static string TEXT_SYSTEM {
            get {
                return ResourceManager.GetString("TEXT_SYSTEM", resourceCulture);
            }
        }
        
        internal static string TEXT_SYSTEM_ERROR {
            get {
                return ResourceManager.GetString("TEXT_SYSTEM_ERROR", resourceCulture);
            }
        }
        
        internal static string TEXT_SYSTEM_NOT_CHANGE {
            get {
                return ResourceManager.GetString("TEXT_SYSTEM_NOT_CHANGE", resourceCulture);
            }
        }
        
        internal static string TEXT_SYSTEM_NOT_FOUND_MESSAGE {
            get {
                return ResourceManager.GetString("TEXT_SYSTEM_NOT_FOUND_MESSAGE", resourceCulture);
            }
        }
        
        internal static string TEXT_SYSTEM_NOT_FOUND_TITLE {
            get {
                return ResourceManager.GetString("TEXT_SYSTEM_NOT_FOUND_TITLE", resourceCulture);
            }
        }
        
        internal static string TEXT_SYSTEM_STATUS {
            get {
                return ResourceManager.GetString("TEXT_SYSTEM_STATUS", resourceCulture);
            }
        }
        
        internal static string TEXT_TARGET {
            get {
                return ResourceManager.GetString("TEXT_TARGET", resourceCulture);
            }
        }

        internal static string TEXT_TARGET_NEW {
            get {
                return ResourceManager.GetString("TEXT_TARGET_NEW", resourceCulture);
            }
        }
        
        internal static string TEXT_TARGET_SYSTEM {
            get {
                return ResourceManager.GetString("TEXT_TARGET_SYSTEM", resourceCulture);
            }
        }

        internal static string TEXT_TIME {
            get {
                return ResourceManager.GetString("TEXT_TIME", resourceCulture);
            }
        }

        internal static string TEXT_TYPE {
            get {
                return ResourceManager.GetString("TEXT_TYPE", resourceCulture);
            }
        }
        
        internal static string TEXT_UNSAVED_ARCHIVE {
            get {
                return ResourceManager.GetString("TEXT_UNSAVED_ARCHIVE", resourceCulture);
            }
        }
        
        internal static string TEXT_UNSAVED_NOTES {
            get {
                return ResourceManager.GetString("TEXT_UNSAVED_NOTES", resourceCulture);
            }
        }
        
        internal static string TEXT_UpgradeAdvisor {
            get {
                return ResourceManager.GetString("TEXT_UpgradeAdvisor", resourceCulture);
            }
        }
        
        internal static string TEXT_USER_RESTART_MANUALLY {
            get {
                return ResourceManager.GetString("TEXT_USER_RESTART_MANUALLY", resourceCulture);
            }
        }
        
        internal static string TEXT_USERNAME {
            get {
                return ResourceManager.GetString("TEXT_USERNAME", resourceCulture);
            }
        }

        internal static string TEXT_VALUE {
            get {
                return ResourceManager.GetString("TEXT_VALUE", resourceCulture);
            }
        }
        
        internal static string TEXT_VIEW_COLON {
            get {
                return ResourceManager.GetString("TEXT_VIEW_COLON", resourceCulture);
            }
        }
        
        internal static string TEXT_VIEW_ERROR_IN_LOG {
            get {
                return ResourceManager.GetString("TEXT_VIEW_ERROR_IN_LOG", resourceCulture);
            }
        }
        
        internal static string TEXT_WARNING_CANCEL_OR_UNDONE {
            get {
                return ResourceManager.GetString("TEXT_WARNING_CANCEL_OR_UNDONE", resourceCulture);
            }
        }
        
        internal static string TEXT_WARNING_COLON {
            get {
                return ResourceManager.GetString("TEXT_WARNING_COLON", resourceCulture);
            }
        }

        internal static string TEXT_WARNING_MESSAGE {
            get {
                return ResourceManager.GetString("TEXT_WARNING_MESSAGE", resourceCulture);
            }
        }
        
        internal static string TEXT_WRITE {
            get {
                return ResourceManager.GetString("TEXT_WRITE", resourceCulture);
            }
        }
        
        internal static string TEXT_WRITETOSYSTEM_CANCELLED_HEADER {
            get {
                return ResourceManager.GetString("TEXT_WRITETOSYSTEM_CANCELLED_HEADER", resourceCulture);
            }
        }
        
        internal static string TEXT_WRITETOSYSTEM_STOPPED_HEADER {
            get {
                return ResourceManager.GetString("TEXT_WRITETOSYSTEM_STOPPED_HEADER", resourceCulture);
            }
        }

        internal static string THIRD_LINE_TSE_DIALOG {
            get {
                return ResourceManager.GetString("THIRD_LINE_TSE_DIALOG", resourceCulture);
            }
        }
        
        internal static string TITLE_ARCHIVE_PASSWORD {
            get {
                return ResourceManager.GetString("TITLE_ARCHIVE_PASSWORD", resourceCulture);
            }
        }
        
        internal static string TITLE_LOGIN_WINDOW {
            get {
                return ResourceManager.GetString("TITLE_LOGIN_WINDOW", resourceCulture);
            }
        }
        
        internal static string TITLE_MAIN_WINDOW {
            get {
                return ResourceManager.GetString("TITLE_MAIN_WINDOW", resourceCulture);
            }
        }
        
        internal static string TITLE_READING_FROM_SYSTEM {
            get {
                return ResourceManager.GetString("TITLE_READING_FROM_SYSTEM", resourceCulture);
            }
        }
        
        internal static string TITLE_SAVING_TO_ARCHIVE {
            get {
                return ResourceManager.GetString("TITLE_SAVING_TO_ARCHIVE", resourceCulture);
            }
        }

        internal static string TITLE_TEXT_ATTACHMENT_ERROR {
            get {
                return ResourceManager.GetString("TITLE_TEXT_ATTACHMENT_ERROR", resourceCulture);
            }
        }

        internal static string TITLE_TEXT_ERROR {
            get {
                return ResourceManager.GetString("TITLE_TEXT_ERROR", resourceCulture);
            }
        }
        
        internal static string TITLE_TEXT_WARNING {
            get {
                return ResourceManager.GetString("TITLE_TEXT_WARNING", resourceCulture);
            }
        }

        internal static string TITLE_TSE_DIALOG {
            get {
                return ResourceManager.GetString("TITLE_TSE_DIALOG", resourceCulture);
            }
        }
        
        internal static string TITLE_UNSAVED_CHANGES {
            get {
                return ResourceManager.GetString("TITLE_UNSAVED_CHANGES", resourceCulture);
            }
        }
        
        internal static string TITLE_UNSUPPORTED_ARCHIVE {
            get {
                return ResourceManager.GetString("TITLE_UNSUPPORTED_ARCHIVE", resourceCulture);
            }
        }
        
        internal static string TITLE_WRITING_TO_SYSTEM {
            get {
                return ResourceManager.GetString("TITLE_WRITING_TO_SYSTEM", resourceCulture);
            }
        }

        internal static string TOOLTIP_HELP {
            get {
                return ResourceManager.GetString("TOOLTIP_HELP", resourceCulture);
            }
        }

        internal static string TOOLTIP_LOADFROMARCHIVE {
            get {
                return ResourceManager.GetString("TOOLTIP_LOADFROMARCHIVE", resourceCulture);
            }
        }

        internal static string TOOLTIP_READFROMSYSTEM {
            get {
                return ResourceManager.GetString("TOOLTIP_READFROMSYSTEM", resourceCulture);
            }
        }

        internal static string TOOLTIP_SAVETOARCHIVE {
            get {
                return ResourceManager.GetString("TOOLTIP_SAVETOARCHIVE", resourceCulture);
            }
        }
        
        internal static string TOOLTIP_WRITETOSYSTEM {
            get {
                return ResourceManager.GetString("TOOLTIP_WRITETOSYSTEM", resourceCulture);
            }
        }

        internal static string TXT_CONFIGURATION {
            get {
                return ResourceManager.GetString("TXT_CONFIGURATION", resourceCulture);
            }
        }

        internal static string TXT_HISTORICAL_DATA {
            get {
                return ResourceManager.GetString("TXT_HISTORICAL_DATA", resourceCulture);
            }
        }
        
        internal static string TXT_INVALID_ARCHIVE_FILE_DESCRIPTION {
            get {
                return ResourceManager.GetString("TXT_INVALID_ARCHIVE_FILE_DESCRIPTION", resourceCulture);
            }
        }
        
        internal static string TXT_INVALID_ARCHIVE_FILE_MESSAGE {
            get {
                return ResourceManager.GetString("TXT_INVALID_ARCHIVE_FILE_MESSAGE", resourceCulture);
            }
        }
        
        internal static string TXT_INVALID_ARCHIVE_FILE_TITLE {
            get {
                return ResourceManager.GetString("TXT_INVALID_ARCHIVE_FILE_TITLE", resourceCulture);
            }
        }
        
        internal static string TXT_LOADING {
            get {
                return ResourceManager.GetString("TXT_LOADING", resourceCulture);
            }
        }
        
        internal static string UNSUPPORTED_INSTALLATION_TYPE_3 {
            get {
                return ResourceManager.GetString("UNSUPPORTED_INSTALLATION_TYPE_3", resourceCulture);
            }
        }

        internal static string UNSUPPORTED_LANGUAGE_3 {
            get {
                return ResourceManager.GetString("UNSUPPORTED_LANGUAGE_3", resourceCulture);
            }
        }
        
        internal static string UNSUPPORTED_NO_SUPPORTED_SYSTEM {
            get {
                return ResourceManager.GetString("UNSUPPORTED_NO_SUPPORTED_SYSTEM", resourceCulture);
            }
        }
        
        internal static string UNSUPPORTED_SEGMENT_EDITION_2 {
            get {
                return ResourceManager.GetString("UNSUPPORTED_SEGMENT_EDITION_2", resourceCulture);
            }
        }

        internal static string UNSUPPORTED_SYSTEM_DETECTED {
            get {
                return ResourceManager.GetString("UNSUPPORTED_SYSTEM_DETECTED", resourceCulture);
            }
        }
        
        internal static string UNSUPPORTED_SYSTEM_DETECTED_READ_ACTION {
            get {
                return ResourceManager.GetString("UNSUPPORTED_SYSTEM_DETECTED_READ_ACTION", resourceCulture);
            }
        }

        internal static string UNSUPPORTED_SYSTEM_DETECTED_TITLE {
            get {
                return ResourceManager.GetString("UNSUPPORTED_SYSTEM_DETECTED_TITLE", resourceCulture);
            }
        }
        
        internal static string UNSUPPORTED_SYSTEM_DETECTED_WRITE_ACTION {
            get {
                return ResourceManager.GetString("UNSUPPORTED_SYSTEM_DETECTED_WRITE_ACTION", resourceCulture);
            }
        }

        internal static string UNSUPPORTED_VERSION_1 {
            get {
                return ResourceManager.GetString("UNSUPPORTED_VERSION_1", resourceCulture);
            }
        }
        
        internal static string UPDATE_SYSTEM_STATUS {
            get {
                return ResourceManager.GetString("UPDATE_SYSTEM_STATUS", resourceCulture);
            }
        }

        internal static string WARNING_FIRST_LINE_TSE_DIALOG {
            get {
                return ResourceManager.GetString("WARNING_FIRST_LINE_TSE_DIALOG", resourceCulture);
            }
        }
        
        internal static string WARNING_THIRD_LINE_TSE_DIALOG {
            get {
                return ResourceManager.GetString("WARNING_THIRD_LINE_TSE_DIALOG", resourceCulture);
            }
        }
        
        internal static string WARNING_TITLE_TSE_DIALOG {
            get {
                return ResourceManager.GetString("WARNING_TITLE_TSE_DIALOG", resourceCulture);
            }
        }
        
        internal static string WARNING_UCONFIG_NOT_ARCHIVED_MSG {
            get {
                return ResourceManager.GetString("WARNING_UCONFIG_NOT_ARCHIVED_MSG", resourceCulture);
            }
        }
        
        internal static string WARNING_UCONFIG_NOT_ARCHIVED_TITLE {
            get {
                return ResourceManager.GetString("WARNING_UCONFIG_NOT_ARCHIVED_TITLE", resourceCulture);
            }
        }
        
        internal static string WARNING_UNSAVEDNOTES_MSG_LINE1 {
            get {
                return ResourceManager.GetString("WARNING_UNSAVEDNOTES_MSG_LINE1", resourceCulture);
            }
        }
        
        internal static string WARNING_UNSAVEDNOTES_MSG_LINE2 {
            get {
                return ResourceManager.GetString("WARNING_UNSAVEDNOTES_MSG_LINE2", resourceCulture);
            }
        }
        
        internal static string WARNING_UNSAVEDNOTES_MSG_LINE3 {
            get {
                return ResourceManager.GetString("WARNING_UNSAVEDNOTES_MSG_LINE3", resourceCulture);
            }
        }
        
        internal static string WARNING_UNSAVEDNOTES_TITLE {
            get {
                return ResourceManager.GetString("WARNING_UNSAVEDNOTES_TITLE", resourceCulture);
            }
        }
        
        internal static string WELCOME_TEXT_MAIN_WINDOW_1 {
            get {
                return ResourceManager.GetString("WELCOME_TEXT_MAIN_WINDOW_1", resourceCulture);
            }
        }
        
        internal static string WTS_ARCHIVED_DATA_ARCHIVES {
            get {
                return ResourceManager.GetString("WTS_ARCHIVED_DATA_ARCHIVES", resourceCulture);
            }
        }
        
        internal static string WTS_ARCHIVED_DATA_SIZE {
            get {
                return ResourceManager.GetString("WTS_ARCHIVED_DATA_SIZE", resourceCulture);
            }
        }
        
        internal static string WTS_BROWSE_BUTTON_TEXT {
            get {
                return ResourceManager.GetString("WTS_BROWSE_BUTTON_TEXT", resourceCulture);
            }
        }

        internal static string WTS_CANNOT_BE_ROLLED_BACK {
            get {
                return ResourceManager.GetString("WTS_CANNOT_BE_ROLLED_BACK", resourceCulture);
            }
        }
        
        internal static string WTS_COMPLETE_NO_ERRORS {
            get {
                return ResourceManager.GetString("WTS_COMPLETE_NO_ERRORS", resourceCulture);
            }
        }

        internal static string WTS_COMPLETE_WITH_ERRORS {
            get {
                return ResourceManager.GetString("WTS_COMPLETE_WITH_ERRORS", resourceCulture);
            }
        }
        
        internal static string WTS_COMPLETED_NEXT_STEP_3 {
            get {
                return ResourceManager.GetString("WTS_COMPLETED_NEXT_STEP_3", resourceCulture);
            }
        }
        
        internal static string WTS_COMPLETED_NEXT_STEP_TITLE {
            get {
                return ResourceManager.GetString("WTS_COMPLETED_NEXT_STEP_TITLE", resourceCulture);
            }
        }

        internal static string WTS_CONFIG_COMPONENTS {
            get {
                return ResourceManager.GetString("WTS_CONFIG_COMPONENTS", resourceCulture);
            }
        }

        internal static string WTS_CONTINUE_ON_ERROR {
            get {
                return ResourceManager.GetString("WTS_CONTINUE_ON_ERROR", resourceCulture);
            }
        }
        
        internal static string WTS_CONTINUE_WRITING {
            get {
                return ResourceManager.GetString("WTS_CONTINUE_WRITING", resourceCulture);
            }
        }

        internal static string WTS_DIALOG_TITLE_1 {
            get {
                return ResourceManager.GetString("WTS_DIALOG_TITLE_1", resourceCulture);
            }
        }
        
        internal static string WTS_ENCRYPTIONKEY_EXPLANATION {
            get {
                return ResourceManager.GetString("WTS_ENCRYPTIONKEY_EXPLANATION", resourceCulture);
            }
        }
        
        internal static string WTS_INCLUDE_ARCHIVED_DATA {
            get {
                return ResourceManager.GetString("WTS_INCLUDE_ARCHIVED_DATA", resourceCulture);
            }
        }

        internal static string WTS_INCLUDE_HISTORICAL_DATA {
            get {
                return ResourceManager.GetString("WTS_INCLUDE_HISTORICAL_DATA", resourceCulture);
            }
        }

        internal static string WTS_MANUALLY_COMPLETE_CONFIGURATION {
            get {
                return ResourceManager.GetString("WTS_MANUALLY_COMPLETE_CONFIGURATION", resourceCulture);
            }
        }
        
        internal static string WTS_MIGRATION {
            get {
                return ResourceManager.GetString("WTS_MIGRATION", resourceCulture);
            }
        }
        
        internal static string WTS_OPTION_HISTORICAL_DATA_WARNING {
            get {
                return ResourceManager.GetString("WTS_OPTION_HISTORICAL_DATA_WARNING", resourceCulture);
            }
        }
        
        internal static string WTS_REPLACE_CONFIGURATION_AND_DATA {
            get {
                return ResourceManager.GetString("WTS_REPLACE_CONFIGURATION_AND_DATA", resourceCulture);
            }
        }
        
        internal static string WTS_SEE_UPGRADE_GUIDE_3 {
            get {
                return ResourceManager.GetString("WTS_SEE_UPGRADE_GUIDE_3", resourceCulture);
            }
        }

        internal static string WTS_STOP_AND_START_SERVICES {
            get {
                return ResourceManager.GetString("WTS_STOP_AND_START_SERVICES", resourceCulture);
            }
        }
        
        internal static string WTS_STOP_CONFIRMATION {
            get {
                return ResourceManager.GetString("WTS_STOP_CONFIRMATION", resourceCulture);
            }
        }
        
        internal static string WTS_STOP_CONFIRMATION_TITLE {
            get {
                return ResourceManager.GetString("WTS_STOP_CONFIRMATION_TITLE", resourceCulture);
            }
        }
        
        internal static string WTS_STOP_WRITING {
            get {
                return ResourceManager.GetString("WTS_STOP_WRITING", resourceCulture);
            }
        }
        
        internal static string WTS_TIME_DB_SIZE {
            get {
                return ResourceManager.GetString("WTS_TIME_DB_SIZE", resourceCulture);
            }
        }
        
        internal static string WTS_UPGRADE {
            get {
                return ResourceManager.GetString("WTS_UPGRADE", resourceCulture);
            }
        }
        
        internal static string WTS_WIZARD_CANCEL {
            get {
                return ResourceManager.GetString("WTS_WIZARD_CANCEL", resourceCulture);
            }
        }

        internal static string WTS_WIZARD_CLOSE {
            get {
                return ResourceManager.GetString("WTS_WIZARD_CLOSE", resourceCulture);
            }
        }
        
        internal static string WTS_WIZARD_NEXT {
            get {
                return ResourceManager.GetString("WTS_WIZARD_NEXT", resourceCulture);
            }
        }
        
        internal static string WTS_WIZARD_PREVIOUS {
            get {
                return ResourceManager.GetString("WTS_WIZARD_PREVIOUS", resourceCulture);
            }
        }

        internal static string WTS_WIZARD_STOP {
            get {
                return ResourceManager.GetString("WTS_WIZARD_STOP", resourceCulture);
            }
        }

        internal static string ZIPPINGPROGRESSUC_OPERATION {
            get {
                return ResourceManager.GetString("ZIPPINGPROGRESSUC_OPERATION", resourceCulture);
            }
        }
    }
}
