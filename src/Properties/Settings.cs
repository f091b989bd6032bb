/*
 * Defines the user's settings on ApplicationSettingsBase. Each property reads and writes the
 * user-scoped entry of the same name and falls back to the default in its attribute when nothing
 * is stored. One synchronized instance is shared through Default.
 */
using System.Configuration;

namespace WindowsFormsApplication.Properties
{
    /// <summary>
    /// The user's settings, kept from one run to the next.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Built once; Synchronized wraps it so the timer thread and the UI thread can both use it.
        /// </summary>
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        /// <summary>
        /// Only "Francais" switches the forms to French; any other value shows English.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("English")]
        public string language
        {
            get { return (string)this["language"]; }
            set { this["language"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public string timezone
        {
            get { return (string)this["timezone"]; }
            set { this["timezone"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Meters")]
        public string altitude
        {
            get { return (string)this["altitude"]; }
            set { this["altitude"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Meters")]
        public string distance
        {
            get { return (string)this["distance"]; }
            set { this["distance"] = value; }
        }

        /// <summary>
        /// Ranges from -128 to 127. Search_Dongle sends it to the radio as a byte, so a negative
        /// value goes out as 256 plus the value.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("0")]
        public sbyte RF_Dongle_frequency_offset
        {
            // The cast needs the stored value to be an sbyte.
            get { return (sbyte)this["RF_Dongle_frequency_offset"]; }
            set { this["RF_Dongle_frequency_offset"] = value; }
        }
    }
}
