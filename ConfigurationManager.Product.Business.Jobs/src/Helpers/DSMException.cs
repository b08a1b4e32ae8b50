/*
 * Exception with a message and a settable DSMExceptionType Type that the constructor leaves unset.
 */
using System;

namespace ConfigurationManager.Product.Business.Jobs.Helpers
{
    internal class DSMException : Exception
    {
        public DSMExceptionType Type { get; set; }

        public DSMException(string message) : base(message) { }
    }
}
