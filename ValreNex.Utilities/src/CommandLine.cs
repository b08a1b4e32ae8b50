/*
 * Parses command-line strings against a fixed set of CommandLineArgument definitions, checks them,
 * and builds help text for them. ProcessArguments builds an Arguments parser and hooks
 * arguments_ArgumentParsed to it, so each parameter is bound to its definition while parsing; an
 * unknown name stops parsing at once. After parsing, the definition dictionary checks every
 * argument and every exclusive group, and any errors are thrown together in one
 * CommandLineArgumentException. The parsed state lives on the shared CommandLineArgument objects
 * held by m_Arguments, which callers read through the indexer after processing.
 */
using System;
using System.Collections;
using System.Text;

namespace ValreNex.Utilities
{

    public class CommandLine
    {
        #region [ Members ]

        // Fields
        private CommandLineArgumentDictionary m_Arguments;

        #endregion

        #region [ Constructors ]

        /// <summary>
        /// Defines the arguments and processes args at once, so a bad command line makes this
        /// constructor throw CommandLineArgumentException.
        /// </summary>
        public CommandLine(string[] args, params CommandLineArgument[] argumentList)
            :
            this(argumentList)
        {
            ProcessArguments(args);
        }

        public CommandLine(params CommandLineArgument[] argumentList)
        {
            // A repeated argument name makes the dictionary's Add throw, so two definitions can't
            // share a name.
            m_Arguments = new CommandLineArgumentDictionary(argumentList);
        }

        #endregion

        #region [ Properties ]

        public CommandLineArgument this[string name]
        {
            get
            {
                // The dictionary returns null for an unknown name; this indexer turns that into an
                // exception so callers can use the result without a null check.
                CommandLineArgument arg = m_Arguments[name];
                if (arg == null)
                    throw new ApplicationException("Argument " + name + " does not exist in this command line definition.");

                return arg;
            }
        }

        public ICollection CommandLineArguments
        {
            get
            {
                return m_Arguments.Arguments;
            }
        }

        #endregion

        #region [ Methods ]

        /// <summary>
        /// Returns the raw Arguments object. Typed, checked values are read from the
        /// CommandLineArgument definitions, which this call updates as a side effect.
        /// </summary>
        public Arguments ProcessArguments(string[] args)
        {
            // Parse the command line and store the
            // argument name and value in the Arguments object.
            Arguments ret = new Arguments();
            // The handler must be attached before ParseArguments runs, because the handler is what
            // copies each parsed value into its definition.
            ret.ArgumentParsed += new ArgumentParsedEventHandler(arguments_ArgumentParsed);
            ret.ParseArguments(args);

            CommandLineErrorCollection errors = null;

            // Checks every definition, including ones absent from the command line, so a missing
            // required argument is caught here and not during parsing.
            bool isValid = m_Arguments.Validate(ref errors);
            if (!isValid)
            {
                CommandLineArgumentException ex = new CommandLineArgumentException(errors);
                throw ex;
            }

            return ret;
        }

        // This version of procss arguments takes care of logic that decides how argument parsing errors are presented to the user.
        public bool ProcessArguments(string[] args, string helpHeader, bool showDetailedHelp)
        {
            // Returns false after printing the error and the help text, so callers can exit
            // without handling exceptions themselves.
            bool ret = false;
            try
            {
                this.ProcessArguments(args);
                ret = true;
            }
            catch (CommandLineArgumentException ex)
            {
                // The header is written only when it is non-empty, in both catch blocks.
                if (helpHeader != null && helpHeader.Length > 0)
                    Console.WriteLine(helpHeader);
                Console.WriteLine(ex.Message);
                Console.WriteLine();
                Console.WriteLine(GetArgumentHelp(showDetailedHelp));
            }
            catch (Exception ex)
            {
                if (helpHeader != null && helpHeader.Length > 0)
                    Console.WriteLine(helpHeader);
                Console.WriteLine("Unexpected error parsing command line: {0}", ex.ToString());
                Console.WriteLine();
                Console.WriteLine(GetArgumentHelp(showDetailedHelp));
            }

            return ret;
        }

        public string GetArgumentHelp(bool verboseHelp)
        {
            return GetArgumentHelp(4, 4, 75, verboseHelp);
        }

