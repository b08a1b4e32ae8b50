/*
 * Holds one command-line argument: its name, its type, optional help text, and the value and state
 * set while parsing. SetValue records a raw string and marks it valid or invalid by asking the
 * type. Validate reports the state as an error, and Value and TypedValue give the result: the
 * parsed value, or the type's default when the argument is absent.
 */
using System;

namespace ValreNex.Utilities
{
    public class CommandLineArgument
    {
        #region [ Members ]

        // Fields
        private string m_Name;
        private CommandLineArgumentState m_State;
        private string m_Value;
        private CommandLineArgumentType m_ArgumentType;
        private string m_HelpDescription;

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Both a non-empty name and a type are required; the type supplies every validation rule
        /// and value conversion.
        /// </summary>
        public CommandLineArgument(string name, CommandLineArgumentType argumentType)
        {
            if (name == null || name.Length <= 0)
                throw new ArgumentException("Cannot create a command line argument without a name.");

            if (argumentType == null)
                throw new ArgumentException("Cannot create a command line argument without a type.");

            this.m_Name = name;
            this.m_ArgumentType = argumentType;
        }

        public CommandLineArgument(string name, CommandLineArgumentType argumentType, string helpDescription)
            : this(name, argumentType)
        {
            this.m_HelpDescription = helpDescription;
        }

        #endregion

        #region [ Properties ]

        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        public bool Present
        {
            get
            {
                return (State != CommandLineArgumentState.NotPresent);
            }
        }

        public CommandLineArgumentState State
        {
            get
            {
                return m_State;
            }
        }

        public bool IsValid
        {
            get
            {
                // An absent optional argument counts as valid, because its value falls back to the
                // type's default.
                return (m_State == CommandLineArgumentState.Valid || (m_State == CommandLineArgumentState.NotPresent && !m_ArgumentType.IsRequired));
            }
        }

        /// <summary>
        /// Absent and optional gives the default; absent and required throws; an invalid value
        /// throws; only a Valid state returns the stored string.
        /// </summary>
        public string Value
        {
            get
            {
                string s = null;

                switch (m_State)
                {
                    case CommandLineArgumentState.NotPresent:
                        if (m_ArgumentType.IsRequired)
                        {
                            s = String.Format("Cannot access value of required argument '{0}' that was not present on the command line", this.Name);
                            throw new ApplicationException(s);
                        }
                        else
                            s = this.m_ArgumentType.DefaultValue;
                        break;
                    case CommandLineArgumentState.Invalid:
                        s = String.Format("Cannot access value of argument '{0}' because the value on the command line '{1}' was invalid", this.Name, m_Value);
                        throw new ApplicationException(s);
                    case CommandLineArgumentState.Valid:
                        s = m_Value;
                        break;
                    default:
                        throw new ApplicationException("Unknown command line argument state enumeration: " + m_State.ToString());
                }


                return s;
            }
        }

        /// <summary>
        /// The conversion is left to the type; for a boolean type, a stored "yes" becomes the bool
        /// true.
        /// </summary>
        public object TypedValue
        {
            get
            {
                string argVal = this.Value;
                object o = this.m_ArgumentType.GetTypedValue(argVal);
                return o;
            }
        }

        public string HelpDescription
        {
            get
            {
                return m_HelpDescription;
            }
            set
            {
                m_HelpDescription = value;
            }
        }

        public CommandLineArgumentType ArgumentType
        {
            get
            {
                return m_ArgumentType;
            }
        }

        #endregion

        #region [ Methods ]

        public string GetAllowedValues()
        {
            return m_ArgumentType.GetAllowedValueList();
        }

        /// <summary>
        /// Each case only sets errorMessage and then jumps to the Valid case, which builds the
        /// result. error is set to null on success, so a variable the caller reuses never keeps an
        /// earlier error.
        /// </summary>
        public bool Validate(ref CommandLineError error)
        {
            string errorMessage = string.Empty;
            switch (m_State)
            {
                case CommandLineArgumentState.NotPresent:
                    if (this.m_ArgumentType.IsRequired)
                        errorMessage = "Required argument is missing";
                    goto case CommandLineArgumentState.Valid;
                case CommandLineArgumentState.Invalid:
                    // The invalid raw value stays in m_Value, so the error created below can show
                    // what the user typed next to the allowed list.
                    errorMessage = String.Format("Argument value is invalid, expected: {0}", this.m_ArgumentType.GetAllowedValueList());
                    goto case CommandLineArgumentState.Valid;
                case CommandLineArgumentState.Valid:
                    error = null;
                    bool ret = true;
                    if (errorMessage.Length > 0)
                    {
                        ret = false;
                        error = new CommandLineError(this.Name, m_Value, errorMessage);
                    }
                    return ret;
                default:
                    throw new ApplicationException("Unknown command line argument state enumeration: " + m_State.ToString());
            }
        }

        /// <summary>
        /// A null value means the flag had no value. It takes the type's implicit value when there
        /// is one (for a boolean type, "yes", Valid), and otherwise it is Invalid. A non-null value
        /// is stored even when the type rejects it.
        /// </summary>
        public bool SetValue(string val)
        {
            bool valid = false;
            m_Value = val;
            if (m_Value != null)
            {
                valid = m_ArgumentType.IsValid(val);
            }
            else
            {
                if (!m_ArgumentType.IsExplicit)
                {
                    m_Value = m_ArgumentType.ImplicitValue;
                    valid = true;
                }
            }
            m_State = valid ? CommandLineArgumentState.Valid : CommandLineArgumentState.Invalid;
            return valid;
        }

        public bool SetValue()
        {
            return SetValue(null);
        }

        #endregion
    }
}
