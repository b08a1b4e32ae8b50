/*
 * Attaches an archive temp path and a cancellation status to CancellationToken through extension
 * methods, but both values live in static properties. The token argument is never read, so every
 * token in the process shares one slot and the last Set call wins.
 */
using System.Threading;
using ConfigurationManager.Framework.SharedTypes.Enums;

namespace ConfigurationManager.Framework.SharedTypes.Messages
{
    /// <summary>
    /// Cancel operation token extension class.
    /// </summary>
    public static class CancellationTokenExt
    {
        #region Public Properties

        public static string ArchiveTempPath { get; set; }
        /// <summary>
        /// Reads as the enum's zero value until SetCancelStatus runs.
        /// </summary>
        public static CancellationStatus _CancelStatus { get; set; }

        #endregion Public Properties

        #region Public Methods

        public static void SetArchiveTemp(this CancellationToken o, string path)
        {
            ArchiveTempPath = path;
        }

        public static string GetArchiveTemp(this CancellationToken o)
        {
            return ArchiveTempPath;
        }

        public static void SetCancelStatus(this CancellationToken o,CancellationStatus status)
        {
            _CancelStatus = status;
        }

        public static CancellationStatus GetCancellationStatus(this CancellationToken ct)
        {
            return _CancelStatus;
        }

        #endregion Public Methods
    }
}
