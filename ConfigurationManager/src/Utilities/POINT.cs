using System.Runtime.InteropServices;

namespace ConfigurationManager.Utilities
{
    /// <summary>
    /// Native POINT structure (x, y in pixels), as used inside MINMAXINFO.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int x;
        public int y;

        public POINT(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
