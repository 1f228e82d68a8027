/*
 * Backs a report window that lists recorded advice for the last 1, 7 or 30 days, lets the user
 * reorder it by count or by operation time, and toggles whether each advice is hidden. Every path
 * ends in Show. Show loads _advices from the data layer for the period in _period. SortAdvice then
 * orders that list by whichever sort button string is Visible. MappLitAdviceToReport caps the list
 * and queues Report rows through the dispatcher into a fresh Reports collection. The six button
 * visibility properties are the sort state, and hide toggling writes through the data layer and
 * reports its result with toasts.
 */
using AdviceManagement.Helpers;
using AdviceManagement.Interfaces;
using AdviceManagement.Models;
using SyleLio;
using SyleLio.Interface;
using Logger;
using Logger.Interface;
using Logger.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using UINotifier.Helper;
using UINotifier.Interfaces;
using UINotifier.Models;
using UINotifier.Utilities;

namespace UINotifier.ViewModels
{
    /// <summary>
    /// レポートウィンドウのViewModelを扱う
    /// </summary>
    public class ReportViewModel : ViewModelBase, IReport
    {
        private Window _mainWindow;
        private MainViewModel _mainViewModel;
        private static readonly IAppAuthentication _auth = AppAuthentication.GetInstance;
        private static readonly ILitLogger _logger = LitLogger.GetInstance;
        /// <summary>
        /// Data layer used to read the report list and to read and change the hidden advice list.
        /// </summary>
        private IDataAccess _dataAccess = DataAccessLayer.Instance;
        /// <summary>
        /// Working list shared by Show, SortAdvice and MappLitAdviceToReport. Show replaces it,
        /// SortAdvice reorders it in place and MappLitAdviceToReport trims it, so they must run in
        /// that order.
        /// </summary>
        private List<LitAdvice> _advices = new List<LitAdvice>();
        private IToastNotifier _toastNtfr = ToastNotifier.Instance;

        /// <summary>
        /// Unit words appended to the time and count texts of each row, and also exposed to the
        /// view.
        /// </summary>
        private readonly string _hourUnit = "時間";
        private readonly string _minuteUnit = "分";
        private readonly string _secondUnit = "秒";
        private readonly string _timesSign = "回";
        /// <summary>
        /// Visibility values are kept as enum names in strings, and the sort code compares them
        /// with Visibility.Visible.ToString(), so any other text counts as not visible. The
        /// starting pair (count descending shown, time none shown) makes the first load sort by
        /// count, largest first.
        /// </summary>
        private string _repVisibility = Visibility.Visible.ToString();
        private string _btnCountSortAscVisibility = Visibility.Collapsed.ToString();
        private string _btnCountSortDescVisibility = Visibility.Visible.ToString();
        private string _btnCountSortNoneVisibility = Visibility.Collapsed.ToString();
        private string _btnTimeSortAscVisibility = Visibility.Collapsed.ToString();
        private string _btnTimeSortDescVisibility = Visibility.Collapsed.ToString();
        private string _btnTimeSortNoneVisibility = Visibility.Visible.ToString();

        private string _period = string.Empty;
        private ObservableCollection<Report> _reports = new ObservableCollection<Report>();
        private ICommand _changeCommand;
        private ICommand _addCommand;
        private ICommand _deleteCommand;
        private ICommand _tabCommand;
        private ICommand _sortCommand;

        /// <summary>
        /// 表示切り替えボタンのイベントメソッドに使用される
        /// </summary>
        public ICommand ChangeCommand =>
            _changeCommand ?? (_changeCommand = new CommandHandler(x => ChangeAdvice(x), () => CanExecute));

        /// <summary>
        /// 表示削除ボタンのイベントメソッドに使用される
        /// </summary>
        public ICommand AddCommand =>
            _addCommand ?? (_addCommand = new CommandHandler(x => AddAdvice(x), () => CanExecute));

        /// <summary>
        /// 表示復帰ボタンのイベントメソッドに使用される
        /// </summary>
        public ICommand DeleteCommand =>
            _deleteCommand ?? (_deleteCommand = new CommandHandler(x => DeleteAdvice(x), () => CanExecute));

        /// <summary>
        /// レポートウィンドウ期間タブのイベントメソッドに使用される
        /// </summary>
        public ICommand TabCommand =>
            _tabCommand ?? (_tabCommand = new CommandHandler(x => ClickTabReport(x), () => CanExecute));

