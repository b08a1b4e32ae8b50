using System;
using System.Collections.Generic;

namespace ConfigurationManager.UIBase
{
    /// <summary>
    /// Maps each dialog type to the window class registered for it. Every Resolve creates a new
    /// window, because a closed WPF window cannot be shown again.
    /// </summary>
    public class DialogContainer
    {
        private readonly Dictionary<DialogType, Type> _types = new Dictionary<DialogType, Type>();

        /// <summary>
        /// A later registration for the same key replaces the earlier one.
        /// </summary>
        public void Register<TConcrete>(DialogType typeKey)
        {
            lock (_types)
            {
                _types[typeKey] = typeof(TConcrete);
            }
        }

        /// <summary>
        /// Returns null for a key nothing was registered for. The arguments go to the window's
        /// constructor; none means the parameterless one.
        /// </summary>
        public object Resolve(DialogType typeKey, object[] args)
        {
            Type type;
            lock (_types)
            {
                if (!_types.TryGetValue(typeKey, out type))
                {
                    return null;
                }
            }

            return (args == null || args.Length == 0) ? Activator.CreateInstance(type) : Activator.CreateInstance(type, args);
        }
    }
}
