/*
 * Defines the enums that pick a notification's lifetime kind and what its position is measured
 * against.
 */
using System.Windows;

namespace UINotifier.Utilities
{
    public enum NotificationLifetimeType
    {
        Basic,
        TimeBased,
        Custom
    }

    public enum PositionProviderType
    {
        Window,
        Screen,
        Control
    }
}
