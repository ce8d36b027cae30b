using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace Ralsarex.ZalviDex.Helpers
{
    /// <summary>
    /// This is the Settings static class that can be used in your Core solution or in any
    /// of your client applications. All settings are laid out the same exact way with getters
    /// and setters. 
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Single key under which GeneralSettings is stored through Plugin.Settings. An empty
        /// string is returned when nothing has been saved.
        /// </summary>
        private const string SettingsKey = "settings_key";

        private static readonly string SettingsDefault = string.Empty;

        public static ISettings AppSettings
        {
            get
            {
                return CrossSettings.Current;
            }
        }

        #region Setting Constants

        public static string GeneralSettings
        {
            get
            {
                return AppSettings.GetValueOrDefault(SettingsKey, SettingsDefault);
            }
            set
            {
                AppSettings.AddOrUpdateValue(SettingsKey, value);
            }
        }
        #endregion
    }
}
