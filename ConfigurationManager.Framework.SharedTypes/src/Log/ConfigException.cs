using System;
using System.Runtime.Serialization;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Log
{
    /// <summary>
    /// Exception class.
    /// </summary>
    public class ConfigException : Exception, ISerializable
    {
     /// <summary>
        /// Messages collection.
        /// </summary>
        private string[] _messages;

        /// <summary>
        /// Exception path.
        /// </summary>
        private Module _exceptionPath;

       

      

        /// <summary>
        /// Additional information.
        /// </summary>
        private string _captionText = string.Empty;

       

        #region Public Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ConfigException()
        {
        }

        /// <summary>
        /// Parameterzied constructor.
        /// </summary>
        /// <param name="messages">Message collection.</param>
        public ConfigException(string[] messages): base(messages[0])
        {
            // The messages array must be non-null and hold at least one element. messages[0] is
            // read for the base call before this body runs, so null throws NullReferenceException
            // and an empty array throws IndexOutOfRangeException.
            _messages = messages;
        }

        /// <summary>
        /// Parameterzied constructor.
        /// </summary>
        /// <param name="messages">Message collection.</param>
        /// <param name="innerException">Exception object.</param>
        public ConfigException(string[] messages, Exception innerException): base(messages[0], innerException)
        {
            _messages = messages;
        }

        /// <summary>
        /// Parameterzied constructor.
        /// </summary>
        /// <param name="messages">Message collection.</param>
        /// <param name="innerException">Exception object.</param>
        /// <param name="exceptionPath">Exception path.</param>
        public ConfigException(string[] messages, Exception innerException, Module exceptionPath): base(messages[0], innerException)
        {
            _messages = messages;
            // Without this argument, ExceptionPath keeps the enum's default value.
            _exceptionPath = exceptionPath;
        }

        /// <summary>
        /// Parameterzied constructor.
        /// </summary>
        /// <param name="messages">Message collection.</param>
        /// <param name="exceptionPath">Exception path.</param>
        public ConfigException(string[] messages, Module exceptionPath): base(messages[0])
        {
            // The array is stored by reference, not copied.
            _messages = messages;
            _exceptionPath = exceptionPath;
        }

        /// <summary>
        /// Paramaterized constructor used for serialization.
        /// </summary>
        /// <param name="serializationInfo">SerializationInfo object.</param>
        /// <param name="streamingContext">StreamingContext object.</param>
        public ConfigException(SerializationInfo serializationInfo, StreamingContext streamingContext) : base(serializationInfo, streamingContext)
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Message text.
        /// </summary>
        public override string Message
        {
            // The first entry is the message. The default and deserialization constructors leave
            // _messages null, so those instances fall back to base.Message.
            get { return _messages != null && _messages.Length > 0 ? _messages[0] : base.Message; }
        }

        /// <summary>
        /// Get property for exception path.
        /// </summary>
        public Module ExceptionPath
        {
            // Keeps the enum's default value unless a constructor taking exceptionPath was used.
            get { return _exceptionPath; }
        }

        /// <summary>
        /// Message list.
        /// </summary>
        public string[] Messages
        {
            // Null for the default and deserialization constructors. Changing element 0 of the
            // returned array changes Message.
            get
            {
                return _messages;
            }
        }

        /// <summary>
        /// Get/Set property for information.
        /// </summary>
        public string CaptionText
        {
            // Starts empty, even after deserialization, since field initializers still run. It is
            // not part of Message.
            get
            {
                return _captionText;
            }

            set
            {
               _captionText = value;
            }
        }



        #endregion Public Properties
    }
}
