using System;
using System.Collections.Generic;
using System.Linq;

namespace ConfigurationManager.Framework.SharedTypes.Classes
{
    /// <summary>
    /// In-process request and notification bus. Handlers register under a message key (a string,
    /// or a message type with an optional context) and every handler of the key is called, on the
    /// caller's thread, when the key is notified. Notify returns the first non-null reply, so a
    /// request is answered by whoever registered for it first.
    /// </summary>
    public class Messenger
    {
        private static readonly Messenger _default = new Messenger();
        private static readonly List<string> _componentTypeItemFilter = new List<string>();

        private readonly object _syncLock = new object();
        private readonly List<Registration> _registrations = new List<Registration>();

        public static Messenger Default
        {
            get { return _default; }
        }

        /// <summary>
        /// Component types whose status messages the progress view shows; empty shows all.
        /// </summary>
        public static List<string> ComponentTypeItemFilter
        {
            get { return _componentTypeItemFilter; }
        }

        public void Register(string message, Func<object, object> handler)
        {
            Add(message, null, handler);
        }

        public void Register<T>(Func<object, object> handler)
        {
            Add(typeof(T), null, handler);
        }

        /// <summary>
        /// The handler gets only notifications sent with an equal context.
        /// </summary>
        public void Register<T>(object context, Func<object, object> handler)
        {
            Add(typeof(T), context, handler);
        }

        /// <summary>
        /// Removes every handler of the message.
        /// </summary>
        public void UnRegister(string message)
        {
            Remove(message, null);
        }

        public void UnRegister<T>()
        {
            Remove(typeof(T), null);
        }

        public void UnRegister<T>(object context)
        {
            Remove(typeof(T), context);
        }

        public object Notify(string message, object parameter = null)
        {
            return Send(message, null, parameter);
        }

        public object Notify<T>(T message)
        {
            // A lone string binds here rather than to Notify(string, object): it is still a key.
            if (message is string key)
            {
                return Send(key, null, null);
            }

            return Send(typeof(T), null, message);
        }

        public object Notify<T>(T message, object context)
        {
            return Send(typeof(T), context, message);
        }

        private void Add(object key, object context, Func<object, object> handler)
        {
            lock (_syncLock)
            {
                _registrations.Add(new Registration { Key = key, Context = context, Handler = handler });
            }
        }

        private void Remove(object key, object context)
        {
            lock (_syncLock)
            {
                _registrations.RemoveAll(r => r.Matches(key, context));
            }
        }

        private object Send(object key, object context, object parameter)
        {
            List<Func<object, object>> handlers;
            lock (_syncLock)
            {
                handlers = _registrations.Where(r => r.Matches(key, context)).Select(r => r.Handler).ToList();
            }

            // Handlers run outside the lock, so they may notify or register in turn.
            object reply = null;
            foreach (var handler in handlers)
            {
                var result = handler(parameter);
                if (reply == null)
                {
                    reply = result;
                }
            }

            return reply;
        }

        private class Registration
        {
            public object Key;
            public object Context;
            public Func<object, object> Handler;

            public bool Matches(object key, object context)
            {
                return Equals(Key, key) && Equals(Context, context);
            }
        }
    }
}