        /// <summary>
        /// レポートウィンドウソートボタンのイベントメソッドに使用される
        /// </summary>
        public ICommand SortCommand =>
            _sortCommand ?? (_sortCommand = new CommandHandler(x => ClickSort(x), () => CanExecute));

        /// <summary>
        /// レポートに表示する情報を格納
        /// </summary>
        public ObservableCollection<Report> Reports
        {
            get => _reports;
            set
            {
                _reports = value;
                NotifyPropertyChanged(nameof(Reports));
            }
        }

        /// <summary>
        /// 「時間」のテキスト
        /// </summary>
        public string HourUnit => _hourUnit;

        /// <summary>
        /// 「分」のテキスト
        /// </summary>
        public string MinUnit => _minuteUnit;

        /// <summary>
        /// 「秒」のテキスト
        /// </summary>
        public string SecondUnit => _secondUnit;

        /// <summary>
        /// 「回」のテキスト
        /// </summary>
        public string TimesSign => _timesSign;

        /// <summary>
        /// 「日」のテキスト
        /// </summary>
        public string TabDay => Constants.DayTab;

        /// <summary>
        /// 「週」のテキスト
        /// </summary>
        public string TabWeek => Constants.WeekTab;

        /// <summary>
        /// 「月」のテキスト
        /// </summary>
        public string TabMonth => Constants.MonthTab;

        /// <summary>
        /// レポート情報表示を操作する
        /// </summary>
        public string RepVisibility
        {
            get => _repVisibility;
            set
            {
                _repVisibility = value;
                NotifyPropertyChanged(nameof(RepVisibility));
            }
        }

        /// <summary>
        /// 回数ソートZ～Aボタンの表示を操作する
        /// </summary>
        public string BtnCountSortAscVisibility
        {
            get => _btnCountSortAscVisibility;
            set
            {
                _btnCountSortAscVisibility = value;
                // Showing this button makes it the active sort. The other count buttons and the
                // time sort buttons are collapsed, and only the time none button stays, so
                // SortAdvice sees a single Visible sort button. Setting the others to Collapsed
                // does not cascade back, because only a Visible value enters this block.
                if (value == Visibility.Visible.ToString())
                {
                    BtnCountSortDescVisibility = Visibility.Collapsed.ToString();
                    BtnCountSortNoneVisibility = Visibility.Collapsed.ToString();
                    BtnTimeSortAscVisibility = Visibility.Collapsed.ToString();
                    BtnTimeSortDescVisibility = Visibility.Collapsed.ToString();
                    BtnTimeSortNoneVisibility = Visibility.Visible.ToString();
                }
                NotifyPropertyChanged(nameof(BtnCountSortAscVisibility));
            }
        }

        /// <summary>
        /// 回数ソートA～Zボタンの表示を操作する
        /// </summary>
        public string BtnCountSortDescVisibility
        {
            get => _btnCountSortDescVisibility;
            set
            {
                _btnCountSortDescVisibility = value;
                // Same cascade as the ascending setter: count descending becomes the only active
                // sort, and the time column shows its none button.
                if (value == Visibility.Visible.ToString())
                {
                    BtnCountSortAscVisibility = Visibility.Collapsed.ToString();
                    BtnCountSortNoneVisibility = Visibility.Collapsed.ToString();
                    BtnTimeSortAscVisibility = Visibility.Collapsed.ToString();
                    BtnTimeSortDescVisibility = Visibility.Collapsed.ToString();
                    BtnTimeSortNoneVisibility = Visibility.Visible.ToString();
                }
                NotifyPropertyChanged(nameof(BtnCountSortDescVisibility));
            }
        }

        /// <summary>
        /// 回数ソートボタン(none)の表示を操作する
        /// </summary>
        public string BtnCountSortNoneVisibility
        {
            // This setter has no cascade, so making it Visible on its own does not clear an active
            // count sort; the time setters use it to reset the count column.
            get => _btnCountSortNoneVisibility;
            set
            {
                _btnCountSortNoneVisibility = value;
                NotifyPropertyChanged(nameof(BtnCountSortNoneVisibility));
            }
        }

