/*
 * Defines the enums shared across the app: twelve tab buttons, three report periods, seven
 * categories and nine notification redirect targets.
 */
namespace UINotifier.Models
{
    /// <summary>
    /// No values are set explicitly, so each member equals its position counted from 0; inserting
    /// or reordering members changes what any stored or cast number means.
    /// </summary>
    public enum Tabs
    {
        BtnRecAdvice,
        BtnTop,
        BtnReport,
        BtnHideList,
        BtnAdSettings,
        BtnVoiceSettings,
        BtnLicenseInfo,
        BtnConfigSearch,
        BtnContactUs,
        BtnSkillCheck,
        BtnKeyMap,
        BtnDev
    }
    public enum TabRepType
    {
        Day,
        Week,
        Month
    }
    public enum LitCategory
    {
        Main,
        Keyboard,
        Rename,
        WindowSetting,
        Shortcut,
        FunctionKeys,
        WindowStartup
    };
    public enum NotifRedirect
    {
        Report,
        RecentAdvice,
        AddToHideList,
        VoiceSettings,
        Close,
        Update,
        LicenseInfo,
        Recommendation,
        PraiseMenu
    }
}
