using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using System.Windows.Interop;
using ConfigurationManager.Behaviors;
using ConfigurationManager.UIBase;
using ConfigurationManager.Utilities;

namespace ConfigurationManager.Views
{
    /// <summary>
    /// The main window; its data context is the ConfigurationManagerVM, set at start-up. It is
    /// borderless: maximized it fills the work area of its monitor (WM_GETMINMAXINFO), and the
    /// eight grips resize it once it has a window handle.
    /// </summary>
    public partial class MainWindow : Window, IWindow
    {
        private const int WM_GETMINMAXINFO = 0x0024;

        public MainWindow()
        {
            InitializeComponent();
            SourceInitialized += (sender, e) => HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WindowProc);
            Loaded += (sender, e) =>
            {
                foreach (ResizeGrip grip in new[] { Top, Bottom, Left, Right, TopLeft, TopRight, BottomLeft, BottomRight })
                {
                    Interaction.GetBehaviors(grip).Add(new CustomResizeGripBehavior());
                }
            };
        }

        private static IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                var info = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                NativeMethods.FitMaximizedToWorkArea(hwnd, ref info);
                Marshal.StructureToPtr(info, lParam, true);
            }
            return IntPtr.Zero;
        }
    }
}
