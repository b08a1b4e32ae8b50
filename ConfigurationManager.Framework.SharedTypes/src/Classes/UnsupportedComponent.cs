namespace ConfigurationManager.Framework.SharedTypes.Classes
{
    /// <summary>
    /// A component of an archive or system that the target does not support, as listed to the user.
    /// </summary>
    public class UnsupportedComponent
    {
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
