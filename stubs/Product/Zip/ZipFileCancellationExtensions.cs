// Stand-in for the DotNetZip overloads ZipFile.ExtractAll(string, CancellationToken) and
// ZipFile.Save(string, CancellationToken), which the served DotNetZip 1.16 lacks. They hand the
// work on to DotNetZip and honour the token: it is checked before each entry (through the
// progress events) and a cancelled run ends with OperationCanceledException.
using System;
using System.Threading;

namespace Ionic.Zip
{
    public static class ZipFileCancellationExtensions
    {
        public static void ExtractAll(this ZipFile zipFile, string path, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            EventHandler<ExtractProgressEventArgs> cancelCheck = (sender, e) =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    e.Cancel = true;
                }
            };

            zipFile.ExtractProgress += cancelCheck;
            try
            {
                zipFile.ExtractAll(path);
            }
            finally
            {
                zipFile.ExtractProgress -= cancelCheck;
            }

            cancellationToken.ThrowIfCancellationRequested();
        }

        public static void Save(this ZipFile zipFile, string fileName, CancellationToken cancellationToken)
        {
            cancellationToken.ThrowIfCancellationRequested();
            EventHandler<SaveProgressEventArgs> cancelCheck = (sender, e) =>
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    e.Cancel = true;
                }
            };

            zipFile.SaveProgress += cancelCheck;
            try
            {
                zipFile.Save(fileName);
            }
            finally
            {
                zipFile.SaveProgress -= cancelCheck;
            }

            cancellationToken.ThrowIfCancellationRequested();
        }
    }
}
