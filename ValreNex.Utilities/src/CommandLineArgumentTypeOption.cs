namespace ValreNex.Utilities
{
	using System;
	using System.Collections;

	/// <summary>
	/// Summary description for CommandLineArgumentTypeOption.
	/// </summary>
	public class CommandLineArgumentTypeOption : CommandLineArgumentType
	{
		/// <summary>
		/// The valid values
		/// </summary>
		protected ArrayList m_ValidValues;

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandLineArgumentTypeOption"/> class.
		/// </summary>
		/// <param name="options">The options.</param>
		public CommandLineArgumentTypeOption(string[] options)
		{
			// A null array throws NullReferenceException here. An empty one is rejected so the
			// option always has at least one legal value.
			if (options.Length == 0)
			{
				throw new ArgumentException("An option value cannot have an empty option set",
					"options");
			}

			m_ValidValues = new ArrayList(options);
		}

		/// <summary>
		/// A typed string argument.  Limits the user to only the valid options.
		/// </summary>
		/// <param name="options">The list of valid options.</param>
		/// <param name="defaultValue">The default value of the argument.  Must
		/// be one of the listed valid options.</param>
		public CommandLineArgumentTypeOption(string[] options, string defaultValue) : this(options)
		{
			// This runs after this(options) has filled m_ValidValues, so the default is checked
			// against the real list.
			if (IsValid(defaultValue))
			{
				m_DefaultValue = defaultValue;
			}
			else
			{
				ThrowInvalidDefaultException(defaultValue);
			}
		}

		/// <summary>
		/// A string argument which will use the implicit value if used without assignment operator [=],
		/// and will use the default value if not provided at all.
		/// </summary>
		/// <param name="options">The list of valid options.</param>
		/// <param name="defaultValue">The default value of the argument.  Must
		/// be one of the listed valid options.</param>
		/// <param name="implicitValue">The implicit value of the argument.  Must
		/// be one of the listed valid options.</param>
		public CommandLineArgumentTypeOption(string[] options, string defaultValue, string implicitValue) :
			this(options, defaultValue)
		{
			// The implicit value is used when the option appears without "=", so it must also be
			// one of the listed options.
			if (IsValid(implicitValue))
			{
				m_ImplicitValue = implicitValue;
			}
			else
			{
				ThrowInvalidDefaultException(implicitValue);
			}
		}

		#region CommandLineArgumentType Members

		/// <summary>
		/// Determines whether [is valid] [the specified argument value].
		/// </summary>
		/// <param name="argumentValue">The argument value.</param>
		/// <returns><c>true</c> if [is valid] [the specified argument value]; otherwise, <c>false</c>.</returns>
		public override bool IsValid(string argumentValue)
		{
			bool retVal = false;

			if (m_ValidValues != null)
			{
				// ArrayList.Contains uses string equality, so a match must be exact and
				// case-sensitive.
				retVal = m_ValidValues.Contains(argumentValue);
			}

			return retVal;
		}

		/// <summary>
		/// Gets a string already formed for display that shows all allowable values of the type.
		/// </summary>
		/// <returns></returns>
		public override string GetAllowedValueList()
		{
			string retVal = string.Empty;

			// loop through, adding values in comma seperated format
			foreach (string val in m_ValidValues)
			{
				retVal += string.Format("{0},", val);
			}

			// For {"a","b","c"} the result is "a,b,c". TrimEnd removes every trailing comma,
			// including one that ends the last option itself.
			retVal = retVal.TrimEnd(new char[] { ',' });

			return retVal;
		}
		#endregion
	}
}
