/*
 * Provides one lazily created StatusCallbackMessage shared by the whole process.
 * NotificationHelper refills and resends this instance for every notification.
 */
using System;
using ConfigurationManager.Framework.SharedTypes.Classes;
using ConfigurationManager.Framework.SharedTypes.Enums;
using ConfigurationManager.Framework.SharedTypes.Log;
using ConfigurationManager.Framework.SharedTypes.Messages;

namespace ConfigurationManager.Product.Business.Jobs.Utilities
{
    public class StatusCallbackMessage : StatusCallbackMessageBase
    {        
        /// <summary>
        /// The default Lazy mode is thread-safe, so concurrent first calls still create exactly one
        /// instance.
        /// </summary>
        private static Lazy<StatusCallbackMessage> _instace = new Lazy<StatusCallbackMessage>(() => new StatusCallbackMessage());

        private StatusCallbackMessage()
        {
        }

        public static StatusCallbackMessage Instance
        {
            get { return _instace.Value; }
        }    
             
    }
}
