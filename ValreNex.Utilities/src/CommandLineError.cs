/*
 * Holds one problem with an argument, as a name, a value and a message, for reporting.
 */
using System;

namespace ValreNex.Utilities
{
    public class CommandLineError
    {
        #region Constructors
        public CommandLineError(string name, string val, string message)
        {
            // Nulls become placeholder text, so ToString always has something to show.
            this.ArgumentName = (name == null ? "<unknown>" : name);
            this.ArgumentValue = (val == null ? "<none>" : val);
            this.Message = (message == null ? "<problem not specified>" : message);
        }
        #endregion

        #region [ Methods ]
        public override string ToString()
        {
            // For example: "Argument 'level' with value 'x': Argument value is invalid, expected:
            // ...".
            string ret = String.Format("Argument '{0}' with value '{1}': {2}", this.ArgumentName, this.ArgumentValue, this.Message);
            return ret;
        }
        #endregion

        #region [ Members ]
        // Fields
        public string ArgumentName ;
        public string ArgumentValue ;
        public string Message;
        #endregion
    }
}
