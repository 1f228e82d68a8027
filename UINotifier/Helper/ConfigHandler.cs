/*
 * Copies named entries from the application's appSettings section into static members of
 * Models.Constants, so the rest of the program reads file paths, button captions, tooltips and
 * label texts from one place. Constructing a ConfigHandler runs the copy at once, and
 * GetAppSettings can be called again to repeat it. Code that reads Constants must run after that
 * first call; before it, the members hold whatever Constants itself starts them with. Every value
 * arrives as a raw string, with no parsing or checking here.
 */
using System.Configuration;

namespace UINotifier.Helper
{
    /// <summary>
    /// Internal by default because no access modifier is given, so only this assembly can create
    /// it; it keeps no fields of its own and all its effects land on Models.Constants.
    /// </summary>
    class ConfigHandler
    {
        public ConfigHandler()
        {
            // Loading here means a bare new ConfigHandler() is enough to fill Constants; the
            // instance holds no state, so it need not be kept.
            GetAppSettings();
        }

        /// <summary>
        /// Each assignment reads one key through the AppSettings indexer, which yields null for a
        /// key absent from the config file, so a missing or misspelt key silently sets the matching
        /// member to null instead of throwing. ConfigurationManager caches the section after its
        /// first read, so calling this again returns the same values unless that section is
        /// refreshed.
        /// </summary>
        public void GetAppSettings()
        {
            // Apart from BatchFile, each key string equals the name of the member it fills; keep
            // the two in step when adding a setting, because a mismatch only shows up later as a
            // null value.
            Models.Constants.AppVersionFile = ConfigurationManager.AppSettings["AppVersionFile"];
            Models.Constants.Database = ConfigurationManager.AppSettings["Database"];
            Models.Constants.ConfigXML = ConfigurationManager.AppSettings["ConfigXML"];
            Models.Constants.UserConfigXML = ConfigurationManager.AppSettings["UserConfigXML"];
            Models.Constants.VoiceConfigXML = ConfigurationManager.AppSettings["VoiceConfigXML"];
            // The one key that differs from its member: BatchFile is filled from BatchFileCfg, so
            // the config file must use that longer key.
            Models.Constants.BatchFile = ConfigurationManager.AppSettings["BatchFileCfg"];
            Models.Constants.TopBtnContent = ConfigurationManager.AppSettings["TopBtnContent"];
            Models.Constants.RecAdvBtnContent = ConfigurationManager.AppSettings["RecAdvBtnContent"];
            Models.Constants.ReportBtnContent = ConfigurationManager.AppSettings["ReportBtnContent"];
            Models.Constants.HideListBtnContent = ConfigurationManager.AppSettings["HideListBtnContent"];
            Models.Constants.SettingsBtnContent = ConfigurationManager.AppSettings["SettingsBtnContent"];
            Models.Constants.VoiceSettingsBtnContent = ConfigurationManager.AppSettings["VoiceSettingsBtnContent"];
            Models.Constants.LicenseInfoBtnContent = ConfigurationManager.AppSettings["LicenseInfoBtnContent"];
            Models.Constants.ConfigSearchBtnContent = ConfigurationManager.AppSettings["ConfigSearchBtnContent"];
            Models.Constants.KeyMapBtnContent = ConfigurationManager.AppSettings["KeyMapBtnContent"];
            Models.Constants.ContactUsBtnContent = ConfigurationManager.AppSettings["ContactUsBtnContent"];
            Models.Constants.TooltipMessageHide = ConfigurationManager.AppSettings["TooltipMessageHide"];
            Models.Constants.TooltipMessageShow = ConfigurationManager.AppSettings["TooltipMessageShow"];
            // The voice tooltips are four separate keys (ON, OFF, OFFLINE, Init), each read on its
            // own, so any one can be absent without affecting the others.
            Models.Constants.TooltipVoiceON = ConfigurationManager.AppSettings["TooltipVoiceON"];
            Models.Constants.TooltipVoiceOFF = ConfigurationManager.AppSettings["TooltipVoiceOFF"];
            Models.Constants.TooltipVoiceOFFLINE = ConfigurationManager.AppSettings["TooltipVoiceOFFLINE"];
            Models.Constants.TooltipVoiceInit = ConfigurationManager.AppSettings["TooltipVoiceInit"];
            Models.Constants.TooltipUpdate = ConfigurationManager.AppSettings["TooltipUpdate"];
            Models.Constants.NotifTitle = ConfigurationManager.AppSettings["NotifTitle"];
            Models.Constants.NotifTitleUpdate = ConfigurationManager.AppSettings["NotifTitleUpdate"];
            Models.Constants.NotifTitleRecommendation = ConfigurationManager.AppSettings["NotifTitleRecommendation"];
            Models.Constants.NotifMessageUpdate = ConfigurationManager.AppSettings["NotifMessageUpdate"];
            Models.Constants.NotifMessageLicenseInfo = ConfigurationManager.AppSettings["NotifMessageLicenseInfo"];
            Models.Constants.IconText = ConfigurationManager.AppSettings["IconText"];
            Models.Constants.RecAdvLink = ConfigurationManager.AppSettings["RecAdvLink"];
            Models.Constants.NotRecentAdviceBtn = ConfigurationManager.AppSettings["NotRecentAdviceBtn"];
            Models.Constants.NotRecentAdviceBtnMini = ConfigurationManager.AppSettings["NotRecentAdviceBtnMini"];
            Models.Constants.NotLicenseInfoBtn = ConfigurationManager.AppSettings["NotLicenseInfoBtn"];
            Models.Constants.UpdateBtn = ConfigurationManager.AppSettings["UpdateBtn"];
            Models.Constants.NotShowSuccess = ConfigurationManager.AppSettings["NotShowSuccess"];
            Models.Constants.NotShowError = ConfigurationManager.AppSettings["NotShowError"];
            Models.Constants.NotShowErrorFull = ConfigurationManager.AppSettings["NotShowErrorFull"];
            Models.Constants.NotFadeout = ConfigurationManager.AppSettings["NotFadeout"];
            Models.Constants.BeforeLegend = ConfigurationManager.AppSettings["BeforeLegend"];
            Models.Constants.AfterLegend = ConfigurationManager.AppSettings["AfterLegend"];
            Models.Constants.NoRecAdviceCfg = ConfigurationManager.AppSettings["NoRecAdviceCfg"];
            Models.Constants.RecAdvComment = ConfigurationManager.AppSettings["RecAdvComment"];
            Models.Constants.NoAdviceLabel = ConfigurationManager.AppSettings["NoAdviceLabel"];
            Models.Constants.DayTab = ConfigurationManager.AppSettings["DayTab"];
            Models.Constants.WeekTab = ConfigurationManager.AppSettings["WeekTab"];
            Models.Constants.MonthTab = ConfigurationManager.AppSettings["MonthTab"];
            Models.Constants.HideListTitle = ConfigurationManager.AppSettings["HideListTitle"];
            Models.Constants.NoHideListLabel = ConfigurationManager.AppSettings["NoHideListLabel"];
            Models.Constants.ToggleLabel = ConfigurationManager.AppSettings["ToggleLabel"];
            Models.Constants.SliderLabel = ConfigurationManager.AppSettings["SliderLabel"];
            Models.Constants.NotificationShowTimeSliderLabel = ConfigurationManager.AppSettings["NotificationShowTimeSliderLabel"];
            Models.Constants.NotificationWindowSizeLabel = ConfigurationManager.AppSettings["NotificationWindowSizeLabel"];
            Models.Constants.NotificationCornerPositionLabel = ConfigurationManager.AppSettings["NotificationCornerPositionLabel"];
            Models.Constants.AuthKeyLabel = ConfigurationManager.AppSettings["AuthKeyLabel"];
            Models.Constants.AuthKeyButton = ConfigurationManager.AppSettings["AuthKeyButton"];
            Models.Constants.AuthKeySignUpLabel = ConfigurationManager.AppSettings["AuthKeySignUpLabel"];
            Models.Constants.AuthKeySignUpLink = ConfigurationManager.AppSettings["AuthKeySignUpLink"];
            Models.Constants.UpdateRequestButton = ConfigurationManager.AppSettings["UpdateRequestButton"];
            Models.Constants.VoiceEnableLabel = ConfigurationManager.AppSettings["VoiceEnableLabel"];
            Models.Constants.VoiceSoundSettingLabel = ConfigurationManager.AppSettings["VoiceSoundSettingLabel"];
            // Labels 2 and 3 are distinct keys, not derived from VoiceSoundSettingLabel.
            Models.Constants.VoiceSoundSettingLabel2 = ConfigurationManager.AppSettings["VoiceSoundSettingLabel2"];
            Models.Constants.VoiceSoundSettingLabel3 = ConfigurationManager.AppSettings["VoiceSoundSettingLabel3"];
            Models.Constants.VoiceSoundSettingApply = ConfigurationManager.AppSettings["VoiceSoundSettingApply"];
            Models.Constants.VoiceSliderLabel = ConfigurationManager.AppSettings["VoiceSliderLabel"];
            // Step texts are numbered keys read one by one; another step needs both a new
            // Constants member and a new line here.
            Models.Constants.AuthStep1 = ConfigurationManager.AppSettings["AuthStep1"];
            Models.Constants.AuthStep2 = ConfigurationManager.AppSettings["AuthStep2"];
            Models.Constants.AuthStep1Label1 = ConfigurationManager.AppSettings["AuthStep1Label1"];
            Models.Constants.AuthStep1Label2 = ConfigurationManager.AppSettings["AuthStep1Label2"];
            Models.Constants.AuthStep2Label1 = ConfigurationManager.AppSettings["AuthStep2Label1"];
        }
    }
}
