/*
 * Keeps one shared Entity Framework DatabaseContext for the whole process and routes every read
 * and write of advice, operation, preference and daily-total records through it. The static
 * instance is built on first use: its constructor opens the context and runs a schema script whose
 * statements may each fail without stopping the rest. Every later call takes the same lock around
 * its use of the context, and writes call SaveChanges at once. The report methods copy rows out
 * under the lock and compute in memory. CreateTopTable merges stored per-day totals with totals
 * summed from recorded operations, and stores finished days back through AddToTop.
 */
using AdviceManagement.DataAccess;
using AdviceManagement.Interfaces;
using AdviceManagement.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using XMLConfig;
using XMLConfig.Model;

namespace AdviceManagement.Helpers
{
    /// <summary>
    /// Singleton: the constructor is private and only _instance is ever created, so all callers
    /// share one context and one lock.
    /// </summary>
    public sealed class DataAccessLayer : IDataAccess
    {
        /// <summary>
        /// Every access to _context is wrapped in lock(lockObject) because an Entity Framework
        /// context is not thread-safe. With a single instance, this one lock serializes all
        /// callers.
        /// </summary>
        object lockObject = new object();
        /// <summary>
        /// The static initializer runs the constructor, so the first touch of Instance opens the
        /// database and runs initialSql.
        /// </summary>
        static DataAccessLayer _instance = new DataAccessLayer();

        /// <summary>
        /// Lives as long as the process. Entities returned by the Select methods stay tracked here,
        /// so edits made to them are written by any later SaveChanges; UpdateTops and UpdateDB
        /// depend on this.
        /// </summary>
        DatabaseContext _context;
        /// <summary>
        /// Fetched once when the instance is created; its current configuration is read into
        /// _config each time CreateTopTable runs.
        /// </summary>
        XMLParser _parser = XMLParser.GetInstance;
        /// <summary>
        /// Set at the start of each CreateTopTable call and read only by its invalid-time lookup.
        /// </summary>
        XMLDoc _config;
        public static DataAccessLayer Instance { get => _instance; }
        private DataAccessLayer()
        {
            // The context must exist before initialSql, which issues raw SQL through it.
            _context = new DatabaseContext();
            initialSql();
        }

