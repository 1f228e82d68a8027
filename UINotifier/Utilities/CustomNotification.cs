using System.Windows;
using ToastNotifications;
using ToastNotifications.Core;
using UINotifier.ViewModels;
using UINotifier.Views;

namespace UINotifier.Utilities
{
    /// <summary>
    /// A toast that shows a NotificationView.
    /// </summary>
    public class CustomNotification : INotification
    {
        public CustomNotification(NotificationViewModel viewModel, MessageOptions options)
        {
            // The view is built here, bound to the given view model, so each toast gets its own
            // view.
            DisplayPart = new NotificationView(viewModel);
            Options = options;
        }

        public FrameworkElement DisplayPart { get; }
        public MessageOptions Options { get; }
    }

    public static class CustomNotificationExtensions
    {
        public static void ShowCustomNotification(this Notifier notifier, string appName, string appPath, string message, string operation, int number,
            string shortcut, NotificationViewModel.NotificationMode mode, MessageOptions options)
        {
            // Notify takes a factory, so the view model and view are created only when the
            // notifier calls it. The shortcut is set on the view model before it is shown.
            notifier.Notify(() => new CustomNotification(new NotificationViewModel(appName, message, mode) { Shortcut = shortcut }, options));
        }
    }
}
