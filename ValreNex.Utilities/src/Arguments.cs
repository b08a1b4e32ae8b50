using System;
using System.Collections;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace ValreNex.Utilities
{
    /// <summary>
    /// Parses switches of the form -name, --name or /name, each with an optional value, into a
    /// name/value table. Only the first occurrence of a name is kept.
    /// </summary>
    public class Arguments
    {
        #region [ Members ]

        // Fields
        private StringDictionary m_Parameters;
        private ArrayList m_ParametersWithExplicitValues;

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// With this constructor the table stays null until ParseArguments is called, so the
        /// indexer, Count, Parameters and Exists must not be used before then.
        /// </summary>
        public Arguments()
        {
        }

        public Arguments(string[] args)
        {
            ParseArguments(args);
        }

        #endregion

        #region [ Properties ]

        /// <summary>
        /// Returns null for a name that was not given. StringDictionary keys are case-insensitive,
        /// so -Out and -out are the same parameter.
        /// </summary>
        public string this[string param]
        {
            get
            {
                return m_Parameters[param];
            }
        }

        public int Count
        {
            get
            {
                return m_Parameters.Count;
            }
        }

        public System.Collections.ICollection Parameters
        {
            get
            {
                return m_Parameters.Keys;
            }
        }


        #endregion

        #region [ Methods ]

        /// <summary>
        /// Replaces all earlier results, so a second call keeps only its own arguments.
        /// </summary>
        public void ParseArguments(string[] args)
        {
            m_Parameters = new StringDictionary();
            m_ParametersWithExplicitValues = new ArrayList();
            Regex splitter = new Regex(@"^-{1,2}|^/", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            Regex remover = new Regex(@"=|:", RegexOptions.Compiled | RegexOptions.IgnoreCase);
            string parameter = null;
            string value = null;
            string[] parts;

            // Valid parameters forms:
            // {-,/,--}param{ ,=,:}((",')value{",'})
            // Examples: -param1 value1 --param2 /param3:"Test-:-work" -param4=happy -param5 '--=nice=--'
            foreach (string txt in args)
            {
                // Look for new parameters (-,/ or --) and a possible enclosed value (=,:)
                parts = splitter.Split(txt, 2);

                // Split with a count of 2 gives two parts only when the word starts with a prefix:
                // "-x=5" becomes "" and "x=5". Any word starting with '-' or '/' begins a new
                // parameter, including a value such as "-5".
                switch (parts.Length)
                {
                    case 1:
                        // Found a value, append it to the value of the current parameter
                        if (parameter != null)
                        {
                            // Words before the first parameter are dropped. Only the first word
                            // has leading separators and quotes trimmed; later words are joined
                            // with one space.
                            if (value == null)
                                value = parts[0].TrimStart(m_RemoveAtValueStart);
                            else
                                value = value + " " + parts[0];
                        }
                        break;
                    case 2:

                        // Found a parameter in the form of {-,/,--}param{ ,=,:}((",')value{",'}) save off the current parameter (if any)
                        AddParameter(parameter, value);
                        parameter = null;
                        value = null;

                        // Check if the value exist for this parameter
                        parts = remover.Split(parts[1], 2);

                        // Found a parameter in the form of {-,/,--}param{ ,=,:}((",')value{",'}) setup next parameter
                        parameter = parts[0];

                        // Only the first '=' or ':' splits, so "/p3:Test-:-work" keeps
                        // "Test-:-work" whole. "/p:" gives an empty string, which still counts as
                        // an explicit value.
                        if (parts.Length > 1)
                            value = parts[1];

                        break;
                }
            }

            // In case a parameter is still waiting
            AddParameter(parameter, value);
        }

        private char[] m_RemoveAtValueStart = new char[] { '=', ':', ' ', '\'', '"' };
        private char[] m_RemoveAtValueEnd = new char[] { ' ', '\'', '"' };

        /// <summary>
        /// A parameter with no value is stored as "true", or as the ArgumentValue an ArgumentParsed
        /// handler supplies with UpdateImplicitValue set, and is not recorded as explicit.
        /// </summary>
        private void AddParameter(string parameter, string val)
        {
            bool explicitValue = false;
            if (parameter != null)
            {
                if (val == null)
                {
                    val = "true";
                }
                else
                {
                    val = val.TrimEnd(m_RemoveAtValueEnd);
                    // Recorded before the duplicate check, so a repeated name with a value marks
                    // it explicit even when the first, kept occurrence had none.
                    m_ParametersWithExplicitValues.Add(parameter);
                    explicitValue = true;
                }
                // The event is raised for the first occurrence only; a handler that throws ends
                // parsing with the table partly filled.
                if (!m_Parameters.ContainsKey(parameter))
                {
                    // Only "add" the parameter if we don't already have the parameter.
                    ArgumentParsedEventArgs eventArgs = new ArgumentParsedEventArgs(parameter, val, explicitValue);
                    OnArgumentParsed(eventArgs);
                    if (!explicitValue && eventArgs.UpdateImplicitValue)
                        val = eventArgs.ArgumentValue;
                    m_Parameters.Add(parameter, val);
                }
            }
        }

        public bool Exists(string param)
        {
            return m_Parameters.ContainsKey(param);
        }

        /// <summary>
        /// Unlike Exists, this lookup is case-sensitive on the name as typed.
        /// </summary>
        public bool HadExplicitValue(string param)
        {
            return m_ParametersWithExplicitValues.Contains(param);
        }

        #endregion

        #region [ Events ]
        public event ArgumentParsedEventHandler ArgumentParsed;

        protected virtual void OnArgumentParsed(ArgumentParsedEventArgs args)
        {
            if (ArgumentParsed != null)
                ArgumentParsed(this, args);
        }
        #endregion
    }



    public class ArgumentParsedEventArgs: EventArgs
    {
        public string ArgumentName;
        public string ArgumentValue;
        public bool ExplicitValue;
        public bool UpdateImplicitValue;
        
        public ArgumentParsedEventArgs(string argumentName, string argumentValue, bool explicitValue)
        {
            this.ArgumentName = argumentName;
            this.ArgumentValue = argumentValue;
            this.ExplicitValue = explicitValue;
        }
    }
}
