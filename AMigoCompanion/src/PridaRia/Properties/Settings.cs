/*
 * Exposes one read-only application-scoped setting, the manufacture info file name, through a
 * synchronized shared Settings instance; the application config can override the
 * ManufactureInfo.xml default.
 */
using System.Configuration;

namespace PridaRia.Properties
{
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting]
        [DefaultSettingValue("ManufactureInfo.xml")]
        public string ManufactureSettings
        {
            get { return (string)this["ManufactureSettings"]; }
        }
    }
}