        /// <summary>
        /// レポート情報の時間ソートボタン(Z～Aのみ)の表示を操作する
        /// </summary>
        public string BtnTimeSortAscVisibility
        {
            get => _btnTimeSortAscVisibility;
            set
            {
                _btnTimeSortAscVisibility = value;
                // Mirrors the count setters: the time sort takes over, and the count column falls
                // back to its none button.
                if (value == Visibility.Visible.ToString())
                {
                    BtnCountSortAscVisibility = Visibility.Collapsed.ToString();
                    BtnCountSortDescVisibility = Visibility.Collapsed.ToString();
                    BtnCountSortNoneVisibility = Visibility.Visible.ToString();
                    BtnTimeSortDescVisibility = Visibility.Collapsed.ToString();
                    BtnTimeSortNoneVisibility = Visibility.Collapsed.ToString();
                }
                NotifyPropertyChanged(nameof(BtnTimeSortAscVisibility));
            }
        }

        /// <summary>
        /// レポート情報の時間ソートボタン(A～Zのみ)の表示を操作する
        /// </summary>
        public string BtnTimeSortDescVisibility
        {
            get => _btnTimeSortDescVisibility;
            set
            {
                _btnTimeSortDescVisibility = value;
                // Same cascade as the time ascending setter, with time descending as the active
                // sort.
                if (value == Visibility.Visible.ToString())
                {
                    BtnCountSortAscVisibility = Visibility.Collapsed.ToString();
                    BtnCountSortDescVisibility = Visibility.Collapsed.ToString();
                    BtnCountSortNoneVisibility = Visibility.Visible.ToString();
                    BtnTimeSortAscVisibility = Visibility.Collapsed.ToString();
                    BtnTimeSortNoneVisibility = Visibility.Collapsed.ToString();
                }
                NotifyPropertyChanged(nameof(BtnTimeSortDescVisibility));
            }
        }

        /// <summary>
        /// レポート情報の時間ソートボタン(時間ソートなし)の表示を操作する
        /// </summary>
        public string BtnTimeSortNoneVisibility
        {
            get => _btnTimeSortNoneVisibility;
            set
            {
                _btnTimeSortNoneVisibility = value;
                NotifyPropertyChanged(nameof(BtnTimeSortNoneVisibility));
            }
        }

        /// <summary>
        /// Upper bound on rows shown. It is applied after sorting, so the first 50 in the active
        /// order are kept.
        /// </summary>
        private readonly int MaxRecordCount = 50;

        public ReportViewModel()
        {
            // Takes the main window's DataContext as the MainViewModel whose icon cache is used
            // when rows are built.
            _mainWindow = Application.Current.MainWindow;
            _mainViewModel = (MainViewModel)_mainWindow.DataContext;

            // Without a main view model nothing is loaded and Reports stays empty.
            if (_mainViewModel == null) return;
            Initialize();
        }

        /// <summary>
        /// Builds the view model without reading the main window or loading data; _period stays
        /// empty and _mainViewModel stays null.
        /// </summary>
        public ReportViewModel(bool isMenuClick)
        {
        }

        /// <summary>
        /// ReportViewModel初期化
        /// </summary>
        public void Initialize()
        {
            // The week tab is the starting period, so the first load asks for 7 days.
            _period = "TabWeek";

            Show();
        }

        /// <summary>
        /// 非表示状態切り替え処理
        /// </summary>
        /// <param name="advice">レポート内容</param>
        private void ChangeAdvice(object advice)
        {
            var repAdvice = (Report)advice;

            // The whole hidden list is read on each call. A match between IdNumber and the row's
            // Number as text means the advice is hidden, so the call toggles: hidden rows are
            // shown again and the others are hidden.
            if (_dataAccess.SelectAllHideAdvice().Exists(ad => ad.IdNumber == repAdvice.Number.ToString()))
            {
                DeleteAdvice(advice);
                return;
            }

            AddAdvice(advice);
        }

        /// <summary>
        /// アドバイス非表示処理
        /// </summary>
        /// <param name="advice">レポート内容</param>
        private void AddAdvice(object advice)
        {
            Report adviceInfo = (Report)advice;

            int successInsert = _dataAccess.AddToHideAdvice(new HideAdvice()
            {
                AppName = adviceInfo.AppName,
                AppPath = adviceInfo.AppPath,
                Operation = adviceInfo.Operation,
                Shortcut = adviceInfo.Shortcuts,
                IdNumber = adviceInfo.Number.ToString()
            });

            // Only 0 counts as success and gives a toast and a log entry. A result of 1 gives an
            // error toast, and any other result is silent.
            if (successInsert == 0)
            {
                _toastNtfr.ShowSuccess(Constants.NotShowSuccess);

                // 非表示リストを追加したログを出力する
                _logger.AddToMyListFile(new MyListFile()
                {
                    Application = string.Empty,
                    Operation = adviceInfo.Operation,
                    Shortcut = adviceInfo.Shortcuts
                });
            }
            else if (successInsert == 1)
            {
                _toastNtfr.ShowError(Constants.NotShowError);
            }
        }


