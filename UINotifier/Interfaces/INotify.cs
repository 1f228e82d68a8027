/*
 * Declares the notifier's operations: changing, showing and disposing a tray icon, showing text or
 * voice notifications tagged with a NotificationViewModel mode, choosing a LitCategory, and
 * opening windows.
 */
using System.Windows;
using UINotifier.ViewModels;
using UINotifier.Models;
using UINotifier.Utilities;

namespace UINotifier.Interfaces
{
    public interface INotify
    {
        void ChangeIcon(int notif);
        void DisplayTrayIcon(Window win);
        void DisplayNotification(string advice, string appName, string path, string operation, int number, string shortcut, NotificationViewModel.NotificationMode mode);
        void DisplayNotificationVoice(string message, NotificationViewModel.NotificationMode mode);
        void DisplayNotificationVoiceInit(string message, NotificationViewModel.NotificationMode mode);
        void DisposeIcon();
        void SetNotifCategory(LitCategory category);
        void DisplayWindow();
        void DisplayMainWindow();
        void IncrementNotif();
    }
}
