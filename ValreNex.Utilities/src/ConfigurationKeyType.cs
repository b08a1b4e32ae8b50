/*
 * Enumerates four kinds of value: string, boolean, integer and float.
 */
namespace ValreNex.Utilities
{
    public enum ConfigurationKeyType
    {
        String,
        Boolean,
        Integer,
        Float
    }
}