        /// <summary>
        /// アドバイス表示処理
        /// </summary>
        /// <param name="advice">レポート内容</param>
        private void DeleteAdvice(object advice)
        {
            Report repAdvice = (Report)advice;

            // Expects a row with the same Number in Reports, and First throws if there is none.
            // The id sent to the data layer is that row's Number, which equals the argument's.
            IEnumerable<Report> value = Reports.Where(i => i.Number == repAdvice.Number);

            int successDelete = _dataAccess.DeleteFromHideAdvice(value.First().Number.ToString());

            // Only 0 gives a toast; other results are silent.
            if (successDelete == 0)
            {
                _toastNtfr.ShowSuccess(Constants.TooltipMessageShow);
            }
        }

        /// <summary>
        /// レポートウィンドウ期間タブを選択
        /// </summary>
        /// <param name="period">選択された期間</param>
        private void ClickTabReport(object period)
        {
            // Show matches this text against TabDay, TabWeek and TabMonth. Any other text keeps
            // the previous _advices but still re-sorts and rebuilds the rows.
            _period = period.ToString();

            Show();
        }

        /// <summary>
        /// レポートウィンドウソートを選択
        /// </summary>
        /// <param name="sortButton">押されたソートボタン</param>
        private void ClickSort(object sortButton)
        {
            // Each click shows the next button of that column, and its setter hides the rest:
            // ascending goes to descending, descending goes to ascending, and none starts at
            // descending. A null or unknown argument changes nothing but still reloads.
            switch (sortButton as string)
            {
                case "BtnCountSortAsc":
                    BtnCountSortDescVisibility = Visibility.Visible.ToString();
                    break;

                case "BtnCountSortDesc":
                    BtnCountSortAscVisibility = Visibility.Visible.ToString();
                    break;

                case "BtnCountSortNone":
                    BtnCountSortDescVisibility = Visibility.Visible.ToString();
                    break;

                case "BtnTimeSortAsc":
                    BtnTimeSortDescVisibility = Visibility.Visible.ToString();
                    break;

                case "BtnTimeSortDesc":
                    BtnTimeSortAscVisibility = Visibility.Visible.ToString();
                    break;

                case "BtnTimeSortNone":
                    BtnTimeSortDescVisibility = Visibility.Visible.ToString();
                    break;
            }

            // Reloads, so the list is fetched again and sorted by the new state.
            Show();
        }

        /// <summary>
        /// アドバイスのソート
        /// </summary>
        private void SortAdvice()
        {
            // The first Visible button decides the order, checked as count ascending, count
            // descending, time ascending, then time descending. When none is Visible the data
            // layer's order is kept. For counts 3 and 8 the ascending comparer gives 3 - 8 = -5,
            // which places 3 first.
            if (BtnCountSortAscVisibility == Visibility.Visible.ToString())
            {
                _advices.Sort((a, b) => a.Count - b.Count);
            }
            else if (BtnCountSortDescVisibility == Visibility.Visible.ToString())
            {
                _advices.Sort((a, b) => b.Count - a.Count);
            }
            else if (BtnTimeSortAscVisibility == Visibility.Visible.ToString())
            {
                _advices.Sort((a, b) => (int)a.OperationTime - (int)b.OperationTime);
            }
            else if (BtnTimeSortDescVisibility == Visibility.Visible.ToString())
            {
                _advices.Sort((a, b) => (int)b.OperationTime - (int)a.OperationTime);
            }
        }

