using ConfigurationManager.UIBase;
using ConfigurationManager.Utilities;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Interop;
using System.Windows.Controls.Primitives;

namespace ConfigurationManager.Behaviors
{
    /// <summary>
    /// Extends the ResizeGrip object in WPF and overrides the ResizeWindow functionality to resize in any of the 
    /// 8 edges of the window without needing to extend the size of the window underneath the ResizeGrip.
    /// </summary>
    public class CustomResizeGripBehavior : Behavior<ResizeGrip>
    {
        //The ResizeGrip being controlled.
        private ResizeGrip _rg;

        //Reference to the window the ResizeGrip is in.
        private Window _parentWindow;

        /// <summary>
        /// Sending SC_SIZE through WM_SYSCOMMAND starts the system's own sizing loop, as dragging a
        /// window border does.
        /// </summary>
        const int WM_SYSCOMMAND = 0x112;
        const int SC_SIZE = 0xF000;
        /// <summary>
        /// Taken once when the behavior attaches and reused for every resize message.
        /// </summary>
        HwndSource hwndSource;

        /// <summary>
        /// Attaches the Resizing Functionality to the ResizeGrip object.
        /// </summary>
        protected override void OnAttached()
        {
            // The grip must already sit inside a window that has a native handle. Otherwise
            // GetWindow or FromVisual yields null, and later use of them throws.
            base.OnAttached();
            _rg = AssociatedObject;

            if(_rg != null)
            {
                _parentWindow = Window.GetWindow(_rg);
                // The Ctrl+M handler is attached to the whole window, not just the grip.
                _parentWindow.KeyDown += _parentWindow_KeyDown;
                _rg.MouseLeftButtonDown
                    += new MouseButtonEventHandler(rg_mouseLeftButtonDownHandler);
                hwndSource = PresentationSource.FromVisual(_parentWindow) as HwndSource;
            }
        }

        /// <summary>
        /// Used to handle when the key pressed is Ctrl + M. This will minimize the window.
        /// </summary>
        /// <param name="sender">The source of the event</param>
        /// <param name="e">The event args generated</param>
        private void _parentWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Modifiers must equal Control exactly, so Ctrl+Shift+M does not minimize.
            if(e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.M)
            {
                _parentWindow.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// When the resize grip is clicked on with a left click, resize the window. This is done with sending a message to the window
        /// to resize in the direction matching the name of the clicked grip. 
        /// Messages are sent with PInvoke to User32.dll.
        /// </summary>
        /// <param name="sender">The ResizeGrip that was clicked on.</param>
        /// <param name="e">Contains information about the event.</param>
        void rg_mouseLeftButtonDownHandler(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _rg != null)
            {
                // The grip's Name selects the edge; names outside these eight do nothing.
                switch((sender as ResizeGrip).Name)
                {
                    case "Top":
                        ResizeWindow(ResizeDirection.Top);
                        break;
                    case "Bottom":
                        ResizeWindow(ResizeDirection.Bottom);
                        break;
                    case "Left":
                        ResizeWindow(ResizeDirection.Left);
                        break;
                    case "Right":
                        ResizeWindow(ResizeDirection.Right);
                        break;
                    case "TopLeft":
                        ResizeWindow(ResizeDirection.TopLeft);
                        break;
                    case "TopRight":
                        ResizeWindow(ResizeDirection.TopRight);
                        break;
                    case "BottomLeft":
                        ResizeWindow(ResizeDirection.BottomLeft);
                        break;
                    case "BottomRight":
                        ResizeWindow(ResizeDirection.BottomRight);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Resizes the window in the specified direction.
        /// </summary>
        /// <param name="direction">An enum value containing the direction the window should be resized in.</param>
        private void ResizeWindow(ResizeDirection direction)
        {
            // A maximized window is left alone. The direction's integer value is added to SC_SIZE,
            // so ResizeDirection values must be the edge codes the window expects in the low bits.
            if (_parentWindow.WindowState != WindowState.Maximized)
            {
                // Send a message to the window to resize in the direction in the enum's value
                NativeMethods.SendMessage(hwndSource.Handle, WM_SYSCOMMAND, (IntPtr)(SC_SIZE + (int)direction), IntPtr.Zero);
            }
        }
    }
}
