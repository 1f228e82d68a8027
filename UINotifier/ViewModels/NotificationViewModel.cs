using UINotifier.Helper;

namespace UINotifier.ViewModels
{
    /// <summary>
    /// One toast notification: the advice message, its app and its shortcut, in a layout mode.
    /// </summary>
    public class NotificationViewModel : ViewModelBase
    {
        public enum NotificationMode
        {
            None,
            Normal,
            Mini,
            Update,
            AuthModeFree,
            Recommendation,
            PraiseMenuNone,
            PraiseMenuTop,
            PraiseMenuRecentAdvice,
            PraiseMenuRecentAdviceRecommendation,
            PraiseMenuConfigSearch,
            VoiceON,
            VoiceOFF,
            VoiceInit
        }

        public NotificationViewModel(string appName, string message, NotificationMode mode)
        {
            AppName = appName;
            Message = message;
            Mode = mode;
        }

        public string AppName { get; }
        public string Message { get; }
        public NotificationMode Mode { get; }
        public string Shortcut { get; set; }

        /// <summary>
        /// True for the previews in the advice settings, which are not real notifications.
        /// </summary>
        public bool IsViewSample { get; set; }
    }
}