        /// <summary>
        /// The name column is as wide as the longest argument name, and never narrower than the 8
        /// characters of "Argument". With the defaults and names "out" and "verbose", nameWidth is
        /// 8, totalNameWidth is 12 and longIndent is 16, so wrapped text starts in column 16.
        /// </summary>
        public string GetArgumentHelp(int indentWidth, int tabWidth, int totalWidth, bool verboseHelp)
        {
            string argumentHeader = "Argument";
            string description = (verboseHelp ? "Value(s)/Description" : "Value(s)");;

            StringBuilder helpString = new StringBuilder(2000);

            int nameWidth = argumentHeader.Length;
            foreach (CommandLineArgument arg in m_Arguments.Arguments)
            {
                int argNameLen = arg.Name.Length;
                if (argNameLen > nameWidth)
                    nameWidth = argNameLen;
            }

            int totalNameWidth = nameWidth + tabWidth;
            string indentString = string.Empty.PadLeft(indentWidth, ' ');
            int longIndent = indentWidth + totalNameWidth;

            // Add header for arguments
            string headerString = StringUtil.FormatNameValueItem(argumentHeader, description, indentString, totalNameWidth);
            helpString.AppendFormat("{0}\n", headerString);

            // Add arguments and possibly optional help...
            foreach (CommandLineArgument cla in m_Arguments.OrderedArguments)
            {
                // Help always shows the single-dash form, though the parser also accepts "/" and
                // "--".
                string arg = "-" + cla.Name;
                string valString = cla.GetAllowedValues();
                string nameVal = StringUtil.FormatNameValueItem(arg, valString, indentString, totalNameWidth);
                int breakPos = StringUtil.FindBreakSpace(nameVal);
                // When the break position is at or next to the end, the line is written whole;
                // otherwise the first part is written and the rest is wrapped as a block at
                // longIndent.
                if (breakPos >= nameVal.Length - 1)
                {
                    helpString.AppendFormat("{0}\n", nameVal);
                }
                else
                {
                    helpString.AppendFormat("{0}\n", nameVal.Substring(0, breakPos));
                    string remainString = StringUtil.FormatIndentedBlock(nameVal.Substring(breakPos), longIndent, totalWidth);
                    helpString.Append(remainString);
                }

                if (verboseHelp)
                {
                    // The default is shown only for optional arguments, because the DefaultValue
                    // getter throws when a required argument has no default.
                    if (!cla.ArgumentType.IsRequired)
                    {
                        string defaultString = string.Format("Default: {0}", cla.ArgumentType.DefaultValue);
                        helpString.AppendFormat(StringUtil.FormatIndentedBlock(defaultString, longIndent, totalWidth));
                    }

                    if (cla.HelpDescription != null && cla.HelpDescription.Length > 0)
                        helpString.Append(StringUtil.FormatIndentedBlock(cla.HelpDescription, longIndent, totalWidth));
                }
            }

            // Each exclusive group adds one "Only one of ..." line after a blank line, not
            // indented.
            string[] exclusiveArgHelp = m_Arguments.GetExclusiveArgumentHelp();
            if (exclusiveArgHelp != null && exclusiveArgHelp.Length > 0)
            {
                foreach (string usageString in exclusiveArgHelp)
                {
                    helpString.Append("\n");
                    string s = StringUtil.FormatIndentedBlock(usageString, 0, totalWidth);
                    helpString.Append(s);
                }
            }
            return helpString.ToString();
        }

        public void SetExclusiveArguments(params string[] exclusiveArguments)
        {
            m_Arguments.SetExclusiveArguments(exclusiveArguments);
        }



        /// <summary>
        /// Called by the Arguments parser once for each new parameter name. Lookup is an exact,
        /// case-sensitive match against the defined names.
        /// </summary>
        private void arguments_ArgumentParsed(object sender, ArgumentParsedEventArgs args)
        {
            CommandLineArgument cla = m_Arguments[args.ArgumentName];

            if (cla != null)
            {
                // An invalid explicit value only sets the state to Invalid here; it is reported
                // later by Validate together with the other errors.
                if (args.ExplicitValue)
                {
                    cla.SetValue(args.ArgumentValue);
                }
                else
                {
                    // Argument did not specify an explicit value #...
                    if (cla.SetValue())
                    {
                        // This argument had an implicit value...
                        args.ArgumentValue = cla.Value;
                        // This makes Arguments store the implicit value instead of its own "true".
                        // If the type has no implicit value, SetValue() marks the argument Invalid
                        // and Arguments keeps "true".
                        args.UpdateImplicitValue = true;
                    }
                }
            }
            else
            {
                // An unrecognized name throws out of ParseArguments, so any parameters after it
                // are never bound.
                throw new CommandLineArgumentException(args.ArgumentName, args.ArgumentValue, "The argument is not recognized");
            }
        }

        #endregion

    }
}
