/*
 * Shows toast notifications through one shared ToastNotifications Notifier, which is rebuilt
 * before most messages so it picks up the current user settings for screen corner, lifetime and
 * width. CreateNotifier disposes the current notifier and returns a new one, configured from the
 * user settings file, with its lifetime built by CreateLifetimeSupervisor; callers store the
 * result back in _notifier. ShowSuccess, ShowInformation, ShowError and ShowCustomNotif rebuild
 * before showing, while ShowWarning and the Clear methods use whichever notifier is current. The
 * notifier is also disposed when the main window starts closing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Lifetime.Clear;
using ToastNotifications.Messages;
using ToastNotifications.Position;
using UINotifier.Interfaces;
using UINotifier.Models;
using UINotifier.ViewModels;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;

namespace UINotifier.Utilities
{
    public sealed class ToastNotifier : IToastNotifier
    {
        /// <summary>
        /// This is built during type initialization, so the constructor runs on first use of the
        /// type and needs Application.Current and its MainWindow to exist by then.
        /// </summary>
        private static readonly ToastNotifier _instance = new ToastNotifier();
        private static readonly INotify _notify = Notify.GetInstance;
        private static XMLConfig.UserXMLParser _userConfig = XMLConfig.UserXMLParser.GetInstance;
        private static readonly SyleLio.Interface.IAppAuthentication _auth = SyleLio.AppAuthentication.GetInstance;

        Notifier _notifier;
        public static ToastNotifier Instance => _instance;

        ToastNotifier()
        {
            // Creates the first notifier on the application's UI dispatcher, so its configuration
            // runs on that thread.
            Application.Current.Dispatcher.Invoke(() => _notifier = CreateNotifier());
            Application.Current.MainWindow.Closing += MainWindowOnClosing;
        }

        public Notifier CreateNotifier(int notificationShowTime = 0, NotificationViewModel.NotificationMode mode = NotificationViewModel.NotificationMode.None)
        {
            // The previous notifier is disposed and the field cleared before the replacement
            // exists. Then a full garbage collection is forced, and the call waits for pending
            // finalizers.
            _notifier?.Dispose();
            _notifier = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();

            return new Notifier(cfg =>
            {
                var cornerPosition = "BOTTOMRIGHT";
                // The user settings file is reread on every rebuild, so a changed corner position
                // applies to the next notifier.
                _userConfig.OpenXMLConfig(Constants.UserConfigXML ?? "");
                if (_userConfig.XMLConfigs.UserSettings.Any() && !string.IsNullOrEmpty(_userConfig.XMLConfigs.UserSettings[0].NotificationCornerPosition))
                {
                    // Upper-casing lets "topLeft" match TOPLEFT. An unknown value falls to the
                    // default branch, which is the bottom-right corner.
                    cornerPosition = _userConfig.XMLConfigs.UserSettings[0].NotificationCornerPosition.ToUpper();
                }
                switch (cornerPosition)
                {
                    case "TOPLEFT":
                        cfg.PositionProvider = new PrimaryScreenPositionProvider(
                            corner: Corner.TopLeft,
                            offsetX: 5,
                            offsetY: 5
                        );
                        break;
                    case "TOPRIGHT":
                        // Only the top-right corner uses offsets 0 and 10; the other corners use 5
                        // and 5.
                        cfg.PositionProvider = new PrimaryScreenPositionProvider(
                            corner: Corner.TopRight,
                            offsetX: 00,
                            offsetY: 10
                        );
                        break;
                    case "BOTTOMLEFT":
                        cfg.PositionProvider = new PrimaryScreenPositionProvider(
                            corner: Corner.BottomLeft,
                            offsetX: 5,
                            offsetY: 5
                        );
                        break;
                    default:
                        cfg.PositionProvider = new PrimaryScreenPositionProvider(
                            corner: Corner.BottomRight,
                            offsetX: 5,
                            offsetY: 5
                        );
                        break;
                }

                cfg.LifetimeSupervisor = CreateLifetimeSupervisor(notificationShowTime);

                // Dispatcher.CurrentDispatcher belongs to the thread running this configuration,
                // so the notifier uses the dispatcher of whichever thread builds it.
                cfg.Dispatcher = Dispatcher.CurrentDispatcher;
                cfg.DisplayOptions.TopMost = true;

                // Width depends on the mode: 280 for Normal, Update and AuthModeFree; 380 for
                // Mini; 320 for Recommendation and the PraiseMenu modes. The voice modes, and any
                // mode not listed such as None, leave the width unset.
                switch (mode)
                {
                    case NotificationViewModel.NotificationMode.Normal:
                    case NotificationViewModel.NotificationMode.Update:
                    case NotificationViewModel.NotificationMode.AuthModeFree:
                        cfg.DisplayOptions.Width = 280;
                        break;
                    case NotificationViewModel.NotificationMode.Mini:
                        cfg.DisplayOptions.Width = 380;
                        break;
                    case NotificationViewModel.NotificationMode.Recommendation:
                    case NotificationViewModel.NotificationMode.PraiseMenuNone:
                    case NotificationViewModel.NotificationMode.PraiseMenuTop:
                    case NotificationViewModel.NotificationMode.PraiseMenuRecentAdvice:
                    case NotificationViewModel.NotificationMode.PraiseMenuRecentAdviceRecommendation:
                    case NotificationViewModel.NotificationMode.PraiseMenuConfigSearch:
                        cfg.DisplayOptions.Width = 320;
                        break;
                    case NotificationViewModel.NotificationMode.VoiceON:
                    case NotificationViewModel.NotificationMode.VoiceOFF:
                    case NotificationViewModel.NotificationMode.VoiceInit:
                        break;
                }
            });
        }

        void MainWindowOnClosing(object sender, CancelEventArgs cancelEventArgs)
        {
            // Disposes whatever notifier is current when the main window begins closing.
            _notifier.Dispose();
        }

        static INotificationsLifetimeSupervisor CreateLifetimeSupervisor(int notificationShowTime = 0)
        {
            // The lifetime is chosen in this order: an explicit nonzero notificationShowTime wins;
            // otherwise a nonzero NotificationShowTime in the first user settings entry; otherwise
            // the parsed NotFadeout. With argument 0, a setting of 8 and NotFadeout "5", toasts
            // live 8 seconds.
            var fadeTime = int.Parse(Constants.NotFadeout);
            if (notificationShowTime != 0)
            {
                fadeTime = notificationShowTime;
            }
            else
            {
                _userConfig.OpenXMLConfig(Constants.UserConfigXML ?? "");
                if (_userConfig.XMLConfigs.UserSettings.Any() && _userConfig.XMLConfigs.UserSettings[0].NotificationShowTime != 0)
                {
                    fadeTime = _userConfig.XMLConfigs.UserSettings[0].NotificationShowTime;
                }
            }  

            // Each toast expires after fadeTime seconds, and at most 5 are kept at once.
            return new ToastNotifications.Lifetime.TimeAndCountBasedLifetimeSupervisor(
                notificationLifetime: TimeSpan.FromSeconds(fadeTime),
                maximumNotificationCount: MaximumNotificationCount.FromCount(5)
            );
        }

        /// <summary>
        /// Unlike the other Show methods, this does not rebuild the notifier, so it uses the
        /// settings from the last rebuild.
        /// </summary>
        public void ShowWarning(string message) => _notifier.ShowWarning(message, CreateOptions());

        // Message Types

        public void ShowSuccess(string message)
        {
            // Here and in ShowInformation and ShowError, the notifier is rebuilt with show time 0
            // and mode None, so the lifetime comes from the settings and the width stays the
            // default.
            _notifier = CreateNotifier();
            _notifier.ShowSuccess(message, CreateOptions());
        }


        public void ShowInformation(string message)
        {
            _notifier = CreateNotifier();
            _notifier.ShowInformation(message, CreateOptions());
        }

        public void ShowError(string message)
        {
            _notifier = CreateNotifier();
            _notifier.ShowError(message, CreateOptions());
        }

        MessageOptions CreateOptions() =>
            new MessageOptions()
            {
                FreezeOnMouseEnter = true,
                ShowCloseButton = false,
                UnfreezeOnMouseLeave = true,
                FontSize = 16
            };




        // Custom all notification message
        public void ShowCustomNotif(string appName, string appPath, string message, string operation, int number,
            string shortcut, NotificationViewModel.NotificationMode mode, int notificationShowTime = 0)
        {
            // In the Free authentication mode, every mode except Update is replaced by
            // AuthModeFree, which gives the 280 width.
            if (_auth.AppAuthMode == SyleLio.AppAuthentication.AuthMode.Free && mode != NotificationViewModel.NotificationMode.Update)
                mode = NotificationViewModel.NotificationMode.AuthModeFree;
            MessageOptions myOptions = new MessageOptions()
            {
                FontSize = 16,
                FreezeOnMouseEnter = true,
                UnfreezeOnMouseLeave = true
            };

            // The rebuild and then the display both run on the UI dispatcher, in that order, so
            // this toast gets the new notifier's lifetime and width.
            Application.Current.Dispatcher.Invoke(() => _notifier = CreateNotifier(notificationShowTime, mode));
            Application.Current.Dispatcher.Invoke(() => _notifier.ShowCustomNotification(appName, appPath, message, operation, number, shortcut, mode, myOptions));
        }



        /// <summary>
        /// These act on the current notifier without rebuilding it; ClearByTag passes tag 0.
        /// </summary>
        public void ClearLast() => _notifier.ClearMessages(new ClearLast());
        public void ClearAll() => _notifier.ClearMessages(new ClearAll());
        public void ClearByTag() => _notifier.ClearMessages(new ClearByTag(0));
        public void ClearByMessage() { }

    }
}
