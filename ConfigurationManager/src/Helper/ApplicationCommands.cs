/*
 * Defines three routed commands that close, minimize, or toggle the maximized state of a window.
 * The static constructor creates them and registers class-level bindings on Window, so every
 * Window handles them without declaring its own CommandBinding. BooleanHelper exposes fixed true
 * and false values as static properties.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.Helper;

public static class ApplicaitonCommands
{
    public static readonly RoutedCommand CloseCommand;
    public static readonly RoutedCommand MinimizeCommand;
    public static readonly RoutedCommand MaximizeCommand;

    /// <summary>
    /// The static constructor runs before any of the command fields is first read, so the class
    /// bindings exist by the time XAML or code uses a command.
    /// </summary>
    static ApplicaitonCommands()
    {
        CloseCommand = new RoutedCommand("Close", typeof(Window));
        MinimizeCommand = new RoutedCommand("Minimize", typeof(Window));
        MaximizeCommand = new RoutedCommand("Maximize", typeof(Window));

        CommandManager.RegisterClassCommandBinding(
            typeof(Window),
            new CommandBinding(CloseCommand, (s, e) => { (s as Window)?.Close(); }));

        CommandManager.RegisterClassCommandBinding(
            typeof(Window),
            new CommandBinding(MinimizeCommand, (s, e) => { if (null != (s as Window)) ((Window)s).WindowState = WindowState.Minimized; }));

        CommandManager.RegisterClassCommandBinding(
            typeof(Window),
            new CommandBinding(MaximizeCommand, (s, e) =>
            {
                var window = s as Window;
                if (null != window)
                {
                    // A Normal window becomes Maximized. Any other state, Maximized or Minimized,
                    // returns to Normal at a fixed 840 by 630 size. SizeToContent is set to Manual
                    // in both branches, so the window is sized by its state and the explicit
                    // dimensions rather than by its content.
                    if (window.WindowState == WindowState.Normal)
                    {
                        window.SizeToContent = SizeToContent.Manual;
                        window.WindowState = WindowState.Maximized;
                    }
                    else
                    {
                        window.SizeToContent = SizeToContent.Manual;
                        window.Width = 840d;
                        window.Height = 630d;
                        window.WindowState = WindowState.Normal;
                    }
                }
            }));
    }
}

public static class BooleanHelper
{
    public static bool True => true;
    public static bool False => false;
}
