using System;

namespace ValreNex.Utilities
{
    /// <summary>
    /// Generic thread pool work task delegate
    /// </summary>
    /// <param name="state">User-defined parameter</param>
    public delegate void ThreadPoolWorkTaskDelegate( object state );

    /// <summary>
	/// Delegate for thread pool exceptions
	/// </summary>
	/// <param name="ex">Exception instance</param>
    /// <param name="state">User-defined state parameter</param>
    public delegate void ThreadPoolExceptionDelegate( System.Exception ex, object state );

}
