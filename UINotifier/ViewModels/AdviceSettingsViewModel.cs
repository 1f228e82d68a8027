using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AdviceManagement.Helpers;
using AdviceManagement.Interfaces;
using AdviceManagement.Models;
using ObnoVan;
using SyleLio;
using SyleLio.Interface;
using ToastNotifications;
using ToastNotifications.Core;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;
using UINotifier.Helper;
using UINotifier.Interfaces;
using UINotifier.Models;
using UINotifier.Utilities;
using UINotifier.Views;
using XMLConfig;
using XMLConfig.Model;

namespace UINotifier.ViewModels
{
    public class AdviceSettingsViewModel : ViewModelBase, IAdviceSettings
    {
        #region Private Field

        private System.Windows.Window _mainWindow;
        private XMLParser _dicConfig = XMLParser.GetInstance;
        private UserXMLParser _config = UserXMLParser.GetInstance;
        private AppSetting _appSetting = AppSetting.GetInstance;
        private IDataAccess _dataAccess = DataAccessLayer.Instance;
        private List<RecOperation> _recOperations = new List<RecOperation>();
        private bool _isEnabled;
        private int _numberOfTimes;
        private int _notificationShowTimeNumberOfTimes;
        private Dictionary<int, int> _usedShortcutCount;
        private Dictionary<int, int> _operationCount;
        private static readonly IAppAuthentication _auth =
            AppAuthentication.GetInstance;

        private ICommand _confirmCommand; 

        /// <summary>
        /// 変数の変更を検知し、変更前と変更後に差異があればXMLを書き換える
        /// </summary>
        private struct BeforeSetting
        {
            public int NumberOfTimes { get; set; }
            public bool IsEnabled { get; set; }
            public int NotificationShowTimeNumberOfTimes { get; set; }

            public bool IsCheckedNotificationNormal { get; set; }
            public bool IsCheckedNotificationMini { get; set; }
            public bool IsCheckedCornerPositionTopLeft { get; set; }
            public bool IsCheckedCornerPositionTopRight { get; set; }
            public bool IsCheckedCornerPositionBottomLeft { get; set; }
            public bool IsCheckedCornerPositionBottomRight { get; set; }
        }
        /// <summary>
        /// Initialize sets the backing fields but not this snapshot. The first change after loading
        /// is compared against all-default values, so it normally writes every key.
        /// </summary>
        private BeforeSetting _beforeSetting = new BeforeSetting();

        #endregion

        #region Public Field

        #endregion

        #region Binding Property

        private Object _notificationNormalView;
        public Object NotificationNormalView
        {
            get => _notificationNormalView;
            set
            {
                if (value != _notificationNormalView)
                {
                    _notificationNormalView = value;
                    NotifyPropertyChanged("NotificationNormalView");
                }
            }
        }
        private Object _notificationMiniView;
        public Object NotificationMiniView
        {
            get => _notificationMiniView;
            set
            {
                if (value != _notificationMiniView)
                {
                    _notificationMiniView = value;
                    NotifyPropertyChanged("NotificationMiniView");
                }
            }
        }
        private bool _isCheckedNotificationNormal;
        public bool IsCheckedNotificationNormal
        {
            get => _isCheckedNotificationNormal;
            set
            {
                // The incoming value is ignored. Any assignment, even false, selects Normal and
                // clears Mini, so the two size flags are never both true or both false after a
                // set.
                _isCheckedNotificationNormal = true;
                _isCheckedNotificationMini = false;
                NotifyPropertyChanged("IsCheckedNotificationNormal");
                NotifyPropertyChanged("IsCheckedNotificationNormal");
                NotifyPropertyChanged("IsCheckedNotificationMini");
                ChangeXMLConfig();
            }
        }
        private bool _isCheckedNotificationMini;
        public bool IsCheckedNotificationMini
        {
            get => _isCheckedNotificationMini;
            set
            {
                _isCheckedNotificationNormal = false;
                _isCheckedNotificationMini = true;
                NotifyPropertyChanged("IsCheckedNotificationMini");
                NotifyPropertyChanged("IsCheckedNotificationNormal");
                NotifyPropertyChanged("IsCheckedNotificationMini");
                ChangeXMLConfig();
            }
        }
        /// <summary>
        /// 決定ボタンの表示、非表示
        /// </summary>
        public bool IsTutorialSettings
        {
            get
            {
                bool isTutorialDone = false;
                // The user config file is reopened on every read. A missing TutorialSettings
                // counts as false, and text other than True or False makes Boolean.Parse throw.
                _config.OpenXMLConfig(Constants.UserConfigXML);
                if (_config.XMLConfigs.UserSettings.Any() && _config.XMLConfigs.UserSettings[0].TutorialSettings !=
                    null)
                    isTutorialDone = Boolean.Parse(_config.XMLConfigs.UserSettings[0].TutorialSettings);
                // True means the confirm step has not been done, which keeps ConfirmVisibility
                // visible.
                return !isTutorialDone;
            }
        }


