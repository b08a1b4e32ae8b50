/*
 * Exceptions raised when a jobs file has no matching product or job group, or a configured type
 * cannot be loaded.
 */
using System;

namespace ConfigurationManager.Business.Core
{
    [Serializable]
    public class JobsNotFoundException : Exception
    {
        public JobsNotFoundException(string message) : base(message) { }
    }
    [Serializable]
    public class ProductNotFoundException : Exception
    {
        public ProductNotFoundException(string message) : base(message) { }
    }
}
