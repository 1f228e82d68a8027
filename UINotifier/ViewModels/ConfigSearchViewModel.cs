/*
 * Runs a keyword search over the shortcut advice in the parsed XML configuration and shows the
 * matches with app icons, shortcut key chips and bookmark state. SearchCommand runs Search, which
 * collects matching advice into _appAdvices and builds the application filter list. Show then
 * rebuilds the bound Applications collection, queuing one dispatcher call per advice.
 * ApplicationChangedCommand filters the last results by application, again through Show, and the
 * bookmark and blog commands write to the data access layer. The constructor must find a
 * MainViewModel as the main window's DataContext, because its shared icon dictionary is used while
 * results are shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AdviceManagement.Interfaces;
using AdviceManagement.Helpers;
using XMLConfig;
using XMLConfig.Model;
using UINotifier.Helper;
using UINotifier.Interfaces;
using UINotifier.Models;
using System.Windows.Threading;
using UINotifier.Views;
using MaterialDesignThemes.Wpf;
using AdviceManagement.Models;
using ObnoVan;
using System.Web.Security;
using Logger;

namespace UINotifier.ViewModels
{
    /// <summary>
    /// Confog検索View用ViewModel
    /// </summary>
    public class ConfigSearchViewModel : ViewModelBase, IConfigSearch
    {
        private Window _mainWindow;
        private MainViewModel _mainViewModel;
        /// <summary>
        /// True only while Search rebuilds the lists; ApplicationChanged returns early while it is
        /// set, so it ignores selection changes made during the rebuild.
        /// </summary>
        private bool _isSearch = false;
        /// <summary>
        /// Set once in the constructor; decides whether ShowBlog opens an in-app dialog or hands
        /// the address to the default browser.
        /// </summary>
        private bool _isWebView2Runtime = false;

        private IDataAccess _dataAccess = DataAccessLayer.Instance;
        /// <summary>
        /// Unfiltered results of the last Search, with raw configuration app names;
        /// ApplicationChanged filters this list, not the displayed one.
        /// </summary>
        private List<AppAdvice> _appAdvices = new List<AppAdvice>();

        /// <summary>
        /// Result limit: at 50 or more matches, SearchComment shows its warning and Show leaves the
        /// list empty.
        /// </summary>
        private int _maxSearchCount = 50;

        /// <summary>
        /// Parsed configuration from the shared parser, read in the constructor; Search walks its
        /// applications and their triggers.
        /// </summary>
        private XMLDoc _config;
        private XMLParser _parser = XMLParser.GetInstance;

        /// <summary>
        /// アプリアドバイスリスト
        /// </summary>
        public ObservableCollection<AppAdvice> Applications
        {
            get { return _apps; }
            set
            {
                _apps = value;
                NotifyPropertyChanged("Applications");
            }
        }

        ICommand _searchCommand;
        /// <summary>
        /// 検索ボタンのコマンドを取得する
        /// </summary>
        public ICommand SearchCommand
        {
            get
            {
                // Each command handler is created on first access and reused for later bindings.
                if (_searchCommand == null)
                {
                    _searchCommand = new CommandHandler(x => Search(), () => CanExecute);
                }

                return _searchCommand;
            }
        }

        // ヘッダー部分からリスト変更
        ICommand _applicationChangedCommand;
        /// <summary>
        /// アプリケーションを変更するコマンド
        /// </summary>
        public ICommand ApplicationChangedCommand
        {
            get
            {
                if (_applicationChangedCommand == null)
                {
                    // The command parameter is expected to be the selected ApplicationInfo from
                    // the header list.
                    _applicationChangedCommand = new CommandHandler(x => ApplicationChanged(x), () => CanExecute);
                }

                return _applicationChangedCommand;
            }
        }

        ICommand _showBlogCommand;
        /// <summary>
        /// ブログリンクを開くコマンド
        /// </summary>
        public ICommand ShowBlogCommand
        {
            get
            {
                if (_showBlogCommand == null)
                {
                    // The command parameter is the clicked AppAdvice.
                    _showBlogCommand = new CommandHandler(x => ShowBlog(x), () => CanExecute);
                }

                return _showBlogCommand;
            }
        }

        // お気に入り変更のコマンドを取得する
        ICommand _changeBookmarkCommand;
        /// <summary>
        /// お気に入り変更ボタンのコマンドを取得する
        /// </summary>
        public ICommand ChangeBookmarkCommand
        {
            get
            {
                if (_changeBookmarkCommand == null)
                {
                    _changeBookmarkCommand = new CommandHandler(x => ChangeBookmarkAdvice(x), () => CanExecute);
                }

                return _changeBookmarkCommand;
            }
        }

        private ObservableCollection<AppAdvice> _apps = new ObservableCollection<AppAdvice>();
        /// <summary>
        /// Header filter entries: an ALL entry first, then one per application with a match,
        /// rebuilt by each Search.
        /// </summary>
        private ObservableCollection<ApplicationInfo> _itemSwitchApplications = new ObservableCollection<ApplicationInfo>();

        /// <summary>
        /// ApplicationInfoデータクラス
        /// </summary>
        public class ApplicationInfo
        {
            /// <summary>
            /// アプリケーション名
            /// </summary>
            public string AppName { get; set; }

            /// <summary>
            /// アプリケーション日本語名
            /// </summary>
            public string AppDispName { get; set; }

            /// <summary>
            /// 選択状態
            /// </summary>
            public bool IsChecked { get; set; }
        }

        /// <summary>
        /// アプリケーションのリスト
        /// </summary>
        public ObservableCollection<ApplicationInfo> ItemSwitchApplications
        {
            get { return _itemSwitchApplications; }
            set
            {
                _itemSwitchApplications = value;
                NotifyPropertyChanged("ItemSwitchApplications");
            }
        }

        private string _searchText;
        /// <summary>
        /// 検索テキスト
        /// </summary>
        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                NotifyPropertyChanged("SearchText");
            }
        }

        private int _searchCount;
        /// <summary>
        /// 検索件数
        /// </summary>
        public int SearchCount
        {
            get
            {
                return _searchCount;
            }
            set
            {
                _searchCount = value;
                // SearchComment is computed from SearchCount, so its change notification is raised
                // here as well.
                NotifyPropertyChanged("SearchComment");
                NotifyPropertyChanged("SearchCount");
            }
        }

        /// <summary>
        /// 検索件数超過コメント
        /// </summary>
        public string SearchComment
        {
            get
            {
                // Example with the limit of 50: a count of 49 gives no text, and a count of 50
                // gives the warning.
                if (SearchCount < _maxSearchCount)
                {
                    return string.Empty;
                }
                else
                {
                    return "キーワードに合致する検索結果が多すぎるため、条件を⾒直してください。";
                }
            }
        }

        private bool _isItemsControlFocus;

        /// <summary>
        /// アドバイスコントロールにフォーカスの有無
        /// </summary>
        public bool IsItemsControlFocus
        {
            get
            {
                return _isItemsControlFocus;
            }
            set
            {
                _isItemsControlFocus = value;
                NotifyPropertyChanged("IsItemsControlFocus");
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConfigSearchViewModel()
        {
            // The cast requires the main window's DataContext to be a MainViewModel; if it is
            // null, the constructor returns without reading the configuration or checking for
            // WebView2.
            _mainWindow = Application.Current.MainWindow;
            _mainViewModel = (MainViewModel)_mainWindow.DataContext;

            if (_mainViewModel == null)
            {
                return;
            }

            _config = _parser.XMLConfigs;
            _isWebView2Runtime = GetWebView2RuntimeValid();

            Initialize();
        }

        /// <summary>
        /// メニュークリックでの表示用コンストラクタ
        /// </summary>
        /// <param name="isMenuClick"></param>
        public ConfigSearchViewModel(bool isMenuClick) { }

        public void Initialize()
        {
        }

        /// <summary>
        /// 検索処理
        /// </summary>
        private void Search()
        {
            // Set before ItemSwitchApplications is replaced, so ApplicationChanged ignores calls
            // made during the rebuild.
            _isSearch = true;
            this._appAdvices = new List<AppAdvice>();
            ItemSwitchApplications = new ObservableCollection<ApplicationInfo>();

            ObservableCollection<ApplicationInfo> appitems = new ObservableCollection<ApplicationInfo>();

            // 検索テキストなし時
            if (string.IsNullOrEmpty((SearchText ?? string.Empty).Trim()))
            {
                // Blank or whitespace-only text clears the results: Show receives the empty list,
                // so the display empties and the count becomes zero.
                SearchCount = 0;
                _isSearch = false;
                Show(_appAdvices);
                return;
            }

            // （AND検索）
            // 全角スペースを半角スペースに置換し、半角スペースで分割
            string[] matchKeyword = SearchText?.Replace("　", " ").Split(' ');

            // Splitting on single spaces keeps empty tokens, e.g. 'save  file' gives ['save', '',
            // 'file']. An empty token is contained in every text, so it always counts as a hit.
            foreach (var app in _config.Applications)
            {
                foreach (var tr in app.TriggerNames)
                {
                    // Only the first message and first sub message of each trigger are used; a
                    // trigger without messages gets empty strings, which no non-empty keyword
                    // matches.
                    string matchAdvice = tr.Trigger.Messages.Count != 0 ? tr.Trigger.Messages?.First()?.Value : string.Empty;
                    string subAdvice = tr.Trigger.SubMessages.Count != 0 ? tr.Trigger.SubMessages?.First()?.Value : string.Empty;

                    int andHitCount = 0;

                    // AND検索分ループ
                    foreach (var key in matchKeyword)
                    {
                        // Matching is a case-insensitive substring test on the main message only;
                        // the sub message is never searched.
                        if (matchAdvice.ToUpper().Contains(key.ToUpper()))
                        {
                            andHitCount++;
                        }
                    }

                    // AND条件
                    if (matchKeyword.Count() == andHitCount)
                    {
                        // A trigger matches only when every keyword hit, e.g. keywords ['copy',
                        // 'cell'] need andHitCount 2. The ALL entry is added once, at the first
                        // match, and starts selected.
                        if (appitems.Count == 0)
                        {
                            // Allのみ初期化
                            appitems.Add(new ApplicationInfo()
                            {
                                AppName = "ALL",
                                AppDispName = "ALL",
                                IsChecked = true
                            });
                        }
                        // アプリケーション情報
                        if (!appitems.ToList().Exists(x => x.AppName == app.Name))
                        {
                            // One entry per application, keyed by the raw name, with the short
                            // label from ChangeAppName for display.
                            appitems.Add(new ApplicationInfo()
                            {
                                AppName = app.Name,
                                AppDispName = ChangeAppName(app.Name),
                                IsChecked = false
                            });
                        }

                        // アドバイス情報
                        if (!_appAdvices.ToList().Exists(x => x.AppName == app.Name && x.MatchAdvice == matchAdvice && x.SubAdvice == subAdvice && x.MatchShortcut == tr.SuggestedKey))
                        {
                            // Advice with the same application, messages and suggested key is kept
                            // once, even when several triggers carry it. IsRecommendation is 1
                            // when an AI title exists. IsBloglink needs the text to parse as true,
                            // and bool.Parse throws on text other than true or false.
                            _appAdvices.Add(new AppAdvice()
                            {
                                AppName = app.Name,
                                AppPath = string.Empty,
                                MatchAdvice = matchAdvice,
                                SubAdvice = subAdvice,
                                MatchShortcut = tr.SuggestedKey,
                                IdNumber = tr.Number.ToString(),
                                AITitle = tr.AITitle,
                                IsRecommendation = string.IsNullOrEmpty(tr.AITitle) ? 0 : 1,
                                IsBloglink = (!string.IsNullOrEmpty(tr.Bloglink)) && bool.Parse(tr.Bloglink)
                            });
                        }
                    }
                }
            }

            // 取得した最終アプリケーションリストを設定
            ItemSwitchApplications = appitems;

            // Counts all matches before the limit is applied, so 120 matches show 120 with the
            // warning and an empty list.
            SearchCount = _appAdvices.Count;

            _isSearch = false;

            Show(_appAdvices);
        }

        private void Show(List<AppAdvice> appAdvices)
        {
            // Each call replaces the collection, so earlier results disappear even when the limit
            // stops the list from being filled. Items are queued into this collection, so items
            // still queued for an earlier one do not land in it.
            var applications = new ObservableCollection<AppAdvice>();
            Applications = applications;

            // Counts the list passed in, so after an application filter it reflects only that
            // application's advice.
            SearchCount = appAdvices.Count;

            // ListView初回表示しない問題のリフレッシュ
            IsItemsControlFocus = false;
            // Setting false and then true raises two change notifications, even when the value was
            // already true.
            IsItemsControlFocus = true;

            // 検索件数が50件以上は表示しない
            if (SearchCount >= _maxSearchCount)
            {
                // At the limit the new empty collection stays bound, so the list shows nothing
                // while SearchComment explains why.
                return;
            }

            // Bookmarks are read once per Show and then checked inside each queued call.
            var allBookmarkAdvice = _dataAccess.SelectAllBookmarkAdvice();

            foreach (var advice in appAdvices)
            {
                // Search results have an empty AppPath, so the icon key is just the app name. Each
                // icon is created once and kept in the main view model's shared dictionary.
                var iconKey = advice.AppPath + advice.AppName;

                // アイコンを作成する
                if (!_mainViewModel.DicIcon.ContainsKey(string.Concat(iconKey)))
                {
                    _mainViewModel.DicIcon[iconKey] = ExtractAppIcon(advice.AppName);
                }

                ObservableCollection<AppAdvice.Group> shortcutGroup = new ObservableCollection<AppAdvice.Group>();

                // MatchShortcut is split into groups on ','. Keys within a group are split on '+'
                // with a '+' chip between them, and sequences are split on '*' with a '→' chip
                // between them. Example: 'Ctrl+C,Alt*H' gives the groups [Ctrl, +, C] and [Alt, →,
                // H].
                foreach (var groupStr in advice.MatchShortcut.Split(',').ToArray())
                {
                    // keys
                    var shortcutKeys = new ObservableCollection<AppAdvice.Keys>();

                    // +
                    foreach (var shortcutStr in groupStr.Replace(" ", "").Split('+').ToArray())
                    {
                        if (shortcutKeys.Count > 0)
                        {
                            shortcutKeys.Add(new AppAdvice.Keys() { ShortcutKey = "+" });
                        }

                        // →
                        var arrowKeys = shortcutStr.Replace(" ", "").Split('*').ToArray();

                        // A part without '*' splits into one element and is added as written.
                        if (arrowKeys.Count() != 1)
                        {
                            // arrow output
                            foreach (var key in arrowKeys)
                            {
                                if (shortcutKeys.Count > 0)
                                {
                                    shortcutKeys.Add(new AppAdvice.Keys() { ShortcutKey = "→" });
                                }
                                shortcutKeys.Add(new AppAdvice.Keys() { ShortcutKey = key });
                            }
                        }
                        else
                        {
                            // output shortcurt
                            shortcutKeys.Add(new AppAdvice.Keys() { ShortcutKey = shortcutStr });
                        }
                    }

                    // keys
                    shortcutGroup.Add(new AppAdvice.Group() { ShortcutKeys = shortcutKeys });
                }

                // 1件づつプリント
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => {

                    // Queued at Loaded priority, one call per advice, so items appear one by one
                    // after pending layout work. The displayed copy gets the short app label,
                    // while _appAdvices keeps the raw name used for filtering. int.Parse expects
                    // IdNumber to hold the trigger number as digits.
                    bool isCheck = allBookmarkAdvice.Exists(a => { return a.AdviceNumber == int.Parse(advice.IdNumber); });

                    // 直接リストエリアに表示
                    applications.Add(new AppAdvice
                    {
                        AppName = ChangeAppName(advice.AppName),
                        AppPath = advice.AppPath,
                        MatchAdvice = advice.MatchAdvice,
                        SubAdvice = advice.SubAdvice,
                        AppIcon = _mainViewModel.DicIcon[iconKey],
                        Comment = Constants.RecAdvComment,
                        Date = advice.Date,
                        MatchShortcut = advice.MatchShortcut,
                        IdNumber = advice.IdNumber,
                        IsBookmarkChecked = isCheck,
                        ShortcutGroup = shortcutGroup,
                        IsRecommendation = advice.IsRecommendation,
                        AITitle = advice.AITitle,
                        IsBloglink = advice.IsBloglink
                    });

                }));
            }
        }

        /// <summary>
        /// Maps raw configuration application names to short display labels, e.g. 'GENERAL' becomes
        /// 'Windows'; any name not listed is returned unchanged.
        /// </summary>
        private string ChangeAppName(string appName)
        {
            if (appName == "GENERAL")
            {
                return "Windows";
            }
            else if (appName == "EXCEL")
            {
                return "Excel";
            }
            else if (appName == "WORD")
            {
                return "Word";
            }
            else if (appName == "POWERPOINT")
            {
                return "PowerPoint";
            }
            else if (appName == "OUTLOOK")
            {
                return "Outlook";
            }
            else if (appName == "エクスプローラー")
            {
                return "Explorer";
            }
            else if (appName == "メモ帳")
            {
                return "Notepad";
            }
            else if (appName == "Microsoft Edge")
            {
                return "Edge";
            }
            else if (appName == "Microsoft Teams")
            {
                return "Teams";
            }
            else if (appName == "Google Chrome")
            {
                return "Chrome";
            }
            else if (appName == "Google ドキュメント")
            {
                return "Docment";
            }
            else if (appName == "Google スプレッドシート")
            {
                return "SpreadSheet";
            }
            else if (appName == "Google スライド")
            {
                return "Slide";
            }
            else if (appName == "Google フォーム")
            {
                return "Form";
            }
            else
            {
                return appName;
            }
        }

        /// <summary>
        /// ブログリンクを表示
        /// </summary>
        /// <param name="advice"></param>
        public async void ShowBlog(object advice)
        {
            var recAdvice = advice as AppAdvice;

            // Advice without a blog link does nothing.
            if (!recAdvice.IsBloglink)
            {
                return;
            }

            // Nothing happens while the RootDialog host already shows a dialog; only after both
            // checks pass is an operation entry with action code 20 logged.
            if (DialogHost.IsDialogOpen("RootDialog"))
            {
                return;
            }

            //対象データ登録
            _dataAccess.AddToRecOperationAction(new RecOperationAction
            {
                ActionNumber = 20,
                AdviceNumber = int.Parse(recAdvice.IdNumber)
            });

            // ハッシュ
            string hash = FormsAuthentication.HashPasswordForStoringInConfigFile(recAdvice.IdNumber + "<HASH_SALT>", "md5").ToLower();

            // The page is addressed by the lowercase hex MD5 of the advice number joined with a
            // fixed suffix, so the number itself is not in the address.
            string url = "https://adviceblog.example/tips/?number=" + hash;

            // Without the runtime, which is always the case in a 32-bit process, the address goes
            // to Process.Start, which opens it in the default browser.
            if (_isWebView2Runtime)
            {
                RecentAdviceModalDialog view = new RecentAdviceModalDialog();
                view.URL = url;
                // DialogHost.Show completes when the dialog closes, so the web view is disposed
                // only after the user closes it.
                await DialogHost.Show(view, "RootDialog");
                view.DisposeWebView();
            }
            else
            {
                // 既定のブラウザで表示
                Process.Start(url);
            }
        }

        // Bookmarkボタンの追加/削除
        private void ChangeBookmarkAdvice(object advice)
        {
            // The cast throws if the parameter is not an AppAdvice. Bookmark state is read fresh
            // from storage, not from IsBookmarkChecked; the advice is removed if it is stored and
            // added otherwise.
            var recAdvice = (AppAdvice)advice;

            // Bookmarkが登録されているかチェック
            var bookmarkAdvices = _dataAccess.SelectAllBookmarkAdvice();
            bool isExists = bookmarkAdvices.Exists(ad => ad.AdviceNumber == int.Parse(recAdvice.IdNumber));

            if (isExists)
            {
                DeleteBookmarkAdvice(advice);
            }
            else
            {
                AddBookmarkAdvice(advice);
            }

        }

        // Bookmarkから削除
        private void DeleteBookmarkAdvice(object advice)
        {
            var recAdvice = (AppAdvice)advice;

            // First needs an item with the same IdNumber in the bound Applications, otherwise it
            // throws InvalidOperationException; the deletion uses that item's number, which equals
            // the parameter's.
            var retAdvice = from i in Applications
                            where i.IdNumber == recAdvice.IdNumber
                            select i;

            // After the delete, the removal is logged with action code 11.
            _dataAccess.DeleteFromBookmarkAdvice(int.Parse(retAdvice.First().IdNumber));

            //対象データ登録
            _dataAccess.AddToRecOperationAction(new RecOperationAction
            {
                ActionNumber = 11,
                AdviceNumber = int.Parse(recAdvice.IdNumber)
            });
        }

        // Bookmarkに追加
        private void AddBookmarkAdvice(object advice)
        {
            // Stores the advice number as a bookmark and then logs action code 10; the displayed
            // list is not consulted.
            var recAdvice = (AppAdvice)advice;

            _dataAccess.AddToBookmarkAdvice(new BookmarkAdvice
            {
                AdviceNumber = int.Parse(recAdvice.IdNumber)
            });

            //対象データ登録
            _dataAccess.AddToRecOperationAction(new RecOperationAction
            {
                ActionNumber = 10,
                AdviceNumber = int.Parse(recAdvice.IdNumber)
            });
        }

        /// <summary>
        /// WebView2Runtimeインストール有無チェック
        /// </summary>
        /// <returns></returns>
        private bool GetWebView2RuntimeValid()
        {
            // A 32-bit process always reports no runtime, so ShowBlog uses the browser there.
            if (!Environment.Is64BitProcess)
            {
                return false;
            }

            Microsoft.Win32.RegistryKey regKey;
            string regKeyText = string.Empty;

            // On a 64-bit OS the 64-bit registry view is opened and the WOW6432Node path is read;
            // otherwise the 32-bit view and the plain path are used.
            if (Environment.Is64BitOperatingSystem)
            {
                regKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry64);
                regKeyText = "SOFTWARE\\WOW6432Node\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
            }
            else
            {
                regKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.LocalMachine, Microsoft.Win32.RegistryView.Registry32);
                regKeyText = "SOFTWARE\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}";
            }

            using (Microsoft.Win32.RegistryKey subKey = regKey.OpenSubKey(regKeyText))
            {
                // The runtime counts as installed when the EdgeUpdate client key exists; none of
                // its values are read.
                if (subKey == null)
                {
                    return false;
                }
                return true;
            }
        }

        //ヘッダー部分からリスト変更
        /// <summary>
        /// アプリケーションが変更された場合のイベント処理
        /// </summary>
        /// <param name="data"></param>
        public void ApplicationChanged(object data)
        {
            // Ignored while Search is rebuilding the lists.
            if (_isSearch)
            {
                return;
            }

            var selectedApp = data as ApplicationInfo;
            // The selected entry is compared with raw app names, and 'ALL' passes every result,
            // e.g. choosing ALL after 30 matches shows all 30. Show recomputes SearchCount for the
            // filtered list.
            var retApps = (from x in _appAdvices where x.AppName == selectedApp.AppName || selectedApp.AppName == "ALL" select x).ToList();

            Show(retApps);
        }
    }
}
