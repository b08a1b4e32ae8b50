/*
 * Extension methods that read named values from a list of Argument objects. Names are matched
 * case-insensitively with invariant culture, and the first match wins. GetArgumentBooleanValue and
 * GetArgumentDoubleValue both build on the three-parameter GetArgumentValue, passing "" as the
 * default. That means a missing argument and an argument with an empty value are handled the same
 * way.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using ConfigurationManager.Business.Core;


namespace ConfigurationManager.Product.Business.Jobs.Extensions
{
    public static class Extensions
    {
        /// <summary>
        /// Returns the Value of the first argument whose Name equals argumentName, ignoring case:
        /// "path" matches an entry named "PATH". Returns string.Empty when no argument matches.
        /// </summary>
        public static string GetArgumentValue(this IList<Argument> arguments, string argumentName)
        {
			if(arguments.FirstOrDefault(a => a.Name.Equals(argumentName, StringComparison.InvariantCultureIgnoreCase)) != null)
            	return arguments.FirstOrDefault(a => a.Name.Equals(argumentName, StringComparison.InvariantCultureIgnoreCase)).Value;
            return string.Empty;
        }
		
		
				
		/// <summary>
		/// Same lookup as the overload above, but returns defaultValue instead of string.Empty when
		/// no argument has that name.
		/// </summary>
		public static string GetArgumentValue(this IList<Argument> arguments, string argumentName, string defaultValue)
        {
			if(arguments.FirstOrDefault(a => a.Name.Equals(argumentName, StringComparison.InvariantCultureIgnoreCase)) != null) 
            	return arguments.FirstOrDefault(a => a.Name.Equals(argumentName, StringComparison.InvariantCultureIgnoreCase)).Value;
            return defaultValue;
        }

        /// <summary>
        /// Collects the values of every matching argument, in list order. Returns null, not an
        /// empty list, when there is no match, so callers must check for null before iterating.
        /// </summary>
        public static List<string> GetArgumentAllValues(this IList<Argument> arguments, string argumentName)
        {           
            if (arguments.FirstOrDefault(a => a.Name.Equals(argumentName, StringComparison.InvariantCultureIgnoreCase)) != null) 
                return arguments.Where(a => a.Name.Equals(argumentName, StringComparison.InvariantCultureIgnoreCase)).Where(arg => arg.Name.Equals(argumentName, StringComparison.InvariantCultureIgnoreCase)).Select(arg => arg.Value).ToList();
            return null;
        }

        /// <summary>
        /// A missing or empty value gives defaultValue. Otherwise Convert.ToBoolean accepts only
        /// "true" or "false" in any case; a value such as "1" or "yes" throws FormatException.
        /// </summary>
        public static bool GetArgumentBooleanValue(this IList<Argument> arguments, string argumentName, bool defaultValue = false)
        {
			string ret = GetArgumentValue(arguments, argumentName, "");
			
			if(!string.IsNullOrEmpty(ret))
				return Convert.ToBoolean(ret);
			
            return defaultValue;
        }

		/// <summary>
		/// A missing or empty value returns 0. Any other text is parsed with double.TryParse using
		/// the current culture, and text that fails to parse throws ApplicationException naming
		/// that text.
		/// </summary>
		public static double GetArgumentDoubleValue(this IList<Argument> arguments, string argumentName)
		{
			string ret = GetArgumentValue(arguments, argumentName, "");

			double v = 0;
			if(string.IsNullOrEmpty(ret))
				return v;
			
			if(!double.TryParse(ret, out v))
				throw new ApplicationException(string.Format("Failed to parse '{0}' into double", ret));
				
			return v;
		}
		
		/// <summary>
		/// True when at least one argument has this name, compared without regard to case.
		/// </summary>
		public static bool HasArgument(this IList<Argument> arguments, string argumentName)
        {
            return arguments.FirstOrDefault(a => a.Name.Equals(argumentName, StringComparison.InvariantCultureIgnoreCase)) != null;
        }
    }
}