        /// <summary>
        /// Each statement has its own empty catch, so an error such as "table already exists" is
        /// swallowed and the next statement still runs. This lets the same script run on every
        /// start against both new and existing databases.
        /// </summary>
        private void initialSql()
        {
            try
            {
                // Every column except ID is NOT NULL, so inserts must supply all of them; ID is
                // filled by AUTOINCREMENT.
                _context.Database.ExecuteSqlCommand(@"CREATE TABLE 'advice_tbl' (
                    'ID'                INTEGER NOT NULL UNIQUE,
                    'Number'            INTEGER NOT NULL,
                    'Count'             INTEGER NOT NULL,
                    'Value'             TEXT NOT NULL,
                    'Message'           TEXT NOT NULL,
                    'AppName'           NUMERIC NOT NULL,
                    'AppPath'           TEXT NOT NULL,
                    'Shortcut'          TEXT NOT NULL,
                    'ParentNumber'      INTEGER NOT NULL,
                    'Action'            TEXT NOT NULL,
                    'OperationTime'     REAL NOT NULL,
                    PRIMARY KEY('ID' AUTOINCREMENT))");
            }
            catch { }
            // Here the key is declared inline on the ID column instead of as a separate PRIMARY
            // KEY clause; the effect is the same autoincrement ID.
            try
            {
                _context.Database.ExecuteSqlCommand(
                    @"CREATE TABLE 'function_keys_tbl' (
                    'ID'    INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT UNIQUE,
                    'AppName'   TEXT NOT NULL,
                    'AppVersion'    TEXT NOT NULL,
                    'Date'  TEXT NOT NULL,
                    'Key'   TEXT NOT NULL)");

            }
            catch { }
            // IdNumber is the only nullable column in this table.
            try
            {
                _context.Database.ExecuteSqlCommand(
                @"CREATE TABLE 'hide_advice_tbl' (
                    'ID'                INTEGER NOT NULL UNIQUE,
	                'Operation'	        TEXT NOT NULL,
	                'Shortcut'          TEXT NOT NULL,
	                'IdNumber'          TEXT,
	                'AppName'           TEXT NOT NULL,
	                'AppPath'           TEXT NOT NULL,
                    PRIMARY KEY('ID' AUTOINCREMENT))");

            }
            catch { }
            // ParentNumber falls back to 0 when omitted, and SubMessage may be null.
            try
            {
                _context.Database.ExecuteSqlCommand(
@"CREATE TABLE 'lit_advice_tbl'(
                    'ID'    INTEGER NOT NULL UNIQUE,
                    'Number'    INTEGER NOT NULL,
                    'Message'   TEXT NOT NULL,
                    'SubMessage'    TEXT,
                    'Count' INTEGER NOT NULL,
                    'Value' TEXT NOT NULL,
                    'Shortcut'  TEXT NOT NULL,
                    'AppName'   TEXT NOT NULL,
                    'AppPath'   TEXT NOT NULL,
                    'ParentNumber'  INTEGER NOT NULL DEFAULT 0,
                    'Action'    TEXT NOT NULL,
                    'CreatedDate'   INTEGER NOT NULL,
                    'OperationTime' REAL NOT NULL,
                    PRIMARY KEY('ID' AUTOINCREMENT))");

            }
            catch { }
            // AdviceNumber, KeyInput and WinHandle may be null, so an operation can be stored
            // without being linked to an advice or a window.
            try
            {
                _context.Database.ExecuteSqlCommand(
@"CREATE TABLE 'operation_tbl'(
                    'ID'                INTEGER NOT NULL UNIQUE,
                    'AdviceNumber'      INTEGER,
                    'Action'            TEXT NOT NULL,
                    'KeyInput'          TEXT,
                    'AppName'           TEXT NOT NULL,
                    'Message'           TEXT NOT NULL,
                    'WinHandle'         INTEGER,
                    'CreatedDate'       INTEGER NOT NULL,
                    PRIMARY KEY('ID' AUTOINCREMENT))");

            }
            catch { }
            // Sent defaults to 0 when not given.
            try
            {
                _context.Database.ExecuteSqlCommand(
@"CREATE TABLE 'top_tbl' (
                    'ID'                INTEGER NOT NULL UNIQUE,
                    'Date'              TEXT    NOT NULL,
                    'ImpOperationTime'  INTEGER NOT NULL,
                    'OperationTime'     INTEGER NOT NULL,
                    'Sent'              INTEGER NOT NULL DEFAULT 0,
                    PRIMARY KEY('ID' AUTOINCREMENT))");
            }
            catch { }
            // Must run after lit_advice_tbl exists. It groups rows by Shortcut and adds the
            // average OperationTime and the summed Count for each group.
            try
            {
                _context.Database.ExecuteSqlCommand(
@"CREATE VIEW reports_view AS 
                    SELECT *, avg(OperationTime) AS AverageTime, sum([Count]) AS TotalCount
                    FROM lit_advice_tbl
                    GROUP BY Shortcut");
            }
            catch { }

            try
            {
                // Runs after the advice_tbl creation so that both a fresh database and an older
                // one end up with the column. Once the column exists the statement throws, and the
                // error is ignored.
                _context.Database.ExecuteSqlCommand("ALTER TABLE advice_tbl ADD COLUMN FirstLearnDate TEXT");
            }
            catch { }

            try
            {
                // One row per recommendation record. Nothing in the schema stops the same
                // AdviceNumber from appearing more than once.
                _context.Database.ExecuteSqlCommand(
                    @"CREATE TABLE 'advice_recommendation_tbl'(
                                                'ID'                    INTEGER NOT NULL UNIQUE,
                                                'AdviceNumber'          INTEGER NOT NULL,
                                                'RecommendationDate'    TEXT NOT NULL,
                                                PRIMARY KEY('ID' AUTOINCREMENT)); "
                    );
            }
            catch { }

            try
            {
                // Holds only an advice number per row.
                _context.Database.ExecuteSqlCommand(
                    @"CREATE TABLE 'advice_like_tbl'(
                                                'ID'                    INTEGER NOT NULL UNIQUE,
                                                'AdviceNumber'          INTEGER NOT NULL,
                                                PRIMARY KEY('ID' AUTOINCREMENT)); "
                    );
            }
            catch { }


            try
            {
                // Same layout as advice_like_tbl.
                _context.Database.ExecuteSqlCommand(
                    @"CREATE TABLE 'advice_bookmark_tbl'(
                                                'ID'                    INTEGER NOT NULL UNIQUE,
                                                'AdviceNumber'          INTEGER NOT NULL,
                                                PRIMARY KEY('ID' AUTOINCREMENT)); "
                    );
            }
            catch { }

