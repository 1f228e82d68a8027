/*
 * Holds the program's shared text and path settings as static, settable string properties with no
 * initial values, so each is null until some code assigns it. Because the class is static, every
 * reader sees the same value, and one assignment changes it for the whole process. ToastNotifier
 * relies on UserConfigXML and NotFadeout being filled before the first notifier is built.
 */
namespace UINotifier.Models
{
    public static class Constants
    {
        /// <summary>
        /// These are file paths. ToastNotifier passes UserConfigXML to the user settings parser and
        /// falls back to an empty string while it is still null.
        /// </summary>
        public static string AppVersionFile { get; set; }        
        public static string Database { get; set; }
        public static string ConfigXML { get; set; }
        public static string UserConfigXML { get; set; }
        public static string VoiceConfigXML { get; set; }
        public static string BatchFile { get; set; }

        public static string TopBtnContent { get; set; }
        public static string RecAdvBtnContent { get; set; }
        public static string ReportBtnContent { get; set; }
        public static string HideListBtnContent { get; set; }
        public static string SettingsBtnContent { get; set; }
        public static string VoiceSettingsBtnContent { get; set; }
        public static string LicenseInfoBtnContent { get; set; }
        public static string ConfigSearchBtnContent { get; set; }
        public static string KeyMapBtnContent { get; set; }
        public static string ContactUsBtnContent { get; set; }

        /// <summary>
        /// Tooltip texts, with separate values for the voice states ON, OFF, OFFLINE and Init.
        /// </summary>
        public static string TooltipMessageHide { get; set; }
        public static string TooltipMessageShow { get; set; }
        public static string TooltipVoiceON { get; set; }
        public static string TooltipVoiceOFF { get; set; }
        public static string TooltipVoiceOFFLINE { get; set; }
        public static string TooltipVoiceInit { get; set; }
        public static string TooltipUpdate { get; set; }

        /// <summary>
        /// Title and message texts for notifications, with separate titles for update and
        /// recommendation notifications.
        /// </summary>
        public static string NotifTitle { get; set; }
        public static string NotifTitleUpdate { get; set; }
        public static string NotifTitleRecommendation { get; set; }
        public static string NotifMessageUpdate { get; set; }
        public static string NotifMessageLicenseInfo { get; set; }
        public static string IconText { get; set; }
        public static string RecAdvLink { get; set; }

        public static string NotRecentAdviceBtn { get; set; }
        public static string NotRecentAdviceBtnMini { get; set; }        
        public static string NotLicenseInfoBtn { get; set; }

        public static string UpdateBtn { get; set; }

        public static string NotShowSuccess { get; set; }
        public static string NotShowError { get; set; }
        public static string NotShowErrorFull { get; set; }
        /// <summary>
        /// ToastNotifier.CreateLifetimeSupervisor reads this through int.Parse as the default toast
        /// lifetime in seconds, so it must hold an integer string such as "5". A null value makes
        /// int.Parse throw ArgumentNullException, and a non-numeric value throws FormatException,
        /// whenever a notifier is built.
        /// </summary>
        public static string NotFadeout { get; set; }

        public static string BeforeLegend { get; set; }
        public static string AfterLegend { get; set; }

        public static string NoRecAdviceCfg { get; set; }
        public static string RecAdvComment { get; set; }
        public static string NoAdviceLabel { get; set; }

        public static string DayTab { get; set; }
        public static string WeekTab { get; set; }
        public static string MonthTab { get; set; }

        public static string HideListTitle { get; set; }
        public static string NoHideListLabel { get; set; }

        /// <summary>
        /// Labels for the settings controls, such as the show-time slider, window size and corner
        /// position. The actual corner position value comes from the user settings file read in
        /// ToastNotifier, not from these strings.
        /// </summary>
        public static string ToggleLabel { get; set; }
        public static string SliderLabel { get; set; }
        public static string NotificationShowTimeSliderLabel { get; set; }
        public static string NotificationWindowSizeLabel { get; set; }
        public static string NotificationCornerPositionLabel { get; set; }
        public static string AuthKeyLabel { get; set; }
        public static string AuthKeyButton { get; set; }
        public static string AuthKeySignUpLabel { get; set; }
        public static string AuthKeySignUpLink { get; set; }

        public static string UpdateRequestButton { get; set; }

        public static string VoiceEnableLabel { get; set; }
        public static string VoiceSoundSettingLabel { get; set; }
        public static string VoiceSoundSettingLabel2 { get; set; }
        public static string VoiceSoundSettingLabel3 { get; set; }
        public static string VoiceSoundSettingApply { get; set; }
        public static string VoiceSliderLabel { get; set; }

        public static string AuthStep1 { get; set; }
        public static string AuthStep2 { get; set; }
        public static string AuthStep1Label1 { get; set; }
        public static string AuthStep1Label2 { get; set; }
        public static string AuthStep2Label1 { get; set; }
    }
}
