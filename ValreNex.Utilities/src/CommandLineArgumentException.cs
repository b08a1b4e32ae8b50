/*
 * Carries one or more CommandLineError entries, and its Message lists each of them under a
 * "Command Line Error" heading.
 */
using System;

namespace ValreNex.Utilities
{
    public class CommandLineArgumentException : ApplicationException
    {
        #region [ Constructors ]

        public CommandLineArgumentException(string message)
            : base(message)
        {
            CommandLineErrors = new CommandLineErrorCollection();
        }

        public CommandLineArgumentException(string argName, string argValue, string message)
            : this(message)
        {
            CommandLineErrors.Add(argName, argValue, message);
        }

        /// <summary>
        /// The base message is left at its default; Message uses these errors instead.
        /// </summary>
        public CommandLineArgumentException(CommandLineErrorCollection errors)
        {
            this.CommandLineErrors = errors;
        }

        #endregion

        #region [ Members ]

        // Fields
        public CommandLineErrorCollection CommandLineErrors;

        #endregion

        #region [ Properties ]

        /// <summary>
        /// With errors, each one goes on its own line after the heading; without any, the base
        /// message goes on the second line.
        /// </summary>
        public override string Message
        {
            get
            {
                string msg = "Command Line Error";

                if (CommandLineErrors != null && CommandLineErrors.Count > 0)
                {
                    foreach (CommandLineError error in CommandLineErrors)
                    {
                        msg += string.Format("\n{0}", error.ToString());
                    }
                }
                else
                {
                    msg += "\n" + base.Message;
                }


                return msg;
            }
        }

        #endregion
    }
}