            try
            {
                // ActionMemo is the only nullable column. AddToRecOperationAction fills it from
                // ActionNumber when the caller leaves it null.
                _context.Database.ExecuteSqlCommand(
                    @"CREATE TABLE 'operation_action_tbl'(
                                                'ID'                    INTEGER NOT NULL UNIQUE,
                                                'ActionTime'            TEXT NOT NULL,
                                                'ActionNumber'          INTEGER NOT NULL,
                                                'ActionMemo'            TEXT NULL,
                                                'AdviceNumber'          INTEGER NOT NULL,
                                                PRIMARY KEY('ID' AUTOINCREMENT)); "
                    );
            }
            catch { }

            //非共通化
            try
            {
                // Last statement of the script. Like the others, an error from it is swallowed.
                _context.Database.ExecuteSqlCommand(
                    @"CREATE TABLE 'advice_praise_tbl'(
                                                'ID'                    INTEGER NOT NULL UNIQUE,
                                                'PraiseNumber'          INTEGER NOT NULL,
                                                'PraiseDate'            TEXT NOT NULL,
                                                'PraiseContents'        TEXT NOT NULL,
                                                PRIMARY KEY('ID' AUTOINCREMENT)); "
                    );
            }
            catch { }
        }

        /// <summary>
        /// Returns 1 and inserts nothing when a row with the same IdNumber is already stored;
        /// otherwise inserts, saves and returns 0.
        /// </summary>
        public int AddToHideAdvice(HideAdvice advice)
        {
            lock (lockObject)
            {
                // ToList loads the whole set, so the Equals comparison runs in memory instead of
                // being translated to SQL.
                var exists = _context.HideAdvice.ToList()
                    .FirstOrDefault(adv => adv.IdNumber.Equals(advice.IdNumber));

                if (exists != null)
                {
                    return 1;
                }

                _context.HideAdvice.Add(advice);
                _context.SaveChanges();
            }
            return 0;
        }

        /// <summary>
        /// Same duplicate rule keyed on AdviceNumber. For example, liking advice 7 twice returns 0
        /// and then 1, leaving one row.
        /// </summary>
        public int AddToLikeAdvice(LikeAdvice advice)
        {
            lock (lockObject)
            {
                var exists = _context.LikeAdvice.ToList()
                    .FirstOrDefault(adv => adv.AdviceNumber.Equals(advice.AdviceNumber));

                if (exists != null)
                {
                    return 1;
                }

                _context.LikeAdvice.Add(advice);
                _context.SaveChanges();
            }
            return 0;
        }

        /// <summary>
        /// Same duplicate rule as the like and hide sets, keyed on AdviceNumber.
        /// </summary>
        public int AddToBookmarkAdvice(BookmarkAdvice advice)
        {
            lock (lockObject)
            {
                var exists = _context.BookmarkAdvice.ToList()
                    .FirstOrDefault(adv => adv.AdviceNumber.Equals(advice.AdviceNumber));

                if (exists != null)
                {
                    return 1;
                }

                _context.BookmarkAdvice.Add(advice);
                _context.SaveChanges();
            }
            return 0;
        }

        /// <summary>
        /// The list is materialized inside the lock. Its entities stay tracked by the shared
        /// context.
        /// </summary>
        public List<HideAdvice> SelectAllHideAdvice()
        {
            List<HideAdvice> result;
            lock (lockObject)
            {
                result = _context.HideAdvice.ToList();
            }
            return result;
        }

        public List<LikeAdvice> SelectAllLikeAdvice()
        {
            List<LikeAdvice> result;
            lock (lockObject)
            {
                result = _context.LikeAdvice.ToList();
            }
            return result;
        }

        public List<BookmarkAdvice> SelectAllBookmarkAdvice()
        {
            List<BookmarkAdvice> result;
            lock (lockObject)
            {
                result = _context.BookmarkAdvice.ToList();
            }
            return result;
        }

        /// <summary>
        /// Returns -1 when no row has this IdNumber, and 0 after removing and saving the first
        /// match. AddToHideAdvice refuses duplicates, so normally only one row matches.
        /// </summary>
        public int DeleteFromHideAdvice(string idNumber)
        {
            lock (lockObject)
            {
                var find = _context.HideAdvice.FirstOrDefault(a => a.IdNumber == idNumber);
                if (find == null)
                {
                    return -1;
                }

                _context.HideAdvice.Remove(find);
                _context.SaveChanges();

            }
            return 0;
        }

        /// <summary>
        /// Same -1/0 contract as DeleteFromHideAdvice, keyed on AdviceNumber.
        /// </summary>
        public int DeleteFromLikeAdvice(int adviceNumber)
        {
            lock (lockObject)
            {
                var find = _context.LikeAdvice.FirstOrDefault(a => a.AdviceNumber == adviceNumber);
                if (find == null)
                {
                    return -1;
                }

                _context.LikeAdvice.Remove(find);
                _context.SaveChanges();

            }
            return 0;
        }

        /// <summary>
        /// Same -1/0 contract, keyed on AdviceNumber in the bookmark set.
        /// </summary>
        public int DeleteFromBookmarkAdvice(int adviceNumber)
        {
            lock (lockObject)
            {
                var find = _context.BookmarkAdvice.FirstOrDefault(a => a.AdviceNumber == adviceNumber);
                if (find == null)
                {
                    return -1;
                }

                _context.BookmarkAdvice.Remove(find);
                _context.SaveChanges();
            }
            return 0;
        }

        /// <summary>
        /// Returns every advice row, including the running Count that AddToAdvice maintains.
        /// </summary>
        public List<Advice> SelectAllAdvice()
        {
            List<Advice> result;
            lock (lockObject)
            {
                result = _context.Advices.ToList();
            }
            return result;
        }
        /// <summary>
        /// Unlike the like and bookmark sets, this set is not deduplicated when rows are added.
        /// </summary>
        public List<AdviceRecommendation> SelectAllAdviceRecommendation()
        {
            List<AdviceRecommendation> result;
            lock (lockObject)
            {
                result = _context.AdviceRecommendations.ToList();
            }
            return result;
        }

        //非共通化
        public List<AdvicePraise> SelectAllAdvicePraise()
        {
            // Same pattern as the other read-all methods: the query runs under the lock and the
            // list is returned after the lock is released.
            List<AdvicePraise> result;
            lock (lockObject)
            {
                result = _context.AdvicePraises.ToList();
            }
            return result;
        }
        /// <summary>
        /// Reads AdviceLikes, which is a separate set from the LikeAdvice set used by
        /// AddToLikeAdvice.
        /// </summary>
        public List<AdviceLike> SelectAllAdviceLike()
        {
            List<AdviceLike> result;
            lock (lockObject)
            {
                result = _context.AdviceLikes.ToList();
            }
            return result;
        }

        public List<LitAdvice> SelectAllRecentAdv()
        {
            List<LitAdvice> result;
            lock (lockObject)
            {
                // Ordering by ID descending before Take gives the 200 most recently inserted rows,
                // newest first. Fewer rows yield a shorter list.
                result = _context.LitAdvices.OrderByDescending(a => a.ID).Take(200).ToList();
            }
            return result;
        }

        /// <summary>
        /// Rows are only appended, never merged, so every call adds one row unless both Shortcut
        /// and Value are null.
        /// </summary>
        public void AddToRecAdvice(LitAdvice advice)
        {
            // A record is dropped only when both fields are null; one non-null field is enough to
            // store it.
            if (advice.Shortcut == null && advice.Value == null)
            {
                return;
            }
            lock (lockObject)
            {

                _context.LitAdvices.Add(advice);
                _context.SaveChanges();
            }
        }

        /// <summary>
        /// Upsert keyed on Number plus AppName. An existing row gets its Count raised by one, and
        /// the listed fields are overwritten from the argument. Value and ParentNumber are left
        /// unchanged, and the incoming Count is ignored. With no match, the argument is inserted
        /// with whatever Count it carries.
        /// </summary>
        public void AddToAdvice(Advice advice)
        {
            if (advice.Shortcut == null && advice.Value == null)
            {
                return;
            }

            lock (lockObject)
            {
                var find = _context.Advices.Where(a => a.Number == advice.Number && a.AppName == advice.AppName);
                // Count runs one query and First runs a second one. Both happen under the lock, so
                // no other caller can insert between them.
                Advice adv = find.Count() > 0 ? find.First() : null;
                if (adv != null)
                {
                    // For example, a stored Count of 3 becomes 4, regardless of the incoming
                    // advice's Count.
                    adv.Count = adv.Count + 1;
                    adv.Message = advice.Message;
                    adv.Shortcut = advice.Shortcut;
                    adv.AppPath = advice.AppPath;
                    adv.AppName = advice.AppName;
                    adv.Action = advice.Action;
                    adv.OperationTime = advice.OperationTime;
                    _context.SaveChanges();
                }
                else
                {
                    _context.Advices.Add(advice);
                    _context.SaveChanges();
                }
            }
        }

        public void AddToAdviceRecommendation(AdviceRecommendation advice)
        {
            lock (lockObject)
            {
                // Appends a row with no duplicate check and saves at once.
                _context.AdviceRecommendations.Add(advice);
                _context.SaveChanges();
            }
        }

        //非共通化
        public void AddToAdvicePraise(AdvicePraise advice)
        {
            lock (lockObject)
            {
                // Appends and saves immediately; no duplicate check.
                _context.AdvicePraises.Add(advice);
                _context.SaveChanges();
            }
        }
        public void AddToAdviceLike(AdviceLike advice)
        {
            lock (lockObject)
            {
                // No duplicate check here, unlike AddToLikeAdvice.
                _context.AdviceLikes.Add(advice);
                _context.SaveChanges();
            }
        }
        public void AddToRecOperation(RecOperation operation)
        {
            // An operation without an Action is silently discarded.
            if (operation.Action == null)
            {
                return;
            }

            lock (lockObject)
            {
                _context.RecOperations.Add(operation);
                _context.SaveChanges();

            }
        }

        /// <summary>
        /// Change tracking is switched off only while the removals are queued and saved. The
        /// entities must belong to this context, as the ones from SelectRecOperations do.
        /// </summary>
        public void DeleteRecOperations(List<RecOperation> operations)
        {
            // An empty list returns before the lock is taken or the context is touched.
            if (operations.Count == 0)
            {
                return;
            }

            lock (lockObject)
            {
                // With automatic detection on, each Remove would trigger a scan of every tracked
                // entity. Turning it off leaves only the explicit removals for SaveChanges to
                // write.
                _context.Configuration.AutoDetectChangesEnabled = false;
                try
                {
                    foreach (var operation in operations)
                    {
                        _context.RecOperations.Remove(operation);
                    }
                    _context.SaveChanges();
                }
                finally
                {
                    // In finally, so a failing SaveChanges still restores detection for every
                    // later call on the shared context.
                    _context.Configuration.AutoDetectChangesEnabled = true;
                }

            }
        }

        /// <summary>
        /// The returned entities are attached to the shared context, which is what
        /// DeleteRecOperations requires.
        /// </summary>
        public List<RecOperation> SelectRecOperations()
        {
            List<RecOperation> result;
            lock (lockObject)
            {
                result = _context.RecOperations.ToList();
            }
            return result;
        }

        /// <summary>
        /// Looks for a stored operation with the same action and window handle whose KeyInput is
        /// one of the given inputs, created in the span from baseDT minus bfTimeMs (inclusive) up
        /// to baseDT (exclusive). On a match it moves baseDT back to that operation's time and
        /// returns true. Example: baseDT 12:00:05.000 and bfTimeMs 2000 give a limit of
        /// 12:00:03.000. A row at 12:00:04 matches; rows at 12:00:05.000 or 12:00:02.999 do not.
        /// </summary>
        public bool SearchOperation(string strAction, List<string> input, int hwnd, int bfTimeMs, ref DateTime baseDT)
        {
            var result = false;
            // The millisecond argument may exceed 999; TimeSpan normalizes it, so 2500 becomes 2.5
            // seconds.
            var diff = new TimeSpan(0, 0, 0, 0, bfTimeMs);
            // Needed because a ref parameter cannot be captured by the query lambda.
            var baseTmpDT = baseDT;
            var limitDT = baseDT - diff;

            lock (lockObject)
            {
                // input.Contains is translated into an SQL IN over the given key inputs.
                var matchedOperations = _context.RecOperations.Where(a => a.Action == strAction
                                                      && input.Contains(a.KeyInput)
                                                      && a.WinHandle == hwnd
                                                      && baseTmpDT > a.CreatedDate
                                                      && a.CreatedDate >= limitDT).ToList();

                if (matchedOperations.Count > 0)
                {
                    // Takes the time of the first row returned. The query applies no ordering.
                    baseDT = (DateTime)matchedOperations[0].CreatedDate;
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Before saving, fills in what the caller left null: ActionTime gets the current time and
        /// ActionMemo gets a fixed label chosen by ActionNumber. A memo the caller supplied is kept
        /// as is.
        /// </summary>
        public void AddToRecOperationAction(RecOperationAction operationAction)
        {
            if (operationAction.ActionTime == null)
            {
                // The format-and-parse round trip drops fractions of a second, so 10:15:30.789 is
                // stored as 10:15:30.
                operationAction.ActionTime = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (operationAction.ActionMemo == null)
            {
                string result = string.Empty;
                // Labelled numbers are 0–6, 10–15, 20, 30–37, 39, 50–54, 80–82 and 90–91. Any
                // other number, such as 7, 38 or 55, matches no case.
                switch (operationAction.ActionNumber)
                {
                    //アドバイス通知バナー
                    case 0:
                        result = "アドバイス通知バナークリック_詳しく見る";
                        break;
                    case 1:
                        result = "アドバイス通知バナークリック_閉じる";
                        break;
                    case 2:
                        result = "アドバイス通知バナークリック_非通知_追加";
                        break;
                    case 3:
                        result = "アドバイス通知バナークリック_非通知_削除";
                        break;
                    case 4:
                        result = "アドバイス通知バナークリック_アップデート";
                        break;
                    case 5:
                        result = "アドバイス通知バナークリック_ライセンス認証";
                        break;
                    case 6:
                        result = "アドバイス通知バナークリック_AIアドバイス";
                        break;

                    //褒める機能（追加削除）
                    case 10:
                        result = "お気に入り_追加";
                        break;
                    case 11:
                        result = "お気に入り_削除";
                        break;
                    case 12:
                        result = "役に立った_追加";
                        break;
                    case 13:
                        result = "役に立った_削除";
                        break;
                    case 14:
                        result = "非通知_追加";
                        break;
                    case 15:
                        result = "非通知_削除";
                        break;

                    //アドバイスカードのリンク
                    case 20:
                        result = "ブログリンククリック";
                        break;

                    //メニュー部分クリック
                    case 30:
                        result = "メニュークリック_改善レポート";
                        break;
                    case 31:
                        result = "メニュークリック_最近のアドバイス";
                        break;
                    case 32:
                        result = "メニュークリック_操作履歴";
                        break;
                    case 33:
                        result = "メニュークリック_検索";
                        break;
                    case 34:
                        result = "メニュークリック_キーMAP";
                        break;
                    case 35:
                        result = "メニュークリック_アドバイス設定";
                        break;
                    case 36:
                        result = "メニュークリック_音声操作";
                        break;
                    case 37:
                        result = "メニュークリック_ライセンス認証";
                        break;
                    case 39:
                        result = "メニュークリック_お問い合わせ";
                        break;
                    
                    //非共通化
                    //褒める機能（サジェスト）
                    case 50:
                        result = "アドバイス通知バナークリック_褒めるアドバイス_リテラアップを見る";
                        break;
                    case 51:
                        result = "アドバイス通知バナークリック_褒めるアドバイス_改善レポートを見る";
                        break;
                    case 52:
                        result = "アドバイス通知バナークリック_褒めるアドバイス_最近のアドバイスを見る";
                        break;
                    case 53:
                        result = "アドバイス通知バナークリック_褒めるアドバイス_AIアドバイス一覧を見る";
                        break;
                    case 54:
                        result = "アドバイス通知バナークリック_褒めるアドバイス_検索を見る";
                        break;

                    //タスクトレイ
                    case 80:
                        result = "通知_通知する";
                        break;
                    case 81:
                        result = "通知_1時間停止";
                        break;
                    case 82:
                        result = "通知_3時間停止";
                        break;
                    case 90:
                        result = "再起動";
                        break;
                    case 91:
                        result = "終了";
                        break;

                }
                // result starts as string.Empty, so an unlisted ActionNumber stores an empty memo
                // rather than null.
                operationAction.ActionMemo = result;
            }
            // The defaults above are filled in outside the lock because they touch only the
            // argument, not the shared context.
            lock (lockObject)
            {
                _context.RecOperationActions.Add(operationAction);
                _context.SaveChanges();
            }
        }

        public List<RecOperationAction> SelecRecOperationAction()
        {
            List<RecOperationAction> result;
            lock (lockObject)
            {
                // Returns every stored action row, including the memos filled in by
                // AddToRecOperationAction.
                result = _context.RecOperationActions.ToList();
            }
            return result;
        }

        /// <summary>
        /// キーMAPテーブルコンテキスト追加
        /// </summary>
        /// <param name="key"></param>
        public void AddToFunctionKeys(FunctionKey key)
        {
            lock (lockObject)
            {
                // Appends and saves with no duplicate check.
                _context.FunctionKeys.Add(key);
                _context.SaveChanges();
            }
        }
        /// <summary>
        /// Counts, for each advice, the recorded operations in the last days calendar days that
        /// have its AppName and AdviceNumber. It returns one unsaved LitAdvice per advice with at
        /// least one match.
        /// </summary>
        public List<LitAdvice> SelectReportAdv(int days)
        {
            var results = new List<LitAdvice>();
            // The window starts at midnight days−1 days ago. days = 7 covers today and the six
            // previous days, and days = 1 covers today only. days = 0 starts at tomorrow's
            // midnight, so nothing falls in range.
            var startDate = DateTime.Now.Date.AddDays(-(days - 1));
            // 86399 seconds after midnight is 23:59:59 today.
            var endDate = DateTime.Now.Date.AddSeconds(86399);
            var advs = new List<Advice>();
            var operations = new List<RecOperation>();

            lock (lockObject)
            {
                // Both tables are copied under the lock. The matching below runs on these copies,
                // so the lock is held only for the reads.
                advs = _context.Advices.ToList();
                operations = _context.RecOperations.Where(a => a.CreatedDate >= startDate && a.CreatedDate <= endDate).ToList();
            }
            foreach (var adv in advs)
            {
                var num = operations.Where(ope =>
                                    ope.AppName == adv.AppName
                                    && ope.AdviceNumber == adv.Number).ToList().Count();

                // Advices with no operations in the window are left out of the result.
                if (num != 0)
                {
                    // Built in memory and never added to the context. For example, 4 matching
                    // operations with an OperationTime of 1.5 give Count 4 and OperationTime 6.0.
                    var rec = new LitAdvice
                    {
                        Number = adv.Number,
                        Message = adv.Message,
                        Count = num,
                        Value = adv.Value,
                        Shortcut = adv.Shortcut,
                        AppName = adv.AppName,
                        AppPath = adv.AppPath,
                        ParentNumber = adv.ParentNumber,
                        Action = adv.Action,
                        OperationTime = num * adv.OperationTime,
                        CreatedDate = DateTime.Now
                    };
                    results.Add(rec);
                }
            }

            return results;
        }

        public List<DashboardReport> SelectDashboard()
        {
            // Every dashboard read also runs CreateTopTable's write-back, so it can insert Top
            // rows.
            return CreateTopTable();
        }


        /// <summary>
        /// Seeds one report per stored Top row, then sums the recorded operations into per-day
        /// reports for days that have no Top row. It sorts the reports by date and stores every
        /// finished day that is still missing from Top. The returned list also holds today's
        /// running totals, which are never stored.
        /// </summary>
        public List<DashboardReport> CreateTopTable()
        {
            // Re-read on every call, so flag changes in the XML configuration apply to the next
            // dashboard build.
            _config = _parser.XMLConfigs;
            //事前情報取得制限時間無を取得
            Dictionary<int, bool> dicInvalidTimeFlag = new Dictionary<int, bool>();
            // Memoizes the flag per trigger number for the length of this call. The cache is keyed
            // by number alone, so the first app looked up for a number fixes the value for later
            // lookups with that number.
            Func<string, int, bool> funcInvalidTimeFlag = (appName, number) =>
            {
                if (dicInvalidTimeFlag.ContainsKey(number))
                {
                    return dicInvalidTimeFlag[number];
                }
                bool result = false;
                // A missing application, a missing trigger or an empty flag leaves the result
                // false. bool.Parse accepts "true" or "false" in any letter case and throws on
                // other text.
                string resultStr = _config.Applications.Find(a => a.Name == appName)?.TriggerNames.Find(a => a.Number == number)?.InvalidTimeFlag;
                if (!string.IsNullOrEmpty(resultStr))
                {
                    result = bool.Parse(resultStr);
                }
                dicInvalidTimeFlag.Add(number, result);
                return result;
            };

            List<DashboardReport> reports = new List<DashboardReport>();
            List<Top> tops = new List<Top>();
            List<Advice> advs = new List<Advice>();
            List<RecOperation> operations = new List<RecOperation>();
            // Snapshot of all three tables taken in one lock, so the totals below come from a
            // consistent read.
            lock (lockObject)
            {
                tops = _context.Tops.ToList();
                advs = _context.Advices.ToList();
                operations = _context.RecOperations.ToList();
            }

            //DBの状態その時点のDashboardReportを作る
            foreach (var top in tops)
            {
                // Stored days are carried over unchanged; their values are never recalculated from
                // operations.
                var report = new DashboardReport { ImpOperationTime = top.ImpOperationTime, OperationTime = top.OperationTime, OperationDate = top.Date };
                reports.Add(report);
            }

            foreach (var operation in operations)
            {
                // Truncates the timestamp to midnight so that operations group by calendar day.
                var reportDate = ((DateTime)operation.CreatedDate).Date;

                // Operations on a day that already has a Top row are ignored, because that day's
                // total is final.
                if (tops.Exists(top => top.Date == reportDate))
                {
                    continue;
                }
                int impOperationTime = 0;
                int operationTime = 0;
                //対象ショートカットがパターン1
                var advExists = advs.Find(adv => adv.Number == operation.AdviceNumber);
                var existsTargetAdv = (advExists != null);
                // Always the opposite of existsTargetAdv, so the second branch runs whenever the
                // first pattern finds nothing.
                var existsNormalAdv = !existsTargetAdv;
                if (existsTargetAdv)
                {
                    // When the invalid-time flag is true, both values stay 0, but the day still
                    // gets a report below.
                    if (!funcInvalidTimeFlag(advExists.AppName, advExists.Number))
                    {
                        impOperationTime = (int)advExists.OperationTime;
                        operationTime = (int)advExists.OperationTime;
                    }
                }
                //操作ショートカットがパターン2　パターン1＋所属ソフトに絞る
                else if (existsNormalAdv)
                {
                    // Second pattern: the first advice in the same application whose
                    // comma-separated Shortcut list contains KeyInput exactly. Elements are not
                    // trimmed, so with a Shortcut of "A, B" the element " B" does not match a
                    // KeyInput of "B".
                    var normalAdv = advs.Find(a => a.AppName == operation.AppName && a.Shortcut.Split(',').ToList().Contains(operation.KeyInput));
                    if (normalAdv != null && !funcInvalidTimeFlag(normalAdv.AppName, normalAdv.Number))
                    {
                        // A shortcut matched this way adds 1 to ImpOperationTime, while
                        // OperationTime adds the advice's truncated time.
                        impOperationTime = 1;
                        operationTime = (int)normalAdv.OperationTime;
                    }
                }

                // Operations that match no advice still create or keep a report for their day,
                // adding zeros.
                var existing = reports.Find(r => r.OperationDate == reportDate);

                if (existing == null)
                {
                    var report = new DashboardReport
                    {
                        ImpOperationTime = impOperationTime,
                        OperationTime = operationTime,
                        OperationDate = reportDate
                    };
                    reports.Add(report);
                }
                else
                {
                    existing.ImpOperationTime += impOperationTime;
                    existing.OperationTime += operationTime;
                }
            }

            // Ascending by date, so both the stored rows and the returned list run from oldest to
            // newest.
            reports.Sort((a, b) => a.OperationDate.CompareTo(b.OperationDate));

            //初めて計算して
            foreach (var rep in reports)
            {
                // Today is skipped because its totals are still growing. Storing it now would
                // freeze it, since stored days are never recomputed.
                if (rep.OperationDate == DateTime.Today)
                {
                    continue;
                }
                // Checked against the snapshot taken above. Each missing past day is inserted
                // once, and Sent starts at 0.
                if (!tops.Exists(top => top.Date == rep.OperationDate))
                {
                    AddToTop(new Top
                    {
                        Date = rep.OperationDate,
                        ImpOperationTime = rep.ImpOperationTime,
                        OperationTime = rep.OperationTime,
                        Sent = 0
                    });
                }
            }
            // Includes today's unsaved report when there were operations today.
            return reports;
        }

        /// <summary>
        /// Takes the lock itself, which is why CreateTopTable can call it after releasing its own
        /// lock.
        /// </summary>
        public void AddToTop(Top top)
        {
            lock (lockObject)
            {
                _context.Tops.Add(top);
                _context.SaveChanges();
            }
        }

        /// <summary>
        /// The rows stay tracked, so a caller can edit them and persist the edits with UpdateTops
        /// or UpdateDB.
        /// </summary>
        public List<Top> SelectTops()
        {
            List<Top> result;
            lock (lockObject)
            {
                result = _context.Tops.ToList();
            }
            return result;
        }

        /// <summary>
        /// The list is used only for its emptiness check. SaveChanges writes every pending change
        /// tracked by the shared context, which includes edits to Top rows obtained from
        /// SelectTops.
        /// </summary>
        public void UpdateTops(List<Top> tops)
        {
            // An empty list returns without saving, so pending edits to other tracked entities
            // wait for a later save.
            if (tops.Count == 0)
            {
                return;
            }

            lock (lockObject)
            {

                _context.SaveChanges();

            }
        }


        /// <summary>
        /// Writes whatever changes the shared context is tracking, for entities of any type that
        /// earlier Select calls returned.
        /// </summary>
        public void UpdateDB()
        {
            lock (lockObject)
            {
                _context.SaveChanges();
            }
        }
    }
}
