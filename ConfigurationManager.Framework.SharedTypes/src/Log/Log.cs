/*
 * Holds one log entry as independent get/set properties with no validation, so any field may stay
 * at its default or be set to null. String fields start empty, the time starts at
 * DateTime.MinValue and the log type at LogType.None, while severity and module start at their
 * enum's zero value. ToString gives a compact one-line form that carries only six of the ten
 * fields.
 */
using System;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Log
{
    /// <summary>
    /// Loggin class.
    /// </summary>
    public class Log
    {
        #region Private properties

        private LogType _logType = LogType.None;

        private string _action = string.Empty;
        private string _componentType = string.Empty;
        private string _itemName = string.Empty;
        /// <summary>
        /// DateTime.MinValue marks an entry whose time was never set, and ToString then prints a
        /// time of zero hours, minutes, seconds and milliseconds.
        /// </summary>
        private DateTime _dateTime = DateTime.MinValue;
        private string _message = string.Empty;
        private string _senderName = string.Empty;
        private string _logCode = string.Empty;
        /// <summary>
        /// This field and _module have no initializer, so each holds its enum's zero value until
        /// assigned.
        /// </summary>
        private LogSeverity _severity;
        private Module _module;

        #endregion Private properties

        #region Public Properties

        /// <summary>
        /// Message ID property.
        /// </summary>
        public string LogCode
        {
            get
            {
                return _logCode;
            }

            set
            {
                _logCode = value;
            }
        }

        /// <summary>
        /// Sender name property.
        /// </summary>
        public string SenderName
        {
            get
            {
                return _senderName;
            }

            set
            {
                _senderName = value;
            }
        }

        /// <summary>
        /// Module property.
        /// </summary>
        public Module Module
        {
            get
            {
                return _module;
            }

            set
            {
                _module = value;
            }
        }

        /// <summary>
        /// Message property.
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }

            set
            {
                _message = value;
            }
        }

        /// <summary>
        /// Date and time property.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return _dateTime;
            }

            set
            {
                _dateTime = value;
            }
        }

        /// <summary>
        /// Item name property.
        /// </summary>
        public string ItemName
        {
            get
            {
                return _itemName;
            }

            set
            {
                _itemName = value;
            }
        }

        /// <summary>
        /// Component type property.
        /// </summary>
        public string ComponentType
        {
            get
            {
                return _componentType;
            }

            set
            {
                _componentType = value;
            }
        }

        /// <summary>
        /// Action property.
        /// </summary>
        public string Action
        {
            get
            {
                return _action;
            }

            set
            {
                _action = value;
            }
        }

        /// <summary>
        /// Log type property.
        /// </summary>
        public LogType LogType
        {
            get
            {
                return _logType;
            }

            set
            {
                _logType = value;
            }
        }

        /// <summary>
        /// Severity property.
        /// </summary>
        public LogSeverity Severity
        {
            get
            {
                return _severity;
            }

            set
            {
                _severity = value;
            }
        }

        /// <summary>
        /// Method for Converting object to string.
        /// </summary>
        /// <returns>String value.</returns>
        public override string ToString()
        {
            // Fields are joined by a double bar in the order time, log type, severity, component
            // type, message, module, and LogCode, SenderName, ItemName and Action are left out.
            // The time shows hours 00-23 down to milliseconds with no date, so entries from
            // different days print alike. Enums print through their ToString, and a null string
            // prints as an empty field.
            return string.Format("{0}||{1}||{2}||{3}||{4}||{5}", _dateTime.ToString("HH:mm:ss:fff"), _logType, _severity, _componentType, _message, _module);
        }

        #endregion public properties
    }
}
