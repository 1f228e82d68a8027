/*
 * Runs Japanese speech recognition over the command names in VoiceConfig.xml and turns a
 * recognized phrase into keystrokes for the foreground application. The singleton's constructor
 * loads both XML configs and builds the engine on a background task. Once the grammar and default
 * microphone are set, that task sets IsInitEngine and calls StartOrStop, which starts or cancels
 * continuous recognition according to the enabled flag in UserConfig.xml. Each recognized phrase
 * is matched to a configured application through the active window, then to that app's command; if
 * the confidence reaches the threshold, up to five key strings are sent.
 * SetInputToDefaultAudioDevice restarts recognition on the current default device, and every
 * ReadConfig call replaces the configuration held in static fields.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Speech.Recognition;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using Logger.Interface;

using BelrorixVoice.Model;
using BelrorixVoice.Helper;
using XMLConfig.Model;

namespace BelrorixVoice
{
    /// <summary>
    /// 音声認識メイン処理
    /// </summary>
    public class BelrorixVoiceMain : Interface.IBelrorixVoice
    {

        /// <summary>　ロガー　</summary>
        private static readonly Logger.Interface.ILitLogger _logger = Logger.LitLogger.GetInstance;
        /// <summary>
        /// Created when the class is first used, so the constructor, the config load and the engine
        /// setup task run once per process.
        /// </summary>
        private static readonly BelrorixVoiceMain _instance = new BelrorixVoiceMain();
        /// <summary>
        /// Starts false and keeps its previous value when UserConfig.xml has no user settings
        /// entry.
        /// </summary>
        private bool VoiceEnabled = false;
        /// <summary>
        /// Tracks whether StartOrStop has started continuous recognition, so it is not started
        /// twice; SetInputToDefaultAudioDevice restarts recognition without changing this flag.
        /// </summary>
        private bool IsRecognize = false;
        private static XMLConfig.Model.XMLDoc _userConfig;
        private static XMLConfig.Model.XMLDoc _voiceConfig;
        /// <summary>
        /// Null until the background task in initSpeechEngine builds it, and set back to null if
        /// that setup throws; IsInitEngine tells callers when it can be used.
        /// </summary>
        private SpeechRecognitionEngine _engine = null;

        /// <summary>　Engineインスタンス　</summary>
        public static BelrorixVoiceMain GetInstance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 音声操作有効フラグ
        /// </summary>
        public bool IsInitEngine { get; set; }

        /// <summary>
        /// 音声操作 Audioデバイス異常時
        /// </summary>
        public bool IsAudioDeviceError { get; set; }

        /// <summary>　音声操作スコア　</summary>
        private Double VoiceScore = XMLConfig.VoiceXMLParser.EnableDefaultScore;
        /// <summary>　UserXML　</summary>
        private XMLConfig.UserXMLParser _userXMLParser = XMLConfig.UserXMLParser.GetInstance;
        /// <summary>　VoiceXML　</summary>
        private XMLConfig.VoiceXMLParser _voiceXMLParser = XMLConfig.VoiceXMLParser.GetInstance;


        /// <summary>
        /// Engine Constructor
        /// </summary>
        private BelrorixVoiceMain()
        {
            // Returns before the engine exists; the background task starts recognition once the
            // engine is ready.
            this.initSpeechEngine();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void initSpeechEngine()
        {
            // 設定情報ロード
            this.ReadConfig();

            //コマンドの選択肢を作成
            Task.Run(async () =>
            {
                try
                {
                    //レアケース NotifyError対応として1Delay追加
                    await Task.Delay(1);

                    // The engine needs a ja-JP recognizer; if none is available the constructor
                    // throws, and the catch below sets IsAudioDeviceError, as it does for any
                    // other setup failure.
                    this._engine = new SpeechRecognitionEngine(new CultureInfo("ja-JP"));
                    this._engine.SpeechRecognized += this.Engine_SpeechRecognized;

                    Choices commands = this.makeVoiceChoices();
                    // A single grammar of alternatives, so the engine only reports phrases that
                    // exactly match a command name from any application.
                    this._engine.LoadGrammar(new Grammar(new GrammarBuilder(commands)));
                    this._engine.SetInputToDefaultAudioDevice();

                    // Set before StartOrStop because its guard would otherwise return without
                    // starting recognition.
                    this.IsInitEngine = true;
                    this.StartOrStop();
                }
                catch (Exception exc)
                {
                    this.IsAudioDeviceError = true;
                    // The engine may still be null here if its constructor threw, hence the
                    // null-conditional calls.
                    this._engine?.RecognizeAsyncCancel();
                    this._engine?.Dispose();
                    this._engine = null;
                    _logger.AddToVoiceLogFile("音声操作初期化処理 例外エラー Message:" + exc.Message);
                    _logger.AddToVoiceLogFile("音声操作初期化処理 例外エラー StackTrace:" + exc.StackTrace);
                }
            });

            return;
        }

        /// <summary>
        /// 音声操作登録 Appごとに音声操作登録を登録
        /// </summary>
        /// <returns></returns>
        private Choices makeVoiceChoices()
        {
            var choices = new Choices();
            // 重複確認用
            var hashNames = new List<string>();

            // Names are collected across every application; if two apps both define a command X, X
            // enters the grammar once and the recognition handler later picks the command
            // belonging to the foreground app.
            foreach (XMLApp app in BelrorixVoiceMain._voiceConfig.Applications)
            {
                foreach (XMLVoiceCommand cmd in app.VoiceCommands)
                {
                    // Commands with a null or empty name stay out of the grammar and can never be
                    // triggered.
                    if (!string.IsNullOrEmpty(cmd.Name))
                    {
                        // 名前で重複確認
                        if (!hashNames.Exists(e => e == cmd.Name))
                        {
                            hashNames.Add(cmd.Name);
                            choices.Add(cmd.Name);
                        }
                    }
                }
            }
            return choices;
        }
        /// <summary>
        /// 音声操作登録
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Engine_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
        {
            string voiceTxt = e.Result.Text;
            double score = e.Result.Confidence;
            _logger.AddToVoiceLogFile($"音声操作   コマンド:[{voiceTxt}] スコア:[{score}]");

            try
            {
                // 最前面アプリ確認
                IntPtr windowHandle = WindowHelper.GetActiveWindowHandle();
                // GetAppPath gives an empty string when the handle is zero or the process cannot
                // be inspected.
                string appPath = WindowHelper.GetAppPath(windowHandle);
                string appName = WindowHelper.GetAppDescription(appPath);

                // WindowTitleを取得(ウィンドウ名+アプリ名)
                int nLength = WindowHelper.GetWindowTextLength(windowHandle);
                // The capacity is the title length plus one for the terminating null; a
                // zero-length or unreadable title gives capacity 1 and an empty string.
                StringBuilder windowTitleString = new StringBuilder(nLength + 1);
                WindowHelper.GetWindowText(windowHandle, windowTitleString, windowTitleString.Capacity);

                // Browser tabs share the browser's file description, so the title is used to
                // substitute a web app name that VoiceConfig.xml can list separately.
                appName = BelrorixVoiceMain.ChangeGoogleAppName(appName, windowTitleString == null ? string.Empty : windowTitleString.ToString());

                // アプリ名が存在するか
                XMLApp app = BelrorixVoiceMain._voiceConfig.Applications.Find(candidate => { return appName.IndexOf(candidate.Name, 0, StringComparison.CurrentCultureIgnoreCase) >= 0; });

                // Find returns the first application, in config order, whose Name occurs anywhere
                // in appName ignoring case; "Editor" would also match "Text Editor Pro", so a
                // broad name listed earlier shadows later ones.
                if (app is null)
                {
                    _logger.AddToVoiceLogFile($"音声操作NG アプリ不整合 アクティブアプリ名:[{appName}]");
                    return;
                }

                // コマンドが存在するか
                XMLVoiceCommand voiceCommand = app.VoiceCommands.Find(cmd => { return cmd.Name == voiceTxt; });

                // The command lookup is an exact, case-sensitive match within the matched
                // application only; a phrase defined only for another app ends here.
                if (voiceCommand is null)
                {
                    _logger.AddToVoiceLogFile($"音声操作NG コマンド不整合 アプリ名:[{app.Name}] コマンド:[{voiceTxt}]");
                    return;
                }

                //スコアが音声操作有効判定スコア以上か
                if (score >= this.VoiceScore)
                {
                    // Reached only when Confidence is at least VoiceScore; with a threshold of
                    // 0.8, a confidence of 0.8 sends keys while 0.79 goes to the else branch.
                    _logger.AddToVoiceLogFile($"音声操作OK SendKey1:[{voiceCommand.SendKey1}] SendoKey2:[{voiceCommand.SendKey2}] SendoKey3:[{voiceCommand.SendKey3}] SendoKey4:[{voiceCommand.SendKey4}] SendoKey5:[{voiceCommand.SendKey5}]");

                    // Keys are sent on a separate task so the recognition handler returns without
                    // waiting for SendWait and the pauses.
                    Task.Run(() =>
                    {
                        Func<string, bool> LocSendKeys = delegate (string key)
                        {
                            // An empty key ends the sequence: if SendKey3 is empty, SendKey4 and
                            // SendKey5 are not sent even when they are set.
                            if (string.IsNullOrEmpty(key)) return false;

                            // SendWait delivers to whichever window has focus at that moment, not
                            // to the handle that was read earlier.
                            SendKeys.SendWait(key);
                            //キーコマンドが送信されるまでにラグがある場合を考慮 0.05sec
                            System.Threading.Thread.Sleep(50);
                            return true;
                        };

                        if (!LocSendKeys.Invoke(voiceCommand.SendKey1)) return;
                        if (!LocSendKeys.Invoke(voiceCommand.SendKey2)) return;
                        if (!LocSendKeys.Invoke(voiceCommand.SendKey3)) return;
                        if (!LocSendKeys.Invoke(voiceCommand.SendKey4)) return;
                        LocSendKeys.Invoke(voiceCommand.SendKey5);
                    });
                }
                else
                {
                    _logger.AddToVoiceLogFile($"音声操作NG スコア不足 必要スコア:[{this.VoiceScore}]");
                    return;
                }
            }
            catch (Exception exc)
            {
                _logger.AddToVoiceLogFile("音声操作NG 例外エラー Message:" + exc.Message);
                _logger.AddToVoiceLogFile("音声操作NG 例外エラー StackTrace:" + exc.StackTrace);
            }
        }

        /// <summary>
        /// 音声操作 開始/停止
        /// </summary>
        public void StartOrStop()
        {

            // Config is reread on every call so the enabled flag and score reflect the current
            // UserConfig.xml; a bool.Parse failure there is caught and logged below, and
            // recognition state stays as it was.
            try
            {
                // 設定情報ロード
                this.ReadConfig();

                //閉開始出来ない場合 処理終了
                if (!this.IsInitEngine) return;

                if (this.VoiceEnabled)
                {
                    // Prevents a second RecognizeAsync call while recognition is already running,
                    // which the engine rejects.
                    if (this.IsRecognize) return;
                    this._engine.RecognizeAsync(RecognizeMode.Multiple);
                    this.IsRecognize = true;
                }
                else
                {
                    // The engine is kept after the cancel and can be restarted by a later call.
                    this._engine.RecognizeAsyncCancel();
                    this.IsRecognize = false;
                }
            }
            catch (Exception exc)
            {
                _logger.AddToVoiceLogFile("音声操作切り替え 例外エラー Message:" + exc.Message);
                _logger.AddToVoiceLogFile("音声操作切り替え 例外エラー StackTrace:" + exc.StackTrace);
            }
        }

        /// <summary>
        /// 設定中のVoiceScoreとApp情報を読込
        /// </summary>
        private void ReadConfig()
        {
            //XML読み込み
            this._userXMLParser.OpenXMLConfig("UserConfig.xml");
            // Both configs are reloaded from disk on each call and replace the shared static
            // snapshots that makeVoiceChoices and the recognition handler read.
            BelrorixVoiceMain._userConfig = this._userXMLParser.XMLConfigs;

            //XML読み込み
            this._voiceXMLParser.OpenXMLConfig("VoiceConfig.xml");
            BelrorixVoiceMain._voiceConfig = this._voiceXMLParser.XMLConfigs;

            // Only the first user settings entry is used; with none, VoiceEnabled and VoiceScore
            // keep their previous values.
            if (BelrorixVoiceMain._userConfig.UserSettings.Any())
            {
                // A null value means disabled; any other text must parse as true or false,
                // ignoring case, or bool.Parse throws to the caller.
                this.VoiceEnabled = BelrorixVoiceMain._userConfig.UserSettings[0].VoiceEnabled != null && bool.Parse(BelrorixVoiceMain._userConfig.UserSettings[0].VoiceEnabled);
                // A score of exactly 0.0 counts as unset and is replaced by the default threshold.
                this.VoiceScore = (BelrorixVoiceMain._userConfig.UserSettings[0].VoiceScore == 0.0d) ? XMLConfig.VoiceXMLParser.EnableDefaultScore : BelrorixVoiceMain._userConfig.UserSettings[0].VoiceScore;
            }

        }

        /// <summary>
        /// 現在のデフォルトオーディオ機器をエンジンセット
        /// </summary>
        public void SetInputToDefaultAudioDevice()
        {
            // Before the engine exists there is nothing to switch; initialization itself picks up
            // the default device.
            if (!this.IsInitEngine) return;

            System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    //レアケース NotifyError対応として1Delay追加
                    await Task.Delay(1);

                    // Uses VoiceEnabled as of the last ReadConfig; this method does not reread the
                    // config files.
                    if (this.VoiceEnabled)
                    {
                        // Recognition is cancelled before the input is switched, then restarted
                        // afterwards, so the change is applied without stopping voice control.
                        // The cancel is asynchronous; RecognizeCompleted tells when it has ended.
                        var stopped = new TaskCompletionSource<bool>();
                        EventHandler<RecognizeCompletedEventArgs> onStopped = (s, e) => stopped.TrySetResult(true);
                        this._engine.RecognizeCompleted += onStopped;
                        this._engine.RecognizeAsyncCancel();
                        //非同期待ち参考 https://docs.microsoft.com/ja-jp/dotnet/standard/async-in-depth#task-based-asynchronous-pattern-overview
                        await stopped.Task;
                        // The handler is removed so that later completions do not add up
                        // subscriptions.
                        this._engine.RecognizeCompleted -= onStopped;
                    }

                    // The engine does not accept a new input while an asynchronous recognition is
                    // running, which is why the wait above comes first.
                    this._engine.SetInputToDefaultAudioDevice();

                    if (this.VoiceEnabled)
                    {
                        await Task.Delay(1);
                        this._engine.RecognizeAsync(RecognizeMode.Multiple);
                    }
                }
                catch (Exception exc)
                {
                    _logger.AddToVoiceLogFile("マイク変更 例外エラー Message:" + exc.Message);
                    _logger.AddToVoiceLogFile("マイク変更 例外エラー StackTrace:" + exc.StackTrace);
                }
            });

            return;
        }

        // Googleアプリかつブラウザだった場合はアプリ名を対応する名前で変更
        private static string ChangeGoogleAppName(string appName, string windowTitle)
        {
            // ウィンドウタイトルでGoogleアプリかつブラウザかを判定
            if (windowTitle.Contains(value: "Google Chrome"))
            {
                // Only titles containing the browser marker checked above reach this chain; the
                // first listed name found wins, so a title containing two of them resolves to the
                // earlier one.
                if (windowTitle.Contains(value: "Google ドキュメント"))
                {
                    appName = "Google ドキュメント";
                }
                else if (windowTitle.Contains(value: "Google スプレッドシート"))
                {
                    appName = "Google スプレッドシート";
                }
                else if (windowTitle.Contains(value: "Google スライド"))
                {
                    appName = "Google スライド";
                }
                else if (windowTitle.Contains(value: "Google フォーム"))
                {
                    appName = "Google フォーム";
                }
                else if (windowTitle.Contains(value: "Outlook"))
                {
                    appName = "OutlookWeb";
                }
            }
            else if (windowTitle.Contains(value: "Edge") && windowTitle.Contains(value: "Outlook"))
            {
                // For this second browser only the Outlook case is mapped; its other tabs keep the
                // description-based name.
                appName = "OutlookWeb";
            }

            // Unchanged when no rule applies, so desktop apps keep their file description.
            return appName;
        }
    }
}
