/*
 * Lets a PasswordBox's text be bound through the attached Password property, because PasswordBox
 * doesn't expose its password as a dependency property. Setting Attach to true subscribes to
 * PasswordChanged, so typed text is copied into Password. A binding that changes Password writes
 * the new value back into the box. The private IsUpdating flag marks the copies that start in the
 * box, so the property-changed callback doesn't write the same value back.
 */
using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.Helper;

public static class PasswordHelper
{
    //DependencyProperty for getting password, not really used otherwise. (One way binding only)
    public static readonly DependencyProperty PasswordProperty =
        DependencyProperty.RegisterAttached("Password", typeof (string), typeof (PasswordHelper),
            new FrameworkPropertyMetadata(string.Empty, OnPasswordPropertyChanged));

    //DependencyProperty to enable or disable attaching functionality of return mentioned password.
    public static readonly DependencyProperty AttachProperty =
        DependencyProperty.RegisterAttached("Attach", typeof (bool), typeof (PasswordHelper),
            new PropertyMetadata(false, Attach));

    //Private Dependency property to complete the whole purpose.
    private static readonly DependencyProperty IsUpdatingProperty =
        DependencyProperty.RegisterAttached("IsUpdating", typeof (bool), typeof (PasswordHelper));


    public static void SetAttach(DependencyObject dp, bool value)
    {
        dp.SetValue(AttachProperty, value);
    }

    public static bool GetAttach(DependencyObject dp)
    {
        return (bool) dp.GetValue(AttachProperty);
    }


    public static string GetPassword(DependencyObject dp)
    {
        return (string) dp.GetValue(PasswordProperty);
    }

    public static void SetPassword(DependencyObject dp, string value)
    {
        dp.SetValue(PasswordProperty, value);
    }


    private static bool GetIsUpdating(DependencyObject dp)
    {
        return (bool) dp.GetValue(IsUpdatingProperty);
    }

    private static void SetIsUpdating(DependencyObject dp, bool value)
    {
        dp.SetValue(IsUpdatingProperty, value);
    }


    /// <summary>
    /// The handler is removed while Password is assigned, so the box's own PasswordChanged event
    /// doesn't feed the value back through SetPassword. It is then added again, so after a bound
    /// value arrives, later typing is reported back even if Attach wasn't set.
    /// </summary>
    private static void OnPasswordPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        var passwordBox = sender as PasswordBox;
        passwordBox.PasswordChanged -= PasswordChanged;
        if (!GetIsUpdating(passwordBox))
            passwordBox.Password = (string) e.NewValue;
        passwordBox.PasswordChanged += PasswordChanged;
    }

    private static void Attach(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
        var passwordBox = sender as PasswordBox;

        if (passwordBox == null)
            return;

        // The handler is unsubscribed when the old value is true and subscribed when the new value
        // is true, which keeps one handler per box as Attach toggles.
        if ((bool) e.OldValue)
            passwordBox.PasswordChanged -= PasswordChanged;

        if ((bool) e.NewValue)
            passwordBox.PasswordChanged += PasswordChanged;
    }

    private static void PasswordChanged(object sender, RoutedEventArgs e)
    {
        var passwordBox = sender as PasswordBox;
        // IsUpdating is raised around SetPassword so that OnPasswordPropertyChanged can tell the
        // change came from the box itself and skip assigning Password back to it.
        SetIsUpdating(passwordBox, true);
        SetPassword(passwordBox, passwordBox.Password);
        SetIsUpdating(passwordBox, false);
    }
}
