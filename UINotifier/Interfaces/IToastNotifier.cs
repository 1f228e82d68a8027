/*
 * Declares toast operations: four severity-named messages, one detailed custom notification, and
 * several ways to clear shown toasts.
 */
using UINotifier.ViewModels;

namespace UINotifier.Interfaces
{
    public interface IToastNotifier
    {
        void ShowWarning(string message);
        void ShowSuccess(string message);
        void ShowInformation(string message);
        void ShowError(string message);
        /// <summary>
        /// Calls made through this interface that omit notificationShowTime pass 0, whatever
        /// default an implementation declares.
        /// </summary>
        void ShowCustomNotif(string appName, string appPath, string message, string operation, int number, string shortcut, NotificationViewModel.NotificationMode mode, int notificationShowTime = 0);

        void ClearLast();
        void ClearAll();
        void ClearByTag();
        void ClearByMessage();
    }
}
