/*
 * Defines the exception types for the jobs layer. Most pass a single message to Exception. Three
 * derive from ConfigException and also set a caption. Three declare no constructor, so they carry
 * only the default message.
 */
using System;
using ConfigurationManager.Framework.SharedTypes.Log;

namespace ConfigurationManager.Product.Business.Jobs.Exceptions
{
    public class ConfigurationManagerJobsException : Exception
    {
        public ConfigurationManagerJobsException(string msg) : base(msg)
        {
        }
    }

    public class UserCannotContiueOnError : Exception
    {
        public UserCannotContiueOnError(string msg) : base(msg)
        {
        }
    }

    public class DeviceResolutionException : Exception
	{
		public DeviceResolutionException(string msg)
			: base(msg) { }
	}

	public class TopicResolutionException : Exception
	{
		public TopicResolutionException(string msg)
			: base(msg) { }
	}

	public class GadgetTypeNotFoundException : Exception
	{
		public GadgetTypeNotFoundException(string msg) : base(msg)
		{
		}
	}

	public class ReferencedDashboardMissingException : Exception
	{
		public ReferencedDashboardMissingException(string msg)
			: base(msg) { }
	}
	
	public class HierarchyContextException : Exception { }
	
	/// <summary>
	/// Passes the message array to ConfigException, then assigns the caption to CaptionText once
	/// the base constructor has run.
	/// </summary>
	public class UnSupportedCYMEVIASegmentEditionException : ConfigException
    {
        public UnSupportedCYMEVIASegmentEditionException(string[] messages, string caption) : base(messages) => CaptionText = caption;
    }

    public class SystemNotFoundException : ConfigException
    {
        public SystemNotFoundException(string[] messages, string caption) : base(messages) => CaptionText = caption;
    }

    public class UnsupportedProductVersionException : ConfigException
    {
        public UnsupportedProductVersionException(string[] messages, string caption) : base(messages) => CaptionText = caption;
    }

    public class FileCopyAggregateException : Exception
    {
	    /// <summary>
	    /// The base message is prefixed with fixed text, so callers pass only the collected error
	    /// details.
	    /// </summary>
	    public FileCopyAggregateException(string message) : base($"Following errors occurred while copying files {message}")
	    {
	    }
    }

    /// <summary>
    /// Has no message or data, so a handler can tell it apart only by its type.
    /// </summary>
    public class JobCancelledOnError : Exception
    {
    }

    public class JobSkippedOnError : Exception
    {
    }
}