        /// <summary>
        /// アドバイスを最大件数まで削り、レポート情報に変換する
        /// </summary>
        private void MappLitAdviceToReport()
        {
            // A new collection is assigned, not cleared, so bindings are notified through the
            // Reports setter. Rows are queued into this collection, so rows still queued for an
            // earlier one do not land in it.
            var reports = new ObservableCollection<Report>();
            Reports = reports;

            // An empty list leaves the fresh, empty collection bound.
            if (_advices.Count == 0) return;

            // Trimming happens in _advices itself, after SortAdvice, so the kept items are the
            // first 50 in the chosen order; for example, 73 items lose the last 23.
            if (_advices.Count > MaxRecordCount)
            {
                _advices.RemoveRange(MaxRecordCount, _advices.Count - MaxRecordCount);
            }

            // Largest count and largest time among the kept items. Each row carries both next to
            // its own values.
            int numMax = _advices.Max(a => a.Count);
            int timeMax = (int)_advices.Max(a => a.OperationTime);
            // Read once per rebuild rather than once per row.
            List<HideAdvice> hideAdvicesList = _dataAccess.SelectAllHideAdvice();

            foreach (LitAdvice advice in _advices)
            {
                // Icons are cached in the main view model under path plus name, so each app's icon
                // is extracted once and reused across rows and later rebuilds.
                string iconKey = advice.AppPath + advice.AppName;
                if (!_mainViewModel.DicIcon.ContainsKey($"{iconKey}"))
                {
                    _mainViewModel.DicIcon[iconKey] = ExtractAppIcon(advice.AppName);
                }

                TimeSpan operationTime = new TimeSpan(0, 0, (int)advice.OperationTime);
                // Hidden state is worked out here, before the row is queued, from the list read
                // above.
                bool myAdviceExist = hideAdvicesList.Exists(ad => ad.IdNumber == advice.Number.ToString());

                // Rows are added on the UI thread at Background priority, so they appear after
                // more urgent UI work. Items queued at one priority run in order, so the rows keep
                // the sorted order. Each lambda captures its own advice and the local reports
                // collection.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            string operationTimeText = string.Empty;
                            // Hours are shown when at least one whole hour exists, and minutes are
                            // shown when hours are zero but minutes are not. For example, 3725
                            // seconds gives 1時間2分5秒, 125 gives 2分5秒 and 45 gives 45秒. TotalHours
                            // is truncated rather than split into days, so 90000 seconds shows
                            // 25時間0分0秒.
                            if ((int)operationTime.TotalHours != 0)
                            {
                                operationTimeText += $"{(int)operationTime.TotalHours}{_hourUnit}{operationTime.Minutes}{_minuteUnit}{operationTime.Seconds}{_secondUnit}";
                            }
                            else if (operationTime.Minutes != 0)
                            {
                                operationTimeText += $"{operationTime.Minutes}{_minuteUnit}{operationTime.Seconds}{_secondUnit}";
                            }
                            else
                            {
                                operationTimeText += $"{operationTime.Seconds}{_secondUnit}";
                            }

                            reports.Add(new Report()
                            {
                                Operation = advice.Message,
                                OperationTime = (int)advice.OperationTime,
                                TimeMaximum = timeMax,
                                NumTimes = advice.Count,
                                NumMaximum = numMax,
                                Shortcuts = ChangeShortcutText(advice.Shortcut),
                                AppName = advice.AppName,
                                AppPath = advice.AppPath,
                                Icons = _mainViewModel.DicIcon[iconKey],
                                Number = advice.Number,
                                TBNumTimes = $"{advice.Count}{_timesSign}",
                                TBOperationTime = operationTimeText,
                                IsChecked = myAdviceExist
                            });
                        }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// レポート情報表示
        /// </summary>
        private void Show()
        {
            // Days passed to the data layer: 1 for TabDay, 7 for TabWeek and 30 for TabMonth. An
            // unmatched _period keeps the current _advices, which may already be trimmed.
            switch (_period)
            {
                case "TabDay":
                    _advices = _dataAccess.SelectReportAdv(1);
                    break;
                case "TabWeek":
                    _advices = _dataAccess.SelectReportAdv(7);
                    break;
                case "TabMonth":
                    _advices = _dataAccess.SelectReportAdv(30);
                    break;
                default:
                    break;
            }

            // Hidden, unlike Collapsed, keeps the report area's layout space while it shows
            // nothing.
            if (_advices.Any())
            {
                RepVisibility = Visibility.Visible.ToString();
            }
            else
            {
                RepVisibility = Visibility.Hidden.ToString();
            }

            // Sorting must come before mapping, because mapping trims the list to the first 50
            // items.
            SortAdvice();
            MappLitAdviceToReport();
        }

        /// <summary>
        /// ショートカット文字列を表示用に変更
        /// </summary>
        private string ChangeShortcutText(string shortcut) =>
            shortcut.Replace("PageUp", "PgUp").Replace("PageDown", "PgDn");
    }
}
