/*
 * Decides whether the application runs as authenticated, trial or free, and keeps the evidence in
 * the user XML configuration. AuthenticationWeb sends an auth code and a per-install computer id
 * to a license server, maps the JSON "status" reply to AuthResult and, on success, stores the code
 * plus today's date, Triple DES encrypted and hex encoded. Any exception during that exchange
 * yields ERROR_OFFLINE. AppAuth then accepts either a successful online check or, while offline, a
 * stored auth date at most AUTH_PERIOD days old. The trial start date is encrypted and stored the
 * same way the first time it is read, and it is compared against TRIAL_PERIOD. Authentication
 * state sits in static fields read through the single instance.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using XMLConfig;
using XMLConfig.Model;
using SyleLio.Interface;

namespace SyleLio
{
    public class AppAuthentication : IAppAuthentication
    {
        #region member //

        #region instance //
        /// <summary>
        /// Created when the class loads; its constructor opens the user XML config, so every member
        /// below reads the settings already loaded there.
        /// </summary>
        private static readonly AppAuthentication _instance = new AppAuthentication();

        /// <summary>認証インスタンス取得</summary>
        public static AppAuthentication GetInstance { get { return _instance; } }
        #endregion

        #region static//

        /// <summary>
        /// Key and IV are shared by every encrypt and decrypt step below and are turned into bytes
        /// with Shift_JIS; TripleDES accepts only a 16 or 24 byte key and an 8 byte IV.
        /// </summary>
        private const string DES_KEY = "PLACEHOLDER_KEY_24_BYTES"; //24bytes
        private const string DES_IV = "IV_8BYTE";  //8bytes

        /// <summary>
        /// Counted in whole days from the trial start; EnableTrialMode rejects only a gap greater
        /// than this value.
        /// </summary>
        private const int TRIAL_PERIOD = 14;//お試し期間
        /// <summary>認証期間</summary>
        private const int AUTH_PERIOD = 10;

        #endregion static //

        #region variable //

        /// <summary>アプリケーション設定情報</summary>
        private UserXMLParser _userConfig = UserXMLParser.GetInstance;

        /// <summary>ユーザー認証フラグ</summary>
        private static bool _authOk = false;

        /// <summary>認証結果</summary>
        private static AuthResult _result = AuthResult.ERROR_NOLICENSE;

        /// <summary>
        /// アプリケーション認証判定
        /// </summary>
        public bool AppAuth
        {
            get
            {
                // A success in this process wins outright; the offline grace applies only after
                // the last AuthenticationWeb call ended in an exception, so before any call
                // (_result starts as ERROR_NOLICENSE) this returns false.
                if (_authOk) { return true; }
                if (_result == AuthResult.ERROR_OFFLINE)
                {
                    // オフライン時の認証日時をチェック
                    string cryptLastAuthDate = getCryptLastAuthDate();

                    if (!String.IsNullOrEmpty(cryptLastAuthDate))
                    {
                        // The decrypted text is the yyyy-MM-dd string written by
                        // createCryptLastAuthDate.
                        DateTime lastAuthDate = Convert.ToDateTime(cryptLastAuthDate);
                        // Whole days since the last online success; with AUTH_PERIOD 10, a date 10
                        // days back gives gap 10 and passes, while 11 days back fails.
                        int gap = (DateTime.Today - lastAuthDate).Days;
                        if (gap <= AUTH_PERIOD)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// アプリケーション認証モード
        /// </summary>
        public AuthMode AppAuthMode
        {
            get
            {
                // Priority is authenticated, then trial, then free; EnableTrialMode may create and
                // save the trial start on its first call.
                if (AppAuth) { return AuthMode.Authenticated; }
                if (EnableTrialMode()) { return AuthMode.Trial; }
                return AuthMode.Free;
            }
        }

        /// <summary>
        /// アプリケーション認証結果
        /// </summary>
        public AuthResult AppAuthResult { get { return _result; } }

        /// <summary>
        /// アプリケーション認証判定開発モード
        /// </summary>
        public bool AuthDev
        {
            get
            {
                // True only after the server answered with the development status in this process.
                if (_authOk && _result == AuthResult.OK_DEV)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion variable//

        #region enum//
        public enum AuthMode : uint
        {
            Trial,          // お試し期間中
            Free,           // フリーモード
            Authenticated,  // 認証済みモード
        };

        public enum AuthResult : uint
        {
            OK,
            OK_DEV,
            ERROR_LIMIT,
            ERROR_USED,
            ERROR_NOLICENSE,
            ERROR_OFFLINE
        };
        #endregion
        #endregion member//

        #region ctor//

        /// <summary>コンストラクタ</summary>
        private AppAuthentication()
        {
            // If the "UserConfigXML" app setting is missing, an empty path is passed to
            // OpenXMLConfig.
            _userConfig.OpenXMLConfig(ConfigurationManager.AppSettings["UserConfigXML"] ?? "");
        }

        #endregion ctor //

        #region method//


        /// <summary>
        /// インターネットアクセス認証プロセス
        /// </summary>
        /// <param name="authCode">認証コード</param>
        /// <param name="changeComputer">認証コンピュータ変更モード</param>
        /// <returns>認証結果</returns>
        public AuthResult AuthenticationWeb(string authCode = null, bool changeComputer = false)
        {
            // A status string that matches no case below leaves this value, so the call then
            // reports ERROR_NOLICENSE.
            _result = AuthResult.ERROR_NOLICENSE;
            // With no code given, the code saved after an earlier success is sent, or "" if none
            // was saved.
            if (string.IsNullOrEmpty(authCode)) { authCode = getMemoryAuthCode(); } // メモリ上の認証コードをセット
            string computerId = getComputerId();
            // On first run no id exists, so one is made and saved; later calls then send the same
            // id, which the server ties to the code.
            if (String.IsNullOrEmpty(computerId))
            {
                computerId = createComputerId();
                _userConfig.UpdateXMLConfig("computerId", computerId);
            }
            try
            {
                WebRequest wreq;
                // changeComputer picks the endpoint that moves the license to this computer id;
                // both endpoints take the code and the id as query parameters.
                if (changeComputer)
                {
                    wreq = WebRequest.Create($"https://license-server.example/chgage-compter?code={authCode}&computer={computerId}");
                }
                else
                {
                    wreq = WebRequest.Create($"https://license-server.example/auth-app-code?code={authCode}&computer={computerId}");
                }

                // Network errors, WebException for an error HTTP status, invalid JSON and a
                // missing "status" key all end in the catch below.
                WebResponse wres = wreq.GetResponse();

                string status = "";

                // レスポンスを受信して、デシリアライズ
                using (Stream rs = wres.GetResponseStream())
                {
                    var sr = new StreamReader(rs);
                    JObject j = JObject.Parse(sr.ReadToEnd());
                    status = j["status"].ToString();
                }

                // WebResponseインスタンスを閉じる。
                wres.Close();

                // Each known status sets both the result and the shared flag.
                switch (status)
                {
                    case "ERROR_LIMIT":
                        _result = AuthResult.ERROR_LIMIT;
                        _authOk = false;
                        break;
                    case "ERROR_USED":
                        _result = AuthResult.ERROR_USED;
                        _authOk = false;
                        break;
                    case "ERROR_NOLICENSE":
                        _result = AuthResult.ERROR_NOLICENSE;
                        _authOk = false;
                        break;
                    case "OK":
                        _result = AuthResult.OK;
                        _authOk = true;
                        break;
                    case "BELRORIX_DEV":
                        _result = AuthResult.OK_DEV;
                        _authOk = true;
                        break;
                }

                // On success the code and today's encrypted date are saved, and AppAuth's offline
                // grace later reads that date; on failure the saved code is cleared, so a later
                // call without a code sends an empty one.
                if (_authOk)
                {
                    // 認証コードと認証日をConfigに保存
                    _userConfig.UpdateXMLConfig("authCode", authCode);
                    _userConfig.UpdateXMLConfig("lastAuthDate", createCryptLastAuthDate());
                }
                else
                {
                    // 認証コードをConfigから削除
                    _userConfig.UpdateXMLConfig("authCode", "");
                }
            }
            catch
            {
                // Every exception counts as offline, which is the only state in which AppAuth's
                // grace period applies.
                _result = AuthResult.ERROR_OFFLINE;
                _authOk = false;
            }

            return _result;

        }

        #region メモリ上の認証コード取得 //
        /// <summary>
        /// メモリ上の認証コード取得
        /// </summary>
        /// <returns></returns>
        private string getMemoryAuthCode()
        {
            String memoryAuthCode = "";

            XMLDoc configs = _userConfig.XMLConfigs;
            // Only the first UserSettings entry is read; an empty list or a null value gives "".
            if (configs.UserSettings.Any() && configs.UserSettings[0].AuthCode != null)
            {
                memoryAuthCode = configs.UserSettings[0].AuthCode;
            }
            return memoryAuthCode;
        }
        #endregion

        #region コンピューターID取得 //
        /// <summary>
        /// コンピューターID作成
        /// </summary>
        /// <returns></returns>
        private string createComputerId()
        {
            // The id is the MD5 of the current local time text, written as 32 lowercase hex
            // characters; it is unique per creation time, not derived from hardware.
            string dt = DateTime.Now.ToString();
            byte[] bSrc = System.Text.Encoding.UTF8.GetBytes(dt);

            var md5 = new MD5CryptoServiceProvider();
            byte[] bDest = md5.ComputeHash(bSrc);

            var sb = new StringBuilder();
            foreach (var b in bDest)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// コンピューターID取得
        /// </summary>
        /// <returns></returns>
        private string getComputerId()
        {
            String computerId = "";

            XMLDoc configs = _userConfig.XMLConfigs;
            if (configs.UserSettings.Any() && configs.UserSettings[0].ComputerId != null)
            {
                computerId = configs.UserSettings[0].ComputerId;
            }
            return computerId;
        }

        #endregion //

        #region 前回の認証日取得 //
        /// <summary>
        /// 前回の認証日取得
        /// </summary>
        /// <returns></returns>
        private string getLastAuthDate()
        {
            String lastAuthDate = "";

            XMLDoc configs = _userConfig.XMLConfigs;
            if (configs.UserSettings.Any() && configs.UserSettings[0].LastAuthDate != null)
            {
                lastAuthDate = configs.UserSettings[0].LastAuthDate;
            }

            return lastAuthDate;
        }

        #endregion //

        /// <summary>
        /// お試し期間モード判定
        /// </summary>
        /// <returns></returns>
        public bool EnableTrialMode()
        {
            // お試し期間モード
            DateTime now = System.DateTime.Now;
            DateTime trialStart = getTrialStartDate();
            // TimeSpan.Days truncates; a start 14 days 23 hours ago gives 14, which is not greater
            // than 14, so true; 15 days ago gives false.
            if ((now - trialStart).Days > TRIAL_PERIOD)
            {
                return false;
            }
            return true;
        }

        public DateTime GetTrialLimitDate()
        {
            // The start is read through getTrialStartDate, so this call can also create and save
            // the trial record.
            return getTrialStartDate().AddDays(TRIAL_PERIOD);
        }

        #region お試し使用開始日取得 //
        /// <summary>
        /// お試し使用開始日取得
        /// </summary>
        /// <returns></returns>
        private DateTime getTrialStartDate()
        {
            String trial = "";
            DateTime trialStartDate;

            XMLDoc configs = _userConfig.XMLConfigs;
            if (configs.UserSettings.Any() && configs.UserSettings[0].Trial != null)
            {
                trial = configs.UserSettings[0].Trial;

                List<byte> bbuf = new List<byte>();
                // The stored value is hex pairs written by the loop at 410; integer division drops
                // an odd trailing character.
                for (int i = 0; i < trial.Length / 2; i++)
                {
                    bbuf.Add(Convert.ToByte(trial.Substring(i * 2, 2), 16));
                }

                byte[] bTrial = bbuf.ToArray();

                try
                {
                    MemoryStream ms = new MemoryStream(bTrial);

                    // キーの設定
                    byte[] bKey = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(DES_KEY);
                    byte[] bIV = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(DES_IV);

                    CryptoStream cs = new CryptoStream(ms,//対象ストリーム
                        new TripleDESCryptoServiceProvider().CreateDecryptor(bKey, bIV),//暗号変換メソッド
                        CryptoStreamMode.Read);//モード
                                               //復号化
                                               //バイト配列の復元                        
                    byte[] bSrc = new byte[bTrial.Length];
                    // bSrc is sized to the ciphertext, which padding makes at least as long as the
                    // plaintext; its unused tail stays zero.
                    cs.Read(bSrc, 0, bSrc.Length);
                    //文字列に戻す
                    string tmpStr = new System.Text.ASCIIEncoding().GetString(bSrc);

                    ms.Close();
                    cs.Close();
                    // Parsed with the current culture, matching the culture-dependent
                    // DateTime.ToString used when the value was saved.
                    trialStartDate = DateTime.Parse(tmpStr);
                }
                catch
                {
                    // Any decryption or parse failure gives a start in 2001, so the trial counts
                    // as expired.
                    trialStartDate = new DateTime(2001, 1, 1);
                }
            }
            else
            {
                // 現在時間を暗号化
                trialStartDate = System.DateTime.Now;
                // With no stored record, this moment becomes the trial start, so the trial clock
                // starts at the first query rather than at install.
                string tmpDtStr = trialStartDate.ToString();

                byte[] bDtSrc = System.Text.Encoding.UTF8.GetBytes(tmpDtStr);
                MemoryStream mx = new MemoryStream();

                // キーの設定
                byte[] bDtKey = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(DES_KEY);
                byte[] bDtIV = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(DES_IV);

                CryptoStream csx = new CryptoStream(mx, //データの出力先
                       new TripleDESCryptoServiceProvider().CreateEncryptor(bDtKey, bDtIV), //暗号変換メソッド
                       CryptoStreamMode.Write); //モード
                //暗号化
                //暗号化する値をバイト配列で準備
                byte[] bc = (new ASCIIEncoding()).GetBytes(tmpDtStr);

                //暗号化ストリームに値を投げる
                //（mxの中に書き込まれる）
                csx.Write(bc, 0, bc.Length);
                //最後まで書いてストリームを閉じる
                csx.FlushFinalBlock();

                //結果の読み込み
                //バイト配列で結果を受け取る
                StringBuilder sbTrial = new StringBuilder();
                // Each cipher byte becomes two lowercase hex digits, for example 0x0A becomes
                // "0a"; the decode loops reverse this.
                foreach (var b in mx.ToArray())
                {
                    sbTrial.Append(b.ToString("x2"));
                }

                // Confgに保存
                _userConfig.UpdateXMLConfig("trial", sbTrial.ToString());

                mx.Close();
                csx.Close();
            }

            return trialStartDate;
        }
        #endregion

        #region 最新認証日を暗号化 //
        /// <summary>
        /// 最新認証日を暗号化
        /// </summary>
        /// <returns></returns>
        private String createCryptLastAuthDate()
        {
            // Only the date, in a fixed format, is stored, so the offline check in AppAuth
            // compares whole days.
            string lastAuthDate = System.DateTime.Today.ToString("yyyy-MM-dd");
            byte[] bDtSrc = System.Text.Encoding.UTF8.GetBytes(lastAuthDate);
            MemoryStream mx = new MemoryStream();

            // キーの設定
            byte[] bDtKey = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(DES_KEY);
            byte[] bDtIV = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(DES_IV);

            CryptoStream csx = new CryptoStream(mx, //データの出力先
                   new TripleDESCryptoServiceProvider().CreateEncryptor(bDtKey, bDtIV), //暗号変換メソッド
                   CryptoStreamMode.Write); //モード
            //暗号化
            //暗号化する値をバイト配列で準備
            byte[] bc = (new ASCIIEncoding()).GetBytes(lastAuthDate);

            //暗号化ストリームに値を投げる
            //（mxの中に書き込まれる）
            csx.Write(bc, 0, bc.Length);
            //最後まで書いてストリームを閉じる
            csx.FlushFinalBlock();

            //結果の読み込み
            //バイト配列で結果を受け取る
            StringBuilder sbLastAuthDate = new StringBuilder();
            foreach (var b in mx.ToArray())
            {
                sbLastAuthDate.Append(b.ToString("x2"));
            }
            mx.Close();
            csx.Close();

            return sbLastAuthDate.ToString();
        }
        #endregion

        #region 最新認証日を復号化 //
        /// <summary>
        /// 最新認証日を復号化
        /// </summary>
        /// <returns></returns>
        private String getCryptLastAuthDate()
        {
            String cryptLastAuthDate = string.Empty;

            String lastAuthDate = getLastAuthDate();
            // No stored date gives an empty string, which AppAuth treats as no offline grace.
            if (string.IsNullOrEmpty(lastAuthDate)) { return cryptLastAuthDate; }
            List<byte> bbuf = new List<byte>();
            for (int i = 0; i < lastAuthDate.Length / 2; i++)
            {
                bbuf.Add(Convert.ToByte(lastAuthDate.Substring(i * 2, 2), 16));
            }

            byte[] bTrial = bbuf.ToArray();

            // Any decryption error is swallowed and the method returns an empty string.
            try
            {
                MemoryStream ms = new MemoryStream(bTrial);

                // キーの設定
                byte[] bKey = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(DES_KEY);
                byte[] bIV = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(DES_IV);

                CryptoStream cs = new CryptoStream(ms,//対象ストリーム
                    new TripleDESCryptoServiceProvider().CreateDecryptor(bKey, bIV),//暗号変換メソッド
                    CryptoStreamMode.Read);//モード
                                           //復号化
                                           //バイト配列の復元                        
                byte[] bSrc = new byte[bTrial.Length];
                cs.Read(bSrc, 0, bSrc.Length);
                //文字列に戻す
                ms.Close();
                cs.Close();
                // The decoded string keeps a trailing '\0' for each unused zero byte at the end of
                // bSrc.
                cryptLastAuthDate = new System.Text.ASCIIEncoding().GetString(bSrc);
            }
            catch
            {
            }

            return cryptLastAuthDate;
        }
        #endregion

        #endregion method //
    }
}
