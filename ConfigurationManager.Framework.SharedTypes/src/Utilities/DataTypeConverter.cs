/*
 * Turns text into typed values through each type's own public static TryParse(string, out T),
 * found by reflection, with Nullable types unwrapped first.
 */
using System;
using System.Reflection;

namespace ConfigurationManager.Framework.SharedTypes.Utilities
{
    public class DataTypeConverter
    {
        /// <summary>
        /// Only value types are parsed; for a reference type, string included, and for a failed
        /// parse the result is default(VT).
        /// </summary>
        public static VT Convert<VT>(string value)
        {
            object result = null;
            Type vt = typeof(VT);
            if (vt.IsValueType && TryParse(value, vt, out result))
            {
                return (VT)result;
            }

            return default(VT);
        }

        public static Object Convert(string value, Type type)
        {
            if (type.IsValueType)
            {
                object result = null;
                if (TryParse(value, type, out result))
                {
                    return result;
                }
            }
            else
            {
                return System.Convert.ChangeType(value, type);
            }
            // Reached when a value type has no matching TryParse or the parse fails.
            return null;
        }

        private static bool TryParse(string value, Type vt, out object result)
        {
            result = null;
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                // For int? this yields int, so "42" parses with int.TryParse into a boxed 42.
                vt = Nullable.GetUnderlyingType(vt);
            }

            var flags = BindingFlags.Public | BindingFlags.Static;
            var argTypes = new Type[] { typeof(string), vt.MakeByRefType() };
            var method = vt.GetMethod("TryParse", flags, null, argTypes, null);
            if (method != null)
            {
                var args = new object[] { value, null };
                if ((bool)method.Invoke(null, args))
                {
                    result = args[1];
                    return true;
                }                
            }

            return false;
        }
    }
}
