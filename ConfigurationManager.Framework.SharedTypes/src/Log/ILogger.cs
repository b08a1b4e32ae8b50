using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Log
{
    /// <summary>
    /// The program's log, as the controllers and jobs write to it.
    /// </summary>
    public interface ILogger
    {
        void Write(Log log);

        void Write(string message, LogType logType);

        void Write(string message, string componentType, Module module, LogType logType);
    }
}
