/*
 * Keeps the CommandLineArgument definitions in a name-keyed hashtable, plus a list in insertion
 * order for help output, and groups of names of which at most one may appear. Validate runs each
 * argument's own check and then the exclusive-group check, and collects the results into one error
 * collection.
 */
using System;
using System.Collections;

namespace ValreNex.Utilities
{
    public class CommandLineArgumentDictionary : DictionaryBase
    {
        #region [ Constructors ]

        public CommandLineArgumentDictionary()
        {
        }

        public CommandLineArgumentDictionary(params CommandLineArgument[] argumentList)
        {
            foreach (CommandLineArgument arg in argumentList)
            {
                // A repeated name throws partway through, leaving the earlier arguments already
                // added.
                Add(arg);
            }
        }

        #endregion

        #region [ Properties ]

        public CommandLineArgument this[string name]
        {
            get
            {
                // Returns null for an unknown name, which the parser handler and the exclusive
                // check both depend on.
                return (CommandLineArgument)Dictionary[name];
            }
        }

        public ICollection Arguments
        {
            get
            {
                // Hashtable order: not the order the arguments were defined in, so help text uses
                // OrderedArguments instead.
                return Dictionary.Values;
            }
        }

        public ArrayList OrderedArguments
        {
            get
            {
                return m_OrderedArgumentList;
            }
        }



        #endregion

        #region Methods
        public void Add(CommandLineArgument argument)
        {
            // The hashtable add goes first, so a duplicate name throws before the ordered list is
            // changed, keeping both collections in step.
            Dictionary.Add(argument.Name, argument);
            m_OrderedArgumentList.Add(argument);
        }

        public void Add(string name, CommandLineArgumentType argumentType)
        {
            CommandLineArgument cla = new CommandLineArgument(name, argumentType);
            this.Add(cla);
        }

        public void SetExclusiveArguments(params string[] exclusiveArguments)
        {
            // Null or empty groups are ignored; each group is kept as its own array.
            if (exclusiveArguments != null && exclusiveArguments.Length > 0)
                m_ExclusiveArguments.Add(exclusiveArguments);
        }

        public string[] GetExclusiveArgumentHelp()
        {
            string[] usageStrings = new string[m_ExclusiveArguments.Count];
            for (int i = 0; i < m_ExclusiveArguments.Count; i++)
            {
                string[] argList = (string[])m_ExclusiveArguments[i];
                usageStrings[i] = GetExclusiveArgumentHelp(argList);
            }
            return usageStrings;
        }

        /// <summary>
        /// Collects an error for every failing argument but at most one exclusive-group error, and
        /// always returns a new collection through errors.
        /// </summary>
        public bool Validate(ref CommandLineErrorCollection errors)
        {
            bool isValid = true;
            errors = new CommandLineErrorCollection();
            CommandLineError error = null;
            foreach (CommandLineArgument arg in this.Arguments)
            {
                if (!arg.Validate(ref error))
                {
                    isValid = false;
                    errors.Add(error);
                }
            }

            error = CheckExclusiveArguments();
            if (error != null)
            {
                isValid = false;
                errors.Add(error);
            }

            return isValid;
        }

        private CommandLineError CheckExclusiveArguments()
        {
            // Returns the first Error found...
            CommandLineError ret = null;
            foreach (string[] usages in m_ExclusiveArguments)
            {
                // Stops at the first group that has more than one argument present.
                ret = CheckExclusiveArguments(usages);
                if (ret != null)
                    break;
            }
            return ret;
        }

        private CommandLineError CheckExclusiveArguments(string[] exclusiveArgumentNames)
        {
            CommandLineError ret = null;
            int numArgsPresent = 0;
            foreach (string name in exclusiveArgumentNames)
            {
                // Names in a group that aren't defined are skipped instead of causing an error.
                CommandLineArgument cla = this[name];
                if (cla != null && cla.Present)
                    numArgsPresent++;
            }

            // For the group {"a","b","c"} with a and c present, the count is 2, so the error
            // carries value "2" and the group's usage line.
            if (numArgsPresent > 1)
            {
                string usageString = GetExclusiveArgumentHelp(exclusiveArgumentNames);
                ret = new CommandLineError("Too Many Arguments", numArgsPresent.ToString(), usageString);
            }

            return ret;
        }

        private string GetExclusiveArgumentHelp(string[] exclusiveArgumentNames)
        {
            string s = String.Join(", ", exclusiveArgumentNames);
            string result = String.Format("Only one of the following arguments may be used: {0}", s);
            return result;
        }

        #endregion

        #region [ Members ]

        // Fields
        private ArrayList m_OrderedArgumentList = new ArrayList();
        private ArrayList m_ExclusiveArguments = new ArrayList();

        #endregion
    }
}
