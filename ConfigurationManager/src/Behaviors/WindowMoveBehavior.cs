/*
 * Lets a FrameworkElement drag the window that hosts it. A left-button press captures the mouse,
 * records the grab point and saves the window's ResizeMode. Each move while the button is held
 * shifts the window by the offset from that point. Release ends the capture and restores the saved
 * resize mode. A double-click toggles between maximized and normal instead of starting a drag.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ConfigurationManager.Behaviors
{
    public class WindowMoveBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Frame Element
        /// </summary>
        private FrameworkElement _fm;

        /// <summary>
        /// Starting position
        /// </summary>
        private Point _startPoint;

        /// <summary>
        /// Moving flag
        /// </summary>
        private bool _isMoving;

        /// <summary>
        /// Window resize mode before the drag
        /// </summary>
        private ResizeMode _resizeMode;


        /// <summary>
        /// Called after the behavior is attached to an AssociatedObject.
        /// </summary>
        /// <remarks>Override this to hook up functionality to the AssociatedObject.</remarks>
        protected override void OnAttached()
        {
            base.OnAttached();
            _fm = AssociatedObject;
            if (_fm != null)
            {
                // Down, move and up are wired together; the handlers share _startPoint, _isMoving
                // and _resizeMode, so the press must happen first.
                _fm.MouseLeftButtonDown += WindowMoveBehavior_MouseLeftButtonDown;
                _fm.MouseLeftButtonUp += WindowMoveBehavior_MouseLeftButtonUp;
                _fm.MouseMove += _fm_MouseMove;
            }
        }

        /// <summary>
        /// Mouse Move events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _fm_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is measured relative to _fm, which moves with the window, so the offset
            // is always taken from the grab point: with a start of (10,5) and a current point of
            // (14,8) the window moves by 4 and 3, and the cursor ends up over (10,5) again.
            if (e.LeftButton == MouseButtonState.Pressed && _fm != null && _isMoving)
            {

                var point = e.GetPosition(_fm);
                var window = Window.GetWindow(_fm);


                // A maximized window is restored to normal before it is moved, and resizing is
                // switched off for the whole drag.
                window.WindowState = WindowState.Normal;
                window.ResizeMode = ResizeMode.NoResize;

                    var xDifference = point.X - _startPoint.X;
                    var yDifference = point.Y - _startPoint.Y;
                    window.Left += xDifference;
                    window.Top += yDifference;
               

            }
        }

        /// <summary>
        /// Left mouse button Up
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowMoveBehavior_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only a drag this behavior started is ended; the resize mode saved at the press is
            // restored here.
            if (e.LeftButton == MouseButtonState.Released)
            {
                if (_fm != null && _isMoving)
                {
                    _isMoving = false;
                    // Releasing capture lets other elements receive mouse input again.
                    _fm.ReleaseMouseCapture();
                    var window = Window.GetWindow(_fm);
                    if (window != null)
                    {
                        window.ResizeMode = _resizeMode;
                    }
                }
            }
        }

        /// <summary>
        /// Left mouse button down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WindowMoveBehavior_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click returns before any capture, so it never starts a drag; a minimized
            // window falls through to the drag code.
            if (e.ClickCount == 2)
            {
                Window window = Window.GetWindow(_fm);
                if (window != null)
                {
                    if (window.WindowState == WindowState.Normal)
                    {
                        // SizeToContent is set to Manual before the state change, so the window's
                        // size is no longer set from its content.
                        window.SizeToContent = SizeToContent.Manual;
                        window.WindowState = WindowState.Maximized;
                        return;
                    }
                    else if (window.WindowState == WindowState.Maximized)
                    {
                        window.SizeToContent = SizeToContent.Manual;
                        window.WindowState = WindowState.Normal;
                        return;
                    }
                    
                }
            }
            // The drag starts only if CaptureMouse succeeds; capture keeps move and up events
            // coming to _fm even when the cursor leaves it.
            if (e.LeftButton == MouseButtonState.Pressed && _fm != null && _fm.CaptureMouse())
            {
                _startPoint = e.GetPosition(_fm);
                _isMoving = true;
                var dragWindow = Window.GetWindow(_fm);
                if (dragWindow != null)
                {
                    // Saved so the button-up handler can put back the mode that the move handler
                    // overrides with NoResize.
                    _resizeMode = dragWindow.ResizeMode;
                }
            }
        }
    }
}
