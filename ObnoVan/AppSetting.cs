/*
 * Keeps one shared instance holding a Setting and an AppValue; callers reach both through
 * GetInstance and reset chosen fields.
 */
using ObnoVan.Model;

namespace ObnoVan
{
    public class AppSetting
    {
        private static readonly AppSetting _instance = new AppSetting();
        public static AppSetting GetInstance => _instance;


        public Setting Settings = new Setting();
        public AppValue AppValues = new AppValue();

        /// <summary>
        /// Resets only the notification time; other fields keep their values.
        /// </summary>
        public void ClearSettings()
        {
            Settings.NotificationOffTime = null;
        }

        public void ClearAppValues()
        {
            AppValues.ShowBlogAdviceNumber = 0;
        }
    }
}
