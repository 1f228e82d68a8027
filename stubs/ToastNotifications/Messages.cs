// Stand-in for the ToastNotifications package (its ToastNotifications.Messages part), which is
// not served here; holds only the members this project calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ToastNotifications.Core;

namespace ToastNotifications.Messages
{
    public static class NotifierMessageExtensions
    {
        public static void ShowWarning(this Notifier notifier, string message, MessageOptions options = null)
        {
            notifier.Notify(() => new TextNotification(message, Color.FromRgb(0xE6, 0x7E, 0x22), options));
        }

        public static void ShowSuccess(this Notifier notifier, string message, MessageOptions options = null)
        {
            notifier.Notify(() => new TextNotification(message, Color.FromRgb(0x2E, 0x8B, 0x57), options));
        }

        public static void ShowInformation(this Notifier notifier, string message, MessageOptions options = null)
        {
            notifier.Notify(() => new TextNotification(message, Color.FromRgb(0x29, 0x80, 0xB9), options));
        }

        public static void ShowError(this Notifier notifier, string message, MessageOptions options = null)
        {
            notifier.Notify(() => new TextNotification(message, Color.FromRgb(0xC0, 0x39, 0x2B), options));
        }

        /// <summary>
        /// The message as white text on a coloured border, with a close button if the options ask
        /// for one.
        /// </summary>
        private class TextNotification : INotification
        {
            public TextNotification(string message, Color colour, MessageOptions options)
            {
                Options = options ?? new MessageOptions();
                var panel = new DockPanel();
                if (Options.ShowCloseButton)
                {
                    var closeButton = new Button { Content = "\u00D7", VerticalAlignment = VerticalAlignment.Top };
                    closeButton.Click += (sender, e) => Window.GetWindow(closeButton)?.Close();
                    DockPanel.SetDock(closeButton, Dock.Right);
                    panel.Children.Add(closeButton);
                }
                panel.Children.Add(new TextBlock
                {
                    Text = message,
                    Foreground = Brushes.White,
                    FontSize = Options.FontSize,
                    TextWrapping = TextWrapping.Wrap
                });
                DisplayPart = new Border
                {
                    Background = new SolidColorBrush(colour),
                    BorderBrush = Brushes.White,
                    BorderThickness = new Thickness(1),
                    Padding = new Thickness(10),
                    Margin = new Thickness(0, 2, 0, 2),
                    Child = panel
                };
            }

            public FrameworkElement DisplayPart { get; }
            public MessageOptions Options { get; }
        }
    }
}
