using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using AdviceManagement;
using AdviceManagement.Helpers;
using AdviceManagement.Models;
using XMLConfig;
using Xunit;

namespace LanroVio.Tests
{
    public class AdviceManagerTests
    {
        // AdviceManager takes XMLParser's configuration when it is first used, so it is reached
        // only from here, after the Config.xml has been opened.
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Queue(int number) => AdviceManager.GetInstance.QueueAdvice(
            new ParamAdvice { Number = number, AppName = "Microsoft Excel", Action = "Click", AppPath = @"C:\excel.exe" });

        [Fact]
        public void QueueAdviceStoresTheMatchedTriggerAndCountsRepeats()
        {
            // Config.xml must be opened before the first Queue call.
            XMLParser.GetInstance.OpenXMLConfig(TestFiles.WriteEncrypted(Path.Combine(TestFiles.NewFolder(), "Config.xml"), TestFiles.ConfigXml));
            var data = DataAccessLayer.Instance;
            // The tables are emptied so that the Single checks count only this test's rows.
            TestFiles.ClearTables("lit_advice_tbl", "advice_tbl");

            Queue(101);
            var recent = Assert.Single(data.SelectAllRecentAdv());
            // AppName comes from the matched trigger, not the "Microsoft Excel" passed in.
            Assert.Equal("Excel", recent.AppName);
            Assert.Equal("Ctrl+S", recent.Shortcut);
            Assert.Equal("Press save.html", recent.Message);
            Assert.Equal(2.5, recent.OperationTime);
            Assert.Equal(1, Assert.Single(data.SelectAllAdvice()).Count);

            // A repeat adds a second recent row but raises Count on the one advice row.
            Queue(101);
            Assert.Equal(2, data.SelectAllRecentAdv().Count);
            Assert.Equal(2, Assert.Single(data.SelectAllAdvice()).Count);

            // 999 matches no trigger, so neither table changes.
            Queue(999);
            Assert.Equal(2, data.SelectAllRecentAdv().Count);
            Assert.Single(data.SelectAllAdvice());
        }
    }
}
