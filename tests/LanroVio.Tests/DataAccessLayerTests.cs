using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using AdviceManagement.Helpers;
using AdviceManagement.Models;
using XMLConfig;
using Xunit;

namespace LanroVio.Tests
{
    public class DataAccessLayerTests
    {
        /// <summary>
        /// This is one shared instance and rows persist between tests, so each test clears the
        /// tables it uses first.
        /// </summary>
        readonly DataAccessLayer _data = DataAccessLayer.Instance;

        static RecOperation Operation(string keyInput, DateTime created, int adviceNumber = 0, string appName = "Excel") =>
            new RecOperation { Action = "Key", KeyInput = keyInput, AppName = appName, Message = "", WinHandle = 7, AdviceNumber = adviceNumber, CreatedDate = created };

        [Fact]
        public void HideLikeAndBookmarkListsAddOnceSelectAndDelete()
        {
            TestFiles.ClearTables("hide_advice_tbl", "advice_like_tbl", "advice_bookmark_tbl");
            var hide = new HideAdvice { Operation = "Save", Shortcut = "Ctrl+S", IdNumber = "Excel101", AppName = "Excel", AppPath = "excel.exe" };

            // Add gives 0 when it inserts and 1 when the entry is already there. Delete gives 0
            // when it removes and -1 when nothing matched. The like and bookmark lists behave the
            // same.
            Assert.Equal(0, _data.AddToHideAdvice(hide));
            // A new object with equal fields still counts as present, so the check is by content,
            // not by reference.
            Assert.Equal(1, _data.AddToHideAdvice(new HideAdvice { Operation = "Save", Shortcut = "Ctrl+S", IdNumber = "Excel101", AppName = "Excel", AppPath = "excel.exe" }));
            Assert.Equal("Excel101", Assert.Single(_data.SelectAllHideAdvice()).IdNumber);
            Assert.Equal(0, _data.DeleteFromHideAdvice("Excel101"));
            Assert.Equal(-1, _data.DeleteFromHideAdvice("Excel101"));

            Assert.Equal(0, _data.AddToLikeAdvice(new LikeAdvice { AdviceNumber = 5 }));
            Assert.Equal(1, _data.AddToLikeAdvice(new LikeAdvice { AdviceNumber = 5 }));
            Assert.Equal(5, Assert.Single(_data.SelectAllLikeAdvice()).AdviceNumber);
            Assert.Equal(0, _data.DeleteFromLikeAdvice(5));
            Assert.Equal(-1, _data.DeleteFromLikeAdvice(5));

            Assert.Equal(0, _data.AddToBookmarkAdvice(new BookmarkAdvice { AdviceNumber = 6 }));
            Assert.Equal(1, _data.AddToBookmarkAdvice(new BookmarkAdvice { AdviceNumber = 6 }));
            Assert.Equal(6, Assert.Single(_data.SelectAllBookmarkAdvice()).AdviceNumber);
            Assert.Equal(0, _data.DeleteFromBookmarkAdvice(6));
            Assert.Equal(-1, _data.DeleteFromBookmarkAdvice(6));
        }

        [Fact]
        public void SearchOperationMovesBaseTimeBackToTheEarlierRow()
        {
            TestFiles.ClearTables("operation_tbl");
            // The base is 10:00:05. Ctrl+C at 10:00:03 lies within the 3000 ms window, but Ctrl+V
            // at 09:59:55 does not.
            var baseTime = new DateTime(2026, 3, 5, 10, 0, 5);
            _data.AddToRecOperation(Operation("Ctrl+C", baseTime.AddSeconds(-2)));
            _data.AddToRecOperation(Operation("Ctrl+V", baseTime.AddSeconds(-10)));

            var found = baseTime;
            // On a match, found moves back to the matching row's time, 10:00:03.
            Assert.True(_data.SearchOperation("Key", new List<string> { "Ctrl+C" }, 7, 3000, ref found));
            Assert.Equal(baseTime.AddSeconds(-2), found);

            // The Ctrl+V row is older than the 3 s window and the other window handle matches nothing.
            var notFound = baseTime;
            Assert.False(_data.SearchOperation("Key", new List<string> { "Ctrl+V" }, 7, 3000, ref notFound));
            Assert.False(_data.SearchOperation("Key", new List<string> { "Ctrl+C" }, 8, 3000, ref notFound));
            // A failed search leaves the ref value as it was.
            Assert.Equal(baseTime, notFound);
        }

