// Namespaces that parts of the program import without using a type from them. Each holds one
// empty marker type so that the imports resolve.

namespace ConfigurationManager.Framework.SharedTypes.Logging
{
    public static class LoggingNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.Extensions
{
    public static class ExtensionsNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.Globals
{
    public static class GlobalsNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.Exceptions
{
    public static class ExceptionsNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.Serializers
{
    public static class SerializersNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.Localization
{
    public static class LocalizationNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.Diagnostics
{
    public static class DiagnosticsNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.CustomEvents
{
    public static class CustomEventsNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.CSV
{
    public static class CSVNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.Classes.ConfigurationModel.Actions
{
    public static class ActionsNamespace { }
}

namespace ConfigurationManager.Framework.SharedTypes.Messages.Request
{
    public static class RequestNamespace { }
}
