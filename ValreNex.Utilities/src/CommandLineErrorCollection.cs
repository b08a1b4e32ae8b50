/*
 * A typed list of CommandLineError entries that can also build an entry from its three parts.
 */
using System.Collections;

namespace ValreNex.Utilities
{
    public class CommandLineErrorCollection : CollectionBase
    {
        public void Add(string argName, string argValue, string message)
        {
            CommandLineError error = new CommandLineError(argName, argValue, message);
            Add(error);
        }

        public void Add(CommandLineError error)
        {
            // Null is dropped, so callers can pass a possibly-null result without checking.
            if (error != null)
                base.InnerList.Add(error);
        }
    }
}
