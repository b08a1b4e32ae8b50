namespace ValreNex.Utilities
{
	using System.Globalization;

	/// <summary>
	/// Summary description for CommandLineArgumentTypeInteger.
	/// </summary>
	public class CommandLineArgumentTypeInteger : CommandLineArgumentType
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandLineArgumentTypeInteger"/> class.
		/// </summary>
		public CommandLineArgumentTypeInteger()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandLineArgumentTypeInteger"/> class.
		/// </summary>
		/// <param name="defaultValue">The default value.</param>
		public CommandLineArgumentTypeInteger(int defaultValue) : base(defaultValue.ToString())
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
			// Any parse failure, including null, overflow or bad format, becomes false here
			// instead of an exception.
			bool retVal = false;
			try
			{
				// NumberStyles.Number uses the current culture. It allows a sign, surrounding
				// spaces, thousands separators and a zero fraction, so "1,000" and "12.0" pass and
				// "12.5" fails.
				int.Parse(argumentValue, NumberStyles.Number);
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
			return "<any integer>";
		}

		/// <summary>
		/// Gets the typed value.
		/// </summary>
		/// <param name="argumentValue">The argument value.</param>
		/// <returns></returns>
		public override object GetTypedValue(string argumentValue)
		{
			// Uses the same style as IsValid. Text that IsValid rejects throws here.
			int val = int.Parse(argumentValue, NumberStyles.Number);
			return val;
		}
		#endregion
	}
}