        public ICommand ConfirmCommand
        {
            get
            {
                return _confirmCommand ?? (_confirmCommand = new CommandHandler(x =>
               {
                   ClickConfirm();
               }, () => CanExecute));
            }
        }

        public Visibility ConfirmVisibility
        {
            get
            {
                if (IsTutorialSettings == false)
                {
                    return Visibility.Collapsed;
                }
                return Visibility.Visible;
            }
        }

        /// <summary>
        /// 機能が有効かを判定します
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                _isEnabled = value;
                // Switching the feature either way clears any pause end time, which empties
                // NotificationOffTimeLabel. That is why that label is raised here as well.
                _appSetting.Settings.NotificationOffTime = null;
                NotifyPropertyChanged("NotificationOffTimeLabel");
                NotifyPropertyChanged("IsEnabled");
                ChangeXMLConfig();
            }
        }


        private bool _isCheckedCornerPositionTopLeft;
        public bool IsCheckedCornerPositionTopLeft
        {
            get { return _isCheckedCornerPositionTopLeft; }
            set
            {
                // Every corner setter ignores its value and makes its own corner the only one
                // checked. Because the other fields are changed directly, all four names are
                // raised so each radio button refreshes.
                _isCheckedCornerPositionTopLeft = true;
                _isCheckedCornerPositionTopRight = false;
                _isCheckedCornerPositionBottomLeft = false;
                _isCheckedCornerPositionBottomRight = false;
                NotifyPropertyChanged("IsCheckedCornerPositionTopLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionTopLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionTopRight");
                NotifyPropertyChanged("IsCheckedCornerPositionBottomLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionBottomRight");
                ChangeXMLConfig();
            }
        }
        private bool _isCheckedCornerPositionTopRight;
        public bool IsCheckedCornerPositionTopRight
        {
            get { return _isCheckedCornerPositionTopRight; }
            set
            {
                _isCheckedCornerPositionTopLeft = false;
                _isCheckedCornerPositionTopRight = true;
                _isCheckedCornerPositionBottomLeft = false;
                _isCheckedCornerPositionBottomRight = false;
                NotifyPropertyChanged("IsCheckedCornerPositionTopRight");
                NotifyPropertyChanged("IsCheckedCornerPositionTopLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionTopRight");
                NotifyPropertyChanged("IsCheckedCornerPositionBottomLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionBottomRight");
                ChangeXMLConfig();
            }
        }
        private bool _isCheckedCornerPositionBottomLeft;
        public bool IsCheckedCornerPositionBottomLeft
        {
            get { return _isCheckedCornerPositionBottomLeft; }
            set
            {
                _isCheckedCornerPositionTopLeft = false;
                _isCheckedCornerPositionTopRight = false;
                _isCheckedCornerPositionBottomLeft = true;
                _isCheckedCornerPositionBottomRight = false;
                NotifyPropertyChanged("IsCheckedCornerPositionBottomLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionTopLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionTopRight");
                NotifyPropertyChanged("IsCheckedCornerPositionBottomLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionBottomRight");
                ChangeXMLConfig();
            }
        }
        private bool _isCheckedCornerPositionBottomRight;
        public bool IsCheckedCornerPositionBottomRight
        {
            get { return _isCheckedCornerPositionBottomRight; }
            set
            {
                _isCheckedCornerPositionTopLeft = false;
                _isCheckedCornerPositionTopRight = false;
                _isCheckedCornerPositionBottomLeft = false;
                _isCheckedCornerPositionBottomRight = true;
                NotifyPropertyChanged("IsCheckedCornerPositionBottomRight");
                NotifyPropertyChanged("IsCheckedCornerPositionTopLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionTopRight");
                NotifyPropertyChanged("IsCheckedCornerPositionBottomLeft");
                NotifyPropertyChanged("IsCheckedCornerPositionBottomRight");
                ChangeXMLConfig();
            }
        }

        /// <summary>
        /// 同じショートカットを提案する回数
        /// </summary>
        public int NumberOfTimes
        {
            get
            {
                return _numberOfTimes;
            }
            set
            {
                _numberOfTimes = value;
                NotifyPropertyChanged("NumberOfTimes");
                ChangeXMLConfig();
            }
        }

        /// <summary>
        /// 通知を表示する時間の回数
        /// </summary>
        public int NotificationShowTimeNumberOfTimes
        {
            get
            {
                return _notificationShowTimeNumberOfTimes;
            }
            set
            {
                _notificationShowTimeNumberOfTimes = value;
                NotifyPropertyChanged("NotificationShowTimeNumberOfTimes");
                ChangeXMLConfig();
            }
        }

        /// <summary>
        /// スライダー左側に表示されるラベル
        /// </summary>
        public string SliderLabel
        {
            get
            {
                return Constants.SliderLabel;
            }
        }

        /// <summary>
        /// トグルボタン左側に表示されるラベル
        /// </summary>
        public string ToggleLabel
        {
            get
            {
                return Constants.ToggleLabel;
            }
        }

        /// <summary>
        /// 表示時間Sliderの左側に表示されるラベル
        /// </summary>
        public string NotificationShowTimeSliderLabel
        {
            get
            {
                return Constants.NotificationShowTimeSliderLabel;
            }
        }

        /// <summary>
        /// 通知の表示形式の左側に表示される
        /// </summary>
        public string NotificationWindowSizeLabel
        {
            get
            {
                return Constants.NotificationWindowSizeLabel;
            }
        }
        /// <summary>
        /// 通知の表示位置のラベル
        /// </summary>
        public string NotificationCornerPositionLabel
        {
            get
            {
                return Constants.NotificationCornerPositionLabel;
            }
        }

        /// <summary>
        /// 提案機能が早い終了する時間
        /// </summary>
        public string NotificationOffTimeLabel
        {
            get
            {
                var notificationOffTime = _appSetting.Settings.NotificationOffTime;
                // HH is a 24-hour clock. A pause ending at 14:05 shows as 14時05分まで一時停止しています.
                if (notificationOffTime != null) return notificationOffTime.Value.ToString("HH時mm分") + "まで一時停止しています";
                return String.Empty;
            }
        }

        /// <summary>
        /// 認証コード
        /// </summary>
        public string AuthCode
        {
            get
            {
                string code = "";
                var doc = _config.XMLConfigs;

                // This reads the document already loaded and does not reopen the file. It returns
                // an empty string when there is no user setting or no code.
                if (doc.UserSettings.Any() && doc.UserSettings[0].AuthCode != null)
                    code = doc.UserSettings[0].AuthCode;

                return code;
            }
        }


        /// <summary>
        /// アプリケーションバージョン
        /// </summary>
        public string AppVersion
        {
            get
            {
                // The file is read on every get and its text is returned as is. File.ReadAllText
                // throws if the file is missing.
                return File.ReadAllText(Constants.AppVersionFile);
            }
        }

        /// <summary>
        /// 辞書バージョン
        /// </summary>
        public string DicVersion
        {
            get
            {
                string result = "";
                var doc = _dicConfig.XMLConfigs;

                // This is empty when the dictionary has no Version entry.
                if (doc.Version.Any())
                    result = doc.Version[0].ConfigVersion;

                return result;
            }
        }

        #endregion



        #region Constructor

        /// <summary>
        /// Notification生成の関係上、初期化処理を分けました
        /// </summary>
        public AdviceSettingsViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Noficificationの制御用のコンストラクタ
        /// </summary>
        /// <param name="isMenuClick">メニューからのアクセスか</param>
        public AdviceSettingsViewModel(bool isMenuClick)
        {

        }

        #endregion

        /// <summary>
        /// 各種プロパティを初期化します
        /// </summary>
        public void Initialize()
        {
            try
            {
                // The fields are set directly rather than through the properties, so loading never
                // calls ChangeXMLConfig and writes back. A bad AdviceEnabled reads as false. Any
                // exception is swallowed and leaves the fields set up to that point.
                _config.OpenXMLConfig(Constants.UserConfigXML);
                if (_config.XMLConfigs.UserSettings.Any())
                {
                    Boolean.TryParse(_config.XMLConfigs.UserSettings[0].AdviceEnabled, out _isEnabled);
                    _numberOfTimes = _config.XMLConfigs.UserSettings[0].Count;
                    // A stored show time of 0 is replaced by Constants.NotFadeout, which must
                    // parse as an int.
                    _notificationShowTimeNumberOfTimes = _config.XMLConfigs.UserSettings[0].NotificationShowTime == 0
                        ? int.Parse(Constants.NotFadeout)
                        : _config.XMLConfigs.UserSettings[0].NotificationShowTime;
                    // Empty text or "normal" in any case selects Normal. Any other text selects
                    // Mini.
                    if (string.IsNullOrEmpty(_config.XMLConfigs.UserSettings[0].NotificationWindowSize) ||
                        _config.XMLConfigs.UserSettings[0].NotificationWindowSize.ToUpper() == "NORMAL")
                    {
                        _isCheckedNotificationNormal = true;
                    }
                    else
                    {
                        _isCheckedNotificationMini = true;
                    }

                    // Empty text or BottomRight in any case selects bottom right. Unrecognised
                    // text leaves all four flags false, and ChangeXMLConfig then writes
                    // BottomRight.
                    if (string.IsNullOrEmpty(_config.XMLConfigs.UserSettings[0].NotificationCornerPosition) ||
                        _config.XMLConfigs.UserSettings[0].NotificationCornerPosition.ToUpper() == "BOTTOMRIGHT")
                    {
                        _isCheckedCornerPositionBottomRight = true;
                    }
                    else if (_config.XMLConfigs.UserSettings[0].NotificationCornerPosition.ToUpper() ==
                             "BOTTOMLEFT")
                    {
                        _isCheckedCornerPositionBottomLeft = true;
                    }
                    else if (_config.XMLConfigs.UserSettings[0].NotificationCornerPosition.ToUpper() == "TOPLEFT")
                    {
                        _isCheckedCornerPositionTopLeft = true;
                    }
                    else if (_config.XMLConfigs.UserSettings[0].NotificationCornerPosition.ToUpper() == "TOPRIGHT")
                    {
                        _isCheckedCornerPositionTopRight = true;
                    }

                    // The days that CreateTopTable froze into top_tbl are reported once each; a row
                    // is marked sent when its upload succeeds.
                    _recOperations = _dataAccess.SelectRecOperations();
                    var tops = _dataAccess.SelectTops();
                    foreach (var top in tops.Where(t => t.Sent == 0))
                    {
                        GetUsedShortcutCount(top.Date);
                        var report = new JsonUtils.JsonS3Data
                        {
                            user = _config.XMLConfigs.UserSettings[0].ComputerId,
                            report_date = top.Date.ToString("yyyy-MM-dd"),
                            imp_time = top.ImpOperationTime,
                            time = top.OperationTime,
                            app_version = AppVersion,
                            dic_version = DicVersion,
                            learned_shortcut = GetLearnedShortcut(top.Date),
                            used_shortcut_count = _usedShortcutCount,
                            operation_count = _operationCount,
                            hide_advice = GetHideAdvice()
                        };
                        if (JsonUtils.S3Upload(report))
                        {
                            top.Sent = 1;
                        }
                    }
                    _dataAccess.UpdateTops(tops);
                }
            }

            catch (Exception)
            {
                // ignored
            }
            // Each preview gets its own view model with IsViewSample set. The variable is reused
            // only to build the second one.
            var viewModel = new NotificationViewModel(null, null, NotificationViewModel.NotificationMode.Normal);
            viewModel.IsViewSample = true;
            NotificationNormalView = new NotificationView(viewModel);

            viewModel = new NotificationViewModel(null, null, NotificationViewModel.NotificationMode.Mini);
            viewModel.IsViewSample = true;
            NotificationMiniView = new NotificationView(viewModel);
        }

        /// <summary>
        /// XMLを変更します
        /// </summary>
        private void ChangeXMLConfig()
        {
            var nowSetting = new BeforeSetting()
            {
                NumberOfTimes = _numberOfTimes,
                IsEnabled = _isEnabled,
                NotificationShowTimeNumberOfTimes = _notificationShowTimeNumberOfTimes,
                IsCheckedNotificationNormal = _isCheckedNotificationNormal,
                IsCheckedNotificationMini = _isCheckedNotificationMini,
                IsCheckedCornerPositionTopLeft = _isCheckedCornerPositionTopLeft,
                IsCheckedCornerPositionTopRight = _isCheckedCornerPositionTopRight,
                IsCheckedCornerPositionBottomLeft = _isCheckedCornerPositionBottomLeft,
                IsCheckedCornerPositionBottomRight = _isCheckedCornerPositionBottomRight,
            };
            // 前回と比較して、差異が無ければ終了
            if (nowSetting.Equals(_beforeSetting))
            {
                return;
            }
 
            _beforeSetting = nowSetting;

            // XML書き換え処理
            _config.UpdateXMLConfig("count", _numberOfTimes.ToString());
            _config.UpdateXMLConfig("adviceEnabled", _isEnabled.ToString());
            _config.UpdateXMLConfig("notificationShowTime", _notificationShowTimeNumberOfTimes.ToString());
            _config.UpdateXMLConfig("notificationWindowSize",
                _isCheckedNotificationNormal ? "Normal" : "Mini");

            // BottomRight is the fallback when no corner flag is set. The setters keep at most one
            // flag true, so the order of the checks does not change the result.
            string notificationCornerPosition = "BottomRight";
            if (_isCheckedCornerPositionTopLeft == true)
            {
                notificationCornerPosition = "TopLeft";
            }
            else if (_isCheckedCornerPositionTopRight == true)
            {
                notificationCornerPosition = "TopRight";
            }
            else if (_isCheckedCornerPositionBottomLeft == true)
            {
                notificationCornerPosition = "BottomLeft";
            }
            else if (_isCheckedCornerPositionBottomRight == true)
            {
                notificationCornerPosition = "BottomRight";
            }
            _config.UpdateXMLConfig("notificationCornerPosition", notificationCornerPosition);
        }

        private void ClickConfirm()
        {
            // After tutorialSettings is True, IsTutorialSettings reads false and the confirm
            // button collapses.
            UserXMLParser.GetInstance.UpdateXMLConfig("tutorialSettings", "True");
            NotifyPropertyChanged("ConfirmVisibility");
            // The main window's DataContext must be a MainViewModel, or the cast below throws.
            _mainWindow = System.Windows.Application.Current.MainWindow;
            ((MainViewModel)_mainWindow.DataContext).NotifyPropertyChanged("IsFirstActivation");
        }


        #region 速度計算用メソッド

        private int GetLearnedShortcut(DateTime day)
        {
            // FirstLearnDate must equal day exactly. A stored value with a time of day does not
            // match a midnight day.
            return _dataAccess.SelectAllAdvice().FindAll(a => a.FirstLearnDate != null).Count(a => a.FirstLearnDate == day);
        }

        private void GetUsedShortcutCount(DateTime day)
        {
            // Both dictionaries are rebuilt on each call. Records count when day <= CreatedDate <
            // day + 1 day, grouped by advice number, action, key and app.
            _usedShortcutCount = new Dictionary<int, int>();
            _operationCount = new Dictionary<int, int>();
            var query =
                    from c in _recOperations.FindAll(a => a.CreatedDate >= day && a.CreatedDate < day.AddDays(1))
                    group c by new { c.AdviceNumber, c.Action, c.KeyInput, c.AppName } into g
                    select new { g.Key.AdviceNumber, g.Key.Action, g.Key.KeyInput, g.Key.AppName, Count = g.Count() };
            // Keyboard input with no advice number is looked up in the dictionary. Unknown keys
            // give 0 and are skipped below.
            var queryAdvice =
                from c in query.Where(c => c.Action == "KeyboardInput" && c.AdviceNumber == 0)
                select new { AdviceNumber = GetAdviceNumber(c.KeyInput, c.AppName) ?? 0, c.Count };

            // Other operations that carry an advice number add to the operation totals only. For
            // example, 3 shortcut uses and 2 other operations for advice 5 give used 3 and
            // operations 5.
            var queryOperation =
                from c in query.Where(c => c.Action != "KeyboardInput" && c.AdviceNumber != 0)
                select new { AdviceNumber = c.AdviceNumber, c.Count };

            foreach (var a in queryAdvice)
            {
                if (a.AdviceNumber != 0)
                {
                    // Different key and app pairs can map to one number; their counts are summed.
                    _usedShortcutCount.TryGetValue(a.AdviceNumber, out int used);
                    _usedShortcutCount[a.AdviceNumber] = used + a.Count;
                    _operationCount.TryGetValue(a.AdviceNumber, out int operations);
                    _operationCount[a.AdviceNumber] = operations + a.Count;
                }
            }

            foreach (var a in queryOperation)
            {
                if (_operationCount.ContainsKey(a.AdviceNumber))
                {
                    _operationCount[a.AdviceNumber] = _operationCount[a.AdviceNumber] + a.Count;
                }
                else
                {
                    _operationCount.Add(a.AdviceNumber, a.Count);
                }
            }
        }

        private int? GetAdviceNumber(string keyInput, string appName)
        {
            XMLConfig.XMLParser _dicConfig = XMLConfig.XMLParser.GetInstance;
            XMLDoc doc = _dicConfig.XMLConfigs;

            int? result;
            try
            {
                // This gives null when the app or key is not in the dictionary, and 0 when the
                // lookup throws. Both end up as 0 at the caller.
                result =
                    doc.Applications.Find(a => a.Name == appName)?.TriggerNames
                        .Find(a => a.SuggestedKey == keyInput)?.Number;
            }
            catch
            {
                result = 0;
            }

            return result;
        }

        private List<int> GetHideAdvice()
        {
            // IdNumber must be numeric text, or int.Parse throws.
            return _dataAccess.SelectAllHideAdvice().Select(a => new { a.IdNumber }).Select(a => new { Number = int.Parse(a.IdNumber) }).Select(a => a.Number).ToList();
        }

        #endregion
    }
}
