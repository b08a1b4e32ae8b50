namespace ValreNex.Utilities
{
	using System.Globalization;

	/// <summary>
	/// Summary description for CommandLineArgumentTypeDouble.
	/// </summary>
	public class CommandLineArgumentTypeDouble : CommandLineArgumentType
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandLineArgumentTypeDouble"/> class.
		/// </summary>
		public CommandLineArgumentTypeDouble()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandLineArgumentTypeDouble"/> class.
		/// </summary>
		/// <param name="defaultValue">The default value.</param>
		public CommandLineArgumentTypeDouble(double defaultValue) : base(defaultValue.ToString("0." + new string('#', 340)))
		{
		}

		#region CommandLineArgumentType Members

		/// <summary>
		/// Determines whether [is valid] [the specified argument value].
		/// </summary>
		/// <param name="argumentValue">The argument value.</param>
		/// <returns><c>true</c> if [is valid] [the specified argument value]; otherwise, <c>false</c>.</returns>
		public override bool IsValid(string argumentValue)
		{
			// Any parse failure, including null or bad format, becomes false here instead of an
			// exception.
			bool retVal = false;
			try
			{
				// NumberStyles.Number allows no exponent, so text such as "1e3" is rejected here.
				double.Parse(argumentValue, NumberStyles.Number);
				retVal = true;
			}
			catch
			{
				retVal = false;
			}
			return retVal;
		}

		/// <summary>
		/// Gets a string already formed for display that shows all allowable values of the type.
		/// </summary>
		/// <returns></returns>
		public override string GetAllowedValueList()
		{
			return "<any number>";
		}

		/// <summary>
		/// Gets the typed value.
		/// </summary>
		/// <param name="argumentValue">The argument value.</param>
		/// <returns></returns>
		public override object GetTypedValue(string argumentValue)
		{
			// Uses double.Parse's default style in the current culture. Text that fails to parse
			// throws FormatException.
			double val = double.Parse(argumentValue);
			return val;
		}
		#endregion
	}
}
