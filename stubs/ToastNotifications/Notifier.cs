// Stand-in for the ToastNotifications package, which is not served here; holds only the members
// this project calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Lifetime.Clear;
using ToastNotifications.Position;

namespace ToastNotifications
{
    public class DisplayOptions
    {
        public bool TopMost { get; set; }
        public double Width { get; set; } = 250;
    }

    public class NotifierConfiguration
    {
        public PrimaryScreenPositionProvider PositionProvider { get; set; }
        public INotificationsLifetimeSupervisor LifetimeSupervisor { get; set; }
        public Dispatcher Dispatcher { get; set; }
        public DisplayOptions DisplayOptions { get; } = new DisplayOptions();
    }

    /// <summary>
    /// Shows each message as a borderless window at the configured corner and closes it when its
    /// lifetime ends, when more than the maximum count are open (oldest first), on ClearMessages
    /// or on Dispose. The configuration action runs once, when the first message is shown; all
    /// window work runs on the configured Dispatcher.
    /// </summary>
    public class Notifier : IDisposable
    {
        private readonly NotifierConfiguration _configuration = new NotifierConfiguration();
        private readonly List<OpenMessage> _openMessages = new List<OpenMessage>(); // oldest first
        private Action<NotifierConfiguration> _configureAction;

        public Notifier(Action<NotifierConfiguration> configureAction)
        {
            _configureAction = configureAction;
        }

        public void Notify(Func<INotification> createNotification)
        {
            if (_configureAction != null)
            {
                _configureAction(_configuration);
                _configureAction = null;
            }
            _configuration.Dispatcher.Invoke(() => Show(createNotification()));
        }

        public void ClearMessages(IClearStrategy clearStrategy)
        {
            // Nothing has been shown while the configuration has not run.
            if (_configureAction != null) return;
            _configuration.Dispatcher.Invoke(() =>
            {
                var chosen = clearStrategy.Choose(_openMessages.Select(m => m.Notification).ToList()).ToList();
                foreach (var message in _openMessages.Where(m => chosen.Contains(m.Notification)).ToList())
                {
                    Close(message);
                }
            });
        }

        public void Dispose()
        {
            ClearMessages(new ClearAll());
        }

        private void Show(INotification notification)
        {
            var options = notification.Options ?? new MessageOptions();
            var lifetime = _configuration.LifetimeSupervisor.NotificationLifetime;
            var window = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                ShowActivated = false,
                Topmost = _configuration.DisplayOptions.TopMost,
                Width = _configuration.DisplayOptions.Width,
                SizeToContent = SizeToContent.Height,
                Content = notification.DisplayPart
            };
            var message = new OpenMessage
            {
                Notification = notification,
                Window = window,
                Timer = new DispatcherTimer { Interval = lifetime },
                Elapsed = new Stopwatch()
            };

            message.Timer.Tick += (sender, e) => Close(message);
            // Closed also covers a window closed from its content (a close button).
            window.Closed += (sender, e) =>
            {
                message.Timer.Stop();
                _openMessages.Remove(message);
                Arrange();
            };
            window.SizeChanged += (sender, e) => Arrange();
            if (options.FreezeOnMouseEnter)
            {
                window.MouseEnter += (sender, e) =>
                {
                    message.Timer.Stop();
                    message.Elapsed.Stop();
                };
            }
            if (options.UnfreezeOnMouseLeave)
            {
                window.MouseLeave += (sender, e) =>
                {
                    if (!message.Timer.IsEnabled)
                    {
                        var remaining = lifetime - message.Elapsed.Elapsed;
                        message.Timer.Interval = remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
                        message.Timer.Start();
                        message.Elapsed.Start();
                    }
                };
            }

            while (_openMessages.Count > 0 && _openMessages.Count >= _configuration.LifetimeSupervisor.MaximumCount)
            {
                Close(_openMessages[0]);
            }
            _openMessages.Add(message);
            window.Show();
            Arrange();
            message.Timer.Start();
            message.Elapsed.Start();
        }

        private void Close(OpenMessage message)
        {
            message.Timer.Stop();
            _openMessages.Remove(message);
            message.Window.Close();
        }

        /// <summary>
        /// Places the open windows from the corner outwards, oldest nearest the corner.
        /// </summary>
        private void Arrange()
        {
            var stackedHeight = 0.0;
            foreach (var message in _openMessages)
            {
                var window = message.Window;
                var position = _configuration.PositionProvider.GetPosition(window.Width, window.ActualHeight, stackedHeight);
                window.Left = position.X;
                window.Top = position.Y;
                stackedHeight += window.ActualHeight;
            }
        }

        private class OpenMessage
        {
            public INotification Notification;
            public Window Window;
            public DispatcherTimer Timer;
            public Stopwatch Elapsed;
        }
    }
}
