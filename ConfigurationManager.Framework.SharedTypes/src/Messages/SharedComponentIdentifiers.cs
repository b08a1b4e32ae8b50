/*
 * Names used as shared component identifiers; static readonly, so values are read at run time, not
 * inlined.
 */
namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    public static class SharedComponentIdentifiers
    {
        public static readonly string AttachmentInformation = "Attachment Information";
        public static readonly string Notes = "Notes";
        public static readonly string DSMInformation = "DSM Information";
    }
}
