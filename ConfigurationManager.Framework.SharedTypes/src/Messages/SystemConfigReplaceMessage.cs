/*
 * Declares an empty class with no members, usable only as a type.
 */
namespace ConfigurationManager.Framework.SharedTypes.Messages
{
   public class SystemConfigReplaceMessage
    {
       
    }
}
