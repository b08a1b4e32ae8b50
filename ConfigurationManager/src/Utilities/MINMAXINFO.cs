/*
 * Sequential layout keeps these five POINT fields in declared order, matching the native Win32
 * MINMAXINFO layout for interop.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace ConfigurationManager.Utilities
{
    [StructLayout(LayoutKind.Sequential)]
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    };
}
