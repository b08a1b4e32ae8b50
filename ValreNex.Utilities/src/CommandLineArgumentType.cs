/*
 * Describes what an argument accepts: its optional default value (having none makes it required),
 * its optional implicit value (used when the flag has no value), how values are checked, and how
 * they are converted. The base type accepts any non-null string and returns it unchanged; the
 * boolean subtype accepts fixed yes/no words and converts them to bool.
 */
using System;
using System.Collections;

namespace ValreNex.Utilities
{
    public class CommandLineArgumentType
    {
        #region [ Constructors ]

        public CommandLineArgumentType()
        {
        }

        /// <summary>
        /// The default has to pass IsValid; for this base type that only excludes null.
        /// </summary>
        public CommandLineArgumentType(string defaultValue)
        {
            if (IsValid(defaultValue))
            {
                this.m_DefaultValue = defaultValue;
            }
            else
            {
                ThrowInvalidDefaultException(defaultValue);
            }
        }

        public CommandLineArgumentType(string defaultValue, string implicitValue)
            : this(defaultValue)
        {
            // The implicit value has to pass the same check as the default.
            if (IsValid(implicitValue))
            {
                this.m_ImplicitValue = implicitValue;
            }
            else
            {
                ThrowInvalidImplicitException(implicitValue);
            }
        }

        #endregion

        #region [ Members ]

        // Fields
        protected string m_DefaultValue;
        protected string m_ImplicitValue;

        #endregion

        #region [ Properties ]

        public virtual bool IsRequired
        {
            get
            {
                // Having no default is what makes an argument required.
                bool b = (m_DefaultValue == null);
                return b;
            }
        }

        public virtual bool IsExplicit
        {
            get
            {
                // Having no implicit value means the argument must always be given an explicit
                // value.
                bool b = (m_ImplicitValue == null);
                return b;
            }
        }

        public virtual string DefaultValue
        {
            get
            {
                // Reading a missing default throws, so callers check IsRequired first; setting
                // null makes the argument required.
                if (m_DefaultValue == null)
                    ThrowNoDefaultValueException();

                return m_DefaultValue;
            }
            set
            {
                m_DefaultValue = value;
            }
        }

        public virtual string ImplicitValue
        {
            get
            {
                // Reading a missing implicit value throws; SetValue reads it only after checking
                // IsExplicit.
                if (m_ImplicitValue == null)
                    ThrowNoImplicitValueException();

                return m_ImplicitValue;
            }
            set
            {
                m_ImplicitValue = value;
            }
        }

        #endregion

        #region [ Methods ]

        public virtual bool IsValid(string argumentValue)
        {
            bool b = (argumentValue != null);
            return b;
        }

        public virtual string GetAllowedValueList()
        {
            return "<any string>";
        }

        public virtual object GetTypedValue(string argumentValue)
        {
            return argumentValue;
        }

        internal virtual void ThrowInvalidDefaultException(string badValue)
        {
            string msg = string.Format("The specified default value [{0}] is not valid", badValue);
            throw new ArgumentException(msg, "defaultValue");
        }

        internal virtual void ThrowInvalidImplicitException(string badValue)
        {
            string msg = string.Format("The specified implicit value [{0}] is not valid", badValue);
            throw new ArgumentException(msg, "defaultValue");
        }

        internal virtual void ThrowInvalidValueException(string badValue)
        {
            string msg = string.Format("The command line value [{0}] is not valid for this argument.", badValue);
            throw new ApplicationException(msg);
        }

        internal virtual void ThrowNoDefaultValueException()
        {
            throw new ApplicationException("A default value has not been defined for this argument.");
        }

        internal virtual void ThrowNoImplicitValueException()
        {
            throw new ApplicationException("An implicit value has not been defined for this argument.");
        }

        #endregion 
        
    }


    /// <summary>
    /// The default is "no" and the implicit value is "yes", so a bare flag means true and a missing
    /// flag means false unless the constructor arguments change them.
    /// </summary>
    public class CommandLineArgumentTypeBoolean : CommandLineArgumentType
    {
        #region [ Constructors ]
        public CommandLineArgumentTypeBoolean()
        {
            // Index 0 picks the first word of each list, "no" and "yes".
            this.m_DefaultValue = m_FalseValues[(int)c_DefaultIndex].ToString();
            this.m_ImplicitValue = m_TrueValues[(int)c_DefaultIndex].ToString();
        }

        public CommandLineArgumentTypeBoolean(bool defaultValue)
            : this()
        {
            if (defaultValue)
                this.m_DefaultValue = m_TrueValues[(int)c_DefaultIndex].ToString();
        }

        public CommandLineArgumentTypeBoolean(bool defaultValue, bool implicitValue)
            : this()
        {
            if (defaultValue)
                this.m_DefaultValue = this.m_TrueValues[(int)c_DefaultIndex].ToString();
            if (!implicitValue)
                this.m_ImplicitValue = m_FalseValues[(int)c_DefaultIndex].ToString();
        }
        #endregion

        #region [ Members ]

        // Constants
        const int c_DefaultIndex = 0;
        ArrayList m_TrueValues = new ArrayList(new string[] { "yes", "true", "1" });
        ArrayList m_FalseValues = new ArrayList(new string[] { "no", "false", "0" });

        #endregion

        #region [ Methods ]
        /// <summary>
        /// The match is exact and case-sensitive, so "Yes" or "TRUE" is rejected.
        /// </summary>
        public override bool IsValid(string argumentValue)
        {
            bool val = ((m_TrueValues.Contains(argumentValue)) || (m_FalseValues.Contains(argumentValue)));
            return val;
        }

        public override string GetAllowedValueList()
        {
            // Produces "yes,true,1,no,false,0"; the last trailing comma is trimmed off.
            string s = string.Empty;
            foreach (string val in m_TrueValues)
            {
                s += string.Format("{0},", val);
            }
            foreach (string val in m_FalseValues)
            {
                s += string.Format("{0},", val);
            }
            s = s.TrimEnd(',');
            return s;
        }

        public override object GetTypedValue(string argumentValue)
        {
            // Any word outside the true list gives false, so this relies on IsValid having already
            // rejected unknown words.
            bool val = m_TrueValues.Contains(argumentValue);
            return val;
        }

        #endregion
    }
}
