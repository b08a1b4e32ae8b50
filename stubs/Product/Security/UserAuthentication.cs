// Stand-in for UserAuthentication of the product's "Framework" sign-in library, which is not
// available. Only the members 006 IoneUserData uses. Each flag is the appSettings entry of the
// same name in the application configuration file ("true"/"false"); absent means false. The
// stand-in only reports the settings: it never signs anyone in.

namespace Framework.Common.Security
{
    public static class UserAuthentication
    {
        /// <summary>Sign-in with the users of the product's own user database.</summary>
        public static bool BuiltInAuthenticationIsEnabled
        {
            get { return IsEnabled("BuiltInAuthenticationIsEnabled"); }
        }

        /// <summary>Sign-in with a Windows user name and password.</summary>
        public static bool WindowsManualAuthenticationIsEnabled
        {
            get { return IsEnabled("WindowsManualAuthenticationIsEnabled"); }
        }

        private static bool IsEnabled(string key)
        {
            bool enabled;
            return bool.TryParse(ApplicationConfigurationFile.GetAppSetting(key), out enabled) && enabled;
        }
    }
}
