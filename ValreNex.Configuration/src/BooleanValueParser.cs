namespace ValreNex.Configuration
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// This helper class converts text into 
    /// a boolean value that platform version
    /// does not provide. We need to support accepting
    /// Something and Yes values an in INI file setting.
    /// All other processing in a .*NET platform assembly
    /// uses true or false values.
    /// </summary>
    public static class BooleanValueParser
    {
        /// <summary>
        /// List of strings that are interpreted as true values.
        /// </summary>
        private static readonly string[] BooleanTrueValues = {
            "yes", "true", "on", "1"
        };

        /// <summary>
        /// List of strings that are interpreted as false values.
        /// </summary>
        private static readonly String[] BooleanFalseValues = {
            "no", "false","off", "0"
        };

        /// <summary>
        /// Parses the given string value into a Boolean value.
        /// </summary>
        /// <param name="stringValue">Value to be interpreted as text
        /// representation of a Boolean true or false.</param>
        /// <returns>
        /// True or false depending on how the incoming text is 
        /// interpreted.
        /// </returns>
        public static bool Parse(string stringValue)
        {
            bool booleanValue = false;
            bool matched = false;  // did we match a true or false?

            // Null and empty values are rejected before matching. The value is not trimmed, so "
            // yes" is not accepted.
            if (string.IsNullOrEmpty(stringValue))
            {
                throw new ArgumentException("The value specified is null or of zero length.", "stringValue");
            }

            // Lowercasing makes matching case-insensitive: "YES", "On" and "TRUE" all give true.
            string lcStringValue = stringValue.ToLower();

            ArrayList trueValues = new ArrayList(BooleanValueParser.BooleanTrueValues);

            if (trueValues.Contains(lcStringValue))
            {
                booleanValue = true;
                matched = true;
            }

            if (!matched)
            {
                ArrayList falseValues = new ArrayList(BooleanValueParser.BooleanFalseValues);

                if (falseValues.Contains(lcStringValue))
                {
                    booleanValue = false;
                    matched = true;
                }
            }

            // Could not parse into something == true or false
            if (!matched)
            {
                // Example message: "Boolean value must be one of: yes,true,on,1,no,false,off,0".
                string message = string.Format(
                    "Boolean value must be one of: {0}{1}{2}",
                    string.Join(",", BooleanValueParser.BooleanTrueValues),
                    ",", 
                    string.Join(",", BooleanValueParser.BooleanFalseValues)
                    );

                throw new ArgumentOutOfRangeException("stringValue", stringValue, message);
            }

            return booleanValue;
        }

        /// <summary>
        /// Returns false for text outside the accepted lists and leaves booleanValue unchanged, so
        /// a caller can preset it as the default.
        /// </summary>
        public static bool TryParse(string stringValue, ref bool booleanValue)
        {
            bool success = false;
            bool tempValue = false;

            try
            {
                tempValue = BooleanValueParser.Parse(stringValue);
                success = true;
            }
            catch (ArgumentOutOfRangeException)
            {
            }
            catch (ArgumentException)
            {
            }

            if (success)
            {
                booleanValue = tempValue;
            }

            return success;
        }
    }
}
