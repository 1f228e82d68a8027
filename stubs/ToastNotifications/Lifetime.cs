// Stand-in for the ToastNotifications package, which is not served here; holds only the members
// this project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using ToastNotifications.Core;

namespace ToastNotifications.Lifetime
{
    /// <summary>
    /// The settings the Notifier closes its messages by.
    /// </summary>
    public interface INotificationsLifetimeSupervisor
    {
        TimeSpan NotificationLifetime { get; }
        int MaximumCount { get; }
    }

    public class TimeAndCountBasedLifetimeSupervisor : INotificationsLifetimeSupervisor
    {
        public TimeAndCountBasedLifetimeSupervisor(TimeSpan notificationLifetime, MaximumNotificationCount maximumNotificationCount)
        {
            NotificationLifetime = notificationLifetime;
            MaximumCount = maximumNotificationCount.Count;
        }

        public TimeSpan NotificationLifetime { get; }
        public int MaximumCount { get; }
    }

    public class MaximumNotificationCount
    {
        private MaximumNotificationCount(int count)
        {
            Count = count;
        }

        public int Count { get; }

        public static MaximumNotificationCount FromCount(int count)
        {
            return new MaximumNotificationCount(count);
        }
    }
}

namespace ToastNotifications.Lifetime.Clear
{
    /// <summary>
    /// Chooses, from the open messages (oldest first), those that Notifier.ClearMessages closes.
    /// </summary>
    public interface IClearStrategy
    {
        IEnumerable<INotification> Choose(IList<INotification> openNotifications);
    }

    public class ClearLast : IClearStrategy
    {
        public IEnumerable<INotification> Choose(IList<INotification> openNotifications)
        {
            return openNotifications.Skip(Math.Max(0, openNotifications.Count - 1));
        }
    }

    public class ClearAll : IClearStrategy
    {
        public IEnumerable<INotification> Choose(IList<INotification> openNotifications)
        {
            return openNotifications;
        }
    }

    public class ClearByTag : IClearStrategy
    {
        private readonly object _tag;

        public ClearByTag(object tag)
        {
            _tag = tag;
        }

        public IEnumerable<INotification> Choose(IList<INotification> openNotifications)
        {
            return openNotifications.Where(n => Equals(n.Options?.Tag, _tag));
        }
    }
}