        [Fact]
        public void AddToRecOperationActionFillsTimeAndMemoFromTheNumber()
        {
            TestFiles.ClearTables("operation_action_tbl");

            // 91 gets the memo 終了 and 99 an empty one, and both get the current time.
            _data.AddToRecOperationAction(new RecOperationAction { ActionNumber = 91 });
            _data.AddToRecOperationAction(new RecOperationAction { ActionNumber = 99 });

            // The index checks assume rows come back in insertion order.
            var actions = _data.SelecRecOperationAction();
            Assert.Equal("終了", actions[0].ActionMemo);
            Assert.Equal("", actions[1].ActionMemo);
            Assert.True((DateTime.Now - actions[0].ActionTime.Value).TotalMinutes < 1);
            // The time is kept to whole seconds, so milliseconds come back as 0.
            Assert.Equal(0, actions[0].ActionTime.Value.Millisecond);
        }

        [Fact]
        public void SelectReportAdvCountsOperationsOfEachAdviceInTheLastDays()
        {
            TestFiles.ClearTables("advice_tbl", "operation_tbl");
            _data.AddToAdvice(new Advice { Number = 101, Count = 1, Value = "Save", Message = "m", AppName = "Excel", AppPath = "excel.exe", Shortcut = "Ctrl+S", Action = "", OperationTime = 1.5 });
            // The Excel rows are today, 3 days back and 10 days back. The Word row is not counted
            // for this Excel advice.
            _data.AddToRecOperation(Operation("Ctrl+S", DateTime.Now, 101));
            _data.AddToRecOperation(Operation("Ctrl+S", DateTime.Today.AddDays(-3), 101));
            _data.AddToRecOperation(Operation("Ctrl+S", DateTime.Today.AddDays(-10), 101));
            _data.AddToRecOperation(Operation("Ctrl+S", DateTime.Now, 101, "Word"));

            // One day takes in only today's Excel row: count 1, time 1 × 1.5.
            var today = Assert.Single(_data.SelectReportAdv(1));
            Assert.Equal(1, today.Count);
            Assert.Equal(1.5, today.OperationTime);
            // Seven days take in today and 3 days back, but not 10: count 2, time 2 × 1.5 = 3.0.
            var week = Assert.Single(_data.SelectReportAdv(7));
            Assert.Equal(2, week.Count);
            Assert.Equal(3.0, week.OperationTime);
        }

        [Fact]
        public void CreateTopTableFreezesPastDaysOnceAndLeavesTodayOut()
        {
            XMLParser.GetInstance.OpenXMLConfig(TestFiles.WriteEncrypted(Path.Combine(TestFiles.NewFolder(), "Config.xml"), TestFiles.ConfigXml));
            TestFiles.ClearTables("advice_tbl", "operation_tbl", "top_tbl");
            _data.AddToAdvice(new Advice { Number = 101, Count = 1, Value = "Save", Message = "m", AppName = "Excel", AppPath = "excel.exe", Shortcut = "Ctrl+S", Action = "", OperationTime = 4 });
            var yesterday = DateTime.Today.AddDays(-1);
            _data.AddToRecOperation(Operation("Ctrl+S", yesterday.AddHours(9), 101));
            _data.AddToRecOperation(Operation("Ctrl+S", yesterday.AddHours(10), 101));
            // Operation without advice number: matched by its app and one of the advice's shortcuts.
            _data.AddToRecOperation(Operation("Ctrl+S", DateTime.Now));

            // Yesterday has two numbered rows of 4 each, 8 in both figures. Today's one unnumbered
            // row gives OperationTime 4 and ImpOperationTime 1.
            var reports = _data.CreateTopTable();
            Assert.Equal(new[] { yesterday, DateTime.Today }, reports.Select(r => r.OperationDate));
            Assert.Equal(8, reports[0].OperationTime);
            Assert.Equal(8, reports[0].ImpOperationTime);
            Assert.Equal(1, reports[1].ImpOperationTime);
            Assert.Equal(4, reports[1].OperationTime);
            // Only past days are written to top_tbl, and Sent starts at 0.
            var top = Assert.Single(_data.SelectTops());
            Assert.Equal(yesterday, top.Date);
            Assert.Equal(0, top.Sent);

            // A frozen day keeps its figures: later operations of that day are not counted again.
            _data.AddToRecOperation(Operation("Ctrl+S", yesterday.AddHours(11), 101));
            reports = _data.CreateTopTable();
            Assert.Equal(8, reports[0].OperationTime);
            // There is still one row, so a second run adds no duplicate for yesterday.
            Assert.Single(_data.SelectTops());
        }

        [Fact]
        public void UpdateDBWaitsWhileAnotherCallHoldsTheSharedContext()
        {
            // lockObject is a private instance field reached by name, so renaming it breaks this
            // test.
            var lockObject = typeof(DataAccessLayer).GetField("lockObject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_data);
            Task save;
            lock (lockObject)
            {
                // UpdateDB must still be waiting after 300 ms while the test holds the lock. It
                // must finish within 10 s once the lock is released.
                save = Task.Run(() => _data.UpdateDB());
                Assert.False(save.Wait(300));
            }
            Assert.True(save.Wait(10000));
        }
    }
}
