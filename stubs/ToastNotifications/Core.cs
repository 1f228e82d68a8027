// Stand-in for the ToastNotifications package, which is not served here; holds only the members
// this project calls.
using System.Windows;

namespace ToastNotifications.Core
{
    /// <summary>
    /// One message as the Notifier shows it: DisplayPart becomes the content of its window.
    /// </summary>
    public interface INotification
    {
        FrameworkElement DisplayPart { get; }
        MessageOptions Options { get; }
    }

    public class MessageOptions
    {
        /// <summary>Pauses the message's lifetime while the mouse is over it.</summary>
        public bool FreezeOnMouseEnter { get; set; }

        /// <summary>Resumes the paused lifetime when the mouse leaves.</summary>
        public bool UnfreezeOnMouseLeave { get; set; }

        public bool ShowCloseButton { get; set; }
        public double FontSize { get; set; } = 14;

        /// <summary>Matched by ClearByTag.</summary>
        public object Tag { get; set; }
    }
}
