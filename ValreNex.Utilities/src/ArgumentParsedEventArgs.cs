namespace ValreNex.Utilities
{
    public delegate void ArgumentParsedEventHandler( object sender, ArgumentParsedEventArgs args );

    /// <summary>
    /// Lets callers tell an absent argument apart from one present with a bad value.
    /// </summary>
    public enum CommandLineArgumentState
    {
        NotPresent, // Argument not in the command line at all
        Invalid,    // Present but bad format (e.g. value is non-numeric where a number is expected)
        Valid       // Good to go. If the argument has a value, you can use it
    }
}
