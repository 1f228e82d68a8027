/*
 * Builds a developer panel that lists every configured application with its trigger numbers and
 * lets the user show a chosen tip on demand. The constructor queues one row per application on the
 * dispatcher, and each row's button calls doClickEvent. doClickEvent finds the trigger again by
 * number in the parsed configuration, shows it through the Notify singleton and stores it through
 * three data-layer calls. Each step advances logStatus, so a caught exception logs the last step
 * reached.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AdviceManagement.Helpers;
using AdviceManagement.Interfaces;
using AdviceManagement.Models;
using Logger.Interface;
using UINotifier.Properties;
using UINotifier.ViewModels;
using XMLConfig;
using XMLConfig.Model;

namespace UINotifier.Views
{
    /// <summary>
    /// DevView.xaml の相互作用ロジック
    /// </summary>
    public partial class DevView : UserControl
    {
        #region Field
        private static readonly IDataAccess _dataAccess = DataAccessLayer.Instance;
        private static readonly ILitLogger _logger = Logger.LitLogger.GetInstance;
        private XMLParser _parser = XMLParser.GetInstance;
        private UserXMLParser _userParser = UserXMLParser.GetInstance;

        #endregion
        public DevView()
        {
            InitializeComponent();
            foreach (var application in _parser.XMLConfigs.Applications)
            {
                // Each row is queued at Background priority, so the constructor returns before the
                // rows exist and they appear once the dispatcher is idle. The lambda captures the
                // loop's own application variable.
                _ = Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    StackPanel spTiles = new StackPanel();
                    spTiles.Margin = new Thickness(10);

                    TextBlock textApp = new TextBlock { Text = application.Name, FontSize = 16 };
                    spTiles.Children.Add(textApp);

                    StackPanel sp1 = new StackPanel();
                    sp1.Orientation = Orientation.Horizontal;

                    ComboBox combo = new ComboBox();
                    combo.IsEditable = true;
                    combo.Width = 700;
                    combo.FontSize = 14;
                    // Item text is the trigger number, a space and the first message, so number 12
                    // with message "Copy" gives "12 Copy". doClickEvent reads the number back from
                    // this text, so both must keep the same format.
                    foreach (XMLTriggerName triggerName in application.TriggerNames)
                    {
                        // A trigger with no messages gets an empty message, giving text like "12
                        // ", whose number still parses.
                        string triggerMessage = triggerName.Trigger.Messages.Count != 0 ? triggerName.Trigger.Messages.First()?.Value : string.Empty;

                        combo.Items.Add(new ComboBoxItem()
                        {
                            Content = $"{triggerName.Number} {triggerMessage}",
                            FontSize = 14
                        });
                    }
                    // The ComboBox must stay the first child of sp1, with the button after it,
                    // because doClickEvent finds the combo as Children[0] of the button's parent.
                    sp1.Children.Add(combo);

                    var bt = new Button();
                    bt.Content = "表示";
                    bt.Width = 60;
                    bt.Margin = new Thickness(10, 0, 0, 0);
                    bt.Click += doClickEvent;
                    sp1.Children.Add(bt);

                    spTiles.Children.Add(sp1);
                    panelNotificationAdvice.Children.Add(spTiles);

                }), DispatcherPriority.Background);

            }
        }

        public void doClickEvent(object sender, EventArgs e)
        {
            int logStatus = 0;
            try
            {
                // When no item is selected, including typed text that matches no item, the method
                // returns without logging anything.
                if (((ComboBox)((StackPanel)((Button)sender).Parent).Children[0]).SelectedIndex < 0)
                {
                    return;
                }
                // SelectedValue is the ComboBoxItem itself because no value path is set. Splitting
                // its text on spaces and taking the first part turns "12 Copy" into 12.
                int notifNum = int.Parse(((ComboBoxItem)((ComboBox)((StackPanel)((Button)sender).Parent).Children[0]).SelectedValue).Content.ToString().Split(' ')[0]);
                logStatus = 1;
                XMLDoc xmlsearch = _parser.XMLConfigs;
                XMLDoc userxmlSearch = _userParser.XMLConfigs;

                bool found = false;
                string message = "";
                string subMessage = "";
                string app = "";
                string shortcut = "";
                string action = "";
                NotificationViewModel.NotificationMode mode = NotificationViewModel.NotificationMode.Normal;
                string value = "";
                double time = 0;
                int count = 0;

                // Only the first user setting is read. A size of "mini" in any letter case selects
                // Mini mode; a missing value leaves Normal.
                if (userxmlSearch.UserSettings[0].NotificationWindowSize?.ToUpper() == "MINI")
                {
                    mode = NotificationViewModel.NotificationMode.Mini;
                }
                logStatus = 2;
                // The first trigger with a matching number wins: the inner break leaves that
                // application's triggers, and found stops the outer loop. If nothing matches,
                // every field keeps its empty default, and that empty tip is still shown and
                // stored.
                foreach (var xmlapp in xmlsearch.Applications)
                {
                    foreach (var triggerName in xmlapp.TriggerNames)
                    {
                        if (triggerName.Number == notifNum)
                        {
                            message = triggerName.Trigger.Messages.Count != 0 ? triggerName?.Trigger.Messages.First()?.Value : string.Empty;
                            subMessage = triggerName.Trigger.SubMessages.Count != 0 ? triggerName?.Trigger.SubMessages.First()?.Value : string.Empty;
                            app = xmlapp.Name;
                            shortcut = triggerName.SuggestedKey;
                            found = true;
                            value = triggerName.Value;
                            action = triggerName.Trigger.Attribute;
                            // Divides by 1000, so an OperationTime of 2500 becomes 2.5.
                            time = triggerName.OperationTime / 1000.00;
                            count = triggerName.Count;
                            break;
                        }
                    }
                    if (found)
                    {
                        break;
                    }
                }
                logStatus = 3;
                // Passes an empty path and a null operation. Through DisplayNotification, this
                // call also raises the tray counter.
                Notify.GetInstance.DisplayNotification(message, app, string.Empty, null, notifNum, shortcut, mode);
                logStatus = 4;
                //履歴テーブルに保存
                RecOperation operation = new RecOperation()
                {
                    Action = action,
                    AdviceNumber = notifNum,
                    KeyInput = shortcut,
                    AppName = app,
                    Message = message,
                    WinHandle = 0,
                    CreatedDate = DateTime.Now
                };
                logStatus = 5;
                // The same tip is written to three stores.
                _dataAccess.AddToRecOperation(operation);
                logStatus = 6;
                //通知表にも保存
                Advice tempAdvice = new Advice()
                {
                    Number = notifNum,
                    Count = 1,
                    Value = value,
                    Message = message,
                    AppName = app,
                    AppPath = string.Empty,
                    Shortcut = shortcut,
                    OperationTime = time,
                    ParentNumber = 0,
                    Action = action
                    ,
                };
                logStatus = 7;
                // The Advice row always has Count 1, while the LitAdvice row below takes Count
                // from the trigger configuration.
                _dataAccess.AddToAdvice(tempAdvice);

                logStatus = 8;
                // CreatedDate keeps only the date part (midnight), unlike the full timestamp on
                // the operation row.
                LitAdvice templitAdvice = new LitAdvice()
                {
                    Number = notifNum,
                    Message = message,
                    SubMessage = subMessage,
                    Count = count,
                    Value = value,
                    Shortcut = shortcut,
                    AppName = app,
                    AppPath = string.Empty,
                    ParentNumber = 0,
                    Action = action,
                    CreatedDate = DateTime.Now.Date,
                    OperationTime = time,
                };
                logStatus = 9;
                _dataAccess.AddToRecAdvice(templitAdvice);
                logStatus = 10;
            }
            catch (Exception ex)
            {
                // logStatus is the last step reached. 0 means reading the selected item or its
                // number failed; 1 means reading the configurations or the first user setting
                // failed; 7 means AddToAdvice failed.
                _logger.AddToDebugLogFile($"アドバイス強制表示 logStatus:{logStatus}");
                _logger.AddToDebugLogFile("アドバイス強制表示 Message:" + ex.Message);
                _logger.AddToDebugLogFile("アドバイス強制表示 StackTrace:" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the icon list in the dialog host registered as "RootDialog"; the await completes
        /// when that dialog closes.
        /// </summary>
        private async void Button_Click(object sender, RoutedEventArgs e)
        {
            var view = new PackIconKindListView();
            //show the dialog
            await MaterialDesignThemes.Wpf.DialogHost.Show(view, "RootDialog");
        }
    }
}
