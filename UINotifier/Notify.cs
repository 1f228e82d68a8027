/*
 * Keeps a single tray-icon notifier for the WPF application; the static constructor creates it
 * once and GetInstance returns it. The display methods forward text to the shared toast notifier,
 * each with its own final argument, and only DisplayNotification also raises the pending count
 * that chooses the tray image. A left click on the icon, or a call to DisplayWindow, shows the
 * main window handed over by DisplayTrayIcon and resets the count and the image. Each tray menu
 * item records an action through the data layer before it pauses notifications, restarts or shuts
 * down.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using AdviceManagement.Helpers;
using AdviceManagement.Interfaces;
using AdviceManagement.Models;
using ObnoVan;
using UINotifier.Interfaces;
using UINotifier.Models;
using UINotifier.Utilities;
using UINotifier.ViewModels;
using static UINotifier.ViewModels.NotificationViewModel;
using Application = System.Windows.Application;
using Window = System.Windows.Window;

namespace UINotifier
{
    public class Notify : INotify
    {
        #region Field
        /// <summary>
        /// Built once in the static constructor. The private constructor stops other code from
        /// creating a second instance, so there is never a second tray icon.
        /// </summary>
        private static readonly Notify _instance;
        /// <summary>
        /// This is a placeholder until DisplayTrayIcon supplies the real main window. DisplayWindow
        /// casts this window's DataContext to MainViewModel, so DisplayWindow must not run before
        /// DisplayTrayIcon.
        /// </summary>
        private Window _win = new Window();
        private IToastNotifier _toastNtfr = ToastNotifier.Instance;
        private AppSetting _appSetting = AppSetting.GetInstance;
        private IDataAccess _dataAccess = DataAccessLayer.Instance;

        private NotifyIcon _icon;
        /// <summary>
        /// Counts notifications since the main window was last shown. IncrementNotif raises it,
        /// DisplayWindow resets it to 0, and ChangeIcon uses it to pick the tray image.
        /// </summary>
        private int _notifCtr;
        private LitCategory _lastNotif;

        private EventHandler _exitAppHandler;
        private EventHandler _reStartAppHandler;
        #endregion

        #region  Constructor
        static Notify()
        {
            _instance = new Notify();
        }
        /// <summary>
        /// The handlers are added to the delegate fields before CreateContextMenu runs, because the
        /// restart and exit menu items are built from those fields.
        /// </summary>
        private Notify()
        {
            _icon = new NotifyIcon();
            _exitAppHandler += ExitBelrorix;
            _reStartAppHandler += ReStartBelrorix;
            CreateContextMenu();

            _icon.MouseClick += _icon_MouseClick;
            _notifCtr = 0;
        }
        public static Notify GetInstance
        {
            get { return _instance; }
        }
        #endregion

        #region method
        /// <summary>
        /// Only the left button opens the main window; the right button shows the NotifyIcon's
        /// ContextMenuStrip.
        /// </summary>
        private void _icon_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                DisplayWindow();
            }
        }
        /// <summary>
        /// Maps the count to an image: each value from 1 to 5 has its own icon, and any other
        /// value, such as 7, 0 or a negative number, gets icon5_plus. The plain default image comes
        /// back only through ResetWindowIcon.
        /// </summary>
        public void ChangeIcon(int notifCtr)
        {
            switch (notifCtr)
            {
                case 1:
                    _icon.Icon = Properties.Resources.icon1;
                    return;
                case 2:
                    _icon.Icon = Properties.Resources.icon2;
                    return;
                case 3:
                    _icon.Icon = Properties.Resources.icon3;
                    return;
                case 4:
                    _icon.Icon = Properties.Resources.icon4;
                    return;
                case 5:
                    _icon.Icon = Properties.Resources.icon5;
                    return;
                default:
                    _icon.Icon = Properties.Resources.icon5_plus;
                    return;
            }
        }

        public void DisplayMainWindow()
        {
        }

        /// <summary>
        /// 通知を表示する
        /// </summary>
        public void DisplayNotification(string advice, string appName, string path, string operation, int number, string shortcut, NotificationMode mode)
        {
            //通知メッセージを表示
            _toastNtfr.ShowCustomNotif(appName, path, advice, operation, number, shortcut, mode, 0);
            //通知件数を表示
            IncrementNotif();
        }

        /// <summary>
        /// 通知音声読み上げ
        /// </summary>
        /// <param name="message"></param>
        /// <param name="mode"></param>
        public void DisplayNotificationVoice(string message, NotificationMode mode)
        {
            // The voice variants pass no app, path, operation or shortcut and a zero number, and
            // they do not raise the tray counter; only their final argument differs.
            _toastNtfr.ShowCustomNotif(null, null, message, null, 0, null, mode, 2);
        }

        /// <summary>
        /// 通知音声読み上げ（初回起動時のみ）
        /// </summary>
        /// <param name="message"></param>
        /// <param name="mode"></param>
        public void DisplayNotificationVoiceInit(string message, NotificationMode mode)
        {
            _toastNtfr.ShowCustomNotif(null, null, message, null, 0, null, mode, 5);
        }
        /// <summary>
        /// リリースノート表示
        /// </summary>
        /// <param name="message"></param>
        /// <param name="mode"></param>
        public void DisplayNotificationUpdate(string message, NotificationMode mode)
        {
            _toastNtfr.ShowCustomNotif(null, null, message, null, 0, null, mode, 43200);//12時間表示
        }

        public void DisplayNotificationRecommendation(string appName, string message, int number, NotificationMode mode)
        {
            // Passes an empty path instead of null and keeps the app name and number. Like the
            // voice variants, it leaves the tray counter unchanged.
            _toastNtfr.ShowCustomNotif(appName, "", message, null, number, null, mode, 43200);//12時間表示
        }

        public void DisplayNotificationPraise(string message, NotificationMode mode)
        {
            _toastNtfr.ShowCustomNotif(null, null, message, null, 0, null, mode, 60);//褒めメッセージ
        }
        /// <summary>
        /// メインウインドウ表示                                      
        /// </summary>
        public void DisplayWindow()
        {
            ((MainViewModel)_win.DataContext).SelectTab(Tabs.BtnRecAdvice, false);//最新抜粋タブを選択

            // Activate after Show gives the window focus. The counter and the tray image are then
            // reset, so the badge counts again from the next notification.
            _win.Show();
            _win.Activate();
            _notifCtr = 0;
            ResetWindowIcon();
        }

        /// <summary>
        /// Releases the current image first and then the tray icon itself. The singleton still
        /// holds the disposed NotifyIcon afterwards.
        /// </summary>
        public void DisposeIcon()
        {
            _icon.Icon.Dispose();
            _icon.Dispose();
        }

        /// <summary>
        /// The counter is raised atomically on the caller's thread, while the icon change is run
        /// synchronously on the WPF UI thread. The lambda reads _notifCtr when it runs there.
        /// </summary>
        public void IncrementNotif()
        {
            System.Threading.Interlocked.Increment(ref _notifCtr);
            //通知件数に応じてアイコンを変更する
            System.Windows.Application.Current.Dispatcher.Invoke(
                new System.Action(() => { ChangeIcon(_notifCtr); }));
        }

        #region _icon run collaboration event
        private void _icon_MouseDoubleClick(object sender, EventArgs ee)
        {
            DisplayWindow();
        }
        #endregion

        /// <summary>
        /// Builds the tray menu: a pause submenu whose three items clear the pause or set it one or
        /// three hours ahead, followed by restart and exit entries wired to the handlers stored in
        /// the constructor.
        /// </summary>
        private void CreateContextMenu()
        {
            ToolStripMenuItem ToolStripNotificationOff = new ToolStripMenuItem();
            ToolStripNotificationOff.Text = "通知を一時停止する";

            ToolStripMenuItem ToolStripNotificationOn = new ToolStripMenuItem();
            ToolStripNotificationOn.Text = "通知する";
            ToolStripNotificationOn.Click += NotificationOffTime1Clear;
            ToolStripNotificationOff.DropDownItems.Add(ToolStripNotificationOn);

            ToolStripMenuItem ToolStripNotificationOff1 = new ToolStripMenuItem();
            ToolStripNotificationOff1.Text = "1時間停止";
            ToolStripNotificationOff1.Click += NotificationOffTime1Hour;
            ToolStripNotificationOff.DropDownItems.Add(ToolStripNotificationOff1);

            ToolStripMenuItem ToolStripNotificationOff3 = new ToolStripMenuItem();
            ToolStripNotificationOff3.Text = "3時間停止";
            ToolStripNotificationOff3.Click += NotificationOffTime3Hour;
            ToolStripNotificationOff.DropDownItems.Add(ToolStripNotificationOff3);
            _icon.ContextMenuStrip = new ContextMenuStrip();
            _icon.ContextMenuStrip.Items.Add(ToolStripNotificationOff);
            _icon.ContextMenuStrip.Items.Add("再起動", null, _reStartAppHandler);
            _icon.ContextMenuStrip.Items.Add("終了", null, _exitAppHandler);
        }

        /// <summary>
        /// The action is recorded before shutdown is requested.
        /// </summary>
        private void ExitBelrorix(object sender, EventArgs e)
        {
            _dataAccess.AddToRecOperationAction(new RecOperationAction() { ActionNumber = 91 });
            Application.Current.Shutdown();
        }
        private void ReStartBelrorix(object sender, EventArgs e)
        {
            _dataAccess.AddToRecOperationAction(new RecOperationAction() { ActionNumber = 90 });
            try
            {
                // Passes this process id to LanroVio.exe after "/literaup". If Process.Start
                // throws, Shutdown is skipped and this instance keeps running.
                Process.Start("LanroVio.exe", "/literaup " + Process.GetCurrentProcess().Id);
                Application.Current.Shutdown();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Each pause handler first records its own action number, then writes NotificationOffTime
        /// in AppSetting. Clear sets it to null; the other two use local time plus one or three
        /// hours, so a click at 14:20 on the three-hour item stores 17:20.
        /// </summary>
        private void NotificationOffTime1Clear(object sender, EventArgs e)
        {
            _dataAccess.AddToRecOperationAction(new RecOperationAction() { ActionNumber = 80 });
            _appSetting.Settings.NotificationOffTime = null;
        }
        private void NotificationOffTime1Hour(object sender, EventArgs e)
        {
            _dataAccess.AddToRecOperationAction(new RecOperationAction() { ActionNumber = 81 });
            _appSetting.Settings.NotificationOffTime = DateTime.Now.AddHours(1);
        }
        private void NotificationOffTime3Hour(object sender, EventArgs e)
        {
            _dataAccess.AddToRecOperationAction(new RecOperationAction() { ActionNumber = 82 });
            _appSetting.Settings.NotificationOffTime = DateTime.Now.AddHours(3);
        }

        private void ResetWindowIcon()
        {
            _icon.Icon = Properties.Resources.belrorix_default;
        }

        public void SetNotifCategory(LitCategory category)
        {
            // Dispatcher.Invoke runs synchronously, so the caller waits until the UI thread has
            // stored the category.
            Application.Current.Dispatcher.Invoke(new Action(() => { _lastNotif = category; }));
        }

        /// <summary>
        /// Adopts the given window as the one DisplayWindow shows and makes the tray icon visible
        /// with the default image. The icon is not shown before this call.
        /// </summary>
        public void DisplayTrayIcon(Window win)
        {
            _win = win;
            _icon.Icon = Properties.Resources.belrorix_default;
            _icon.Visible = true;
            _icon.Text = "LanroVio";
        }
        #endregion
    }
}
