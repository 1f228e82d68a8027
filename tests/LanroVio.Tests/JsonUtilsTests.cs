using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UINotifier.Utilities;
using Xunit;

namespace LanroVio.Tests
{
    /// <summary>
    /// One S3StandIn instance is shared by every test in the class, and uploads are stored under
    /// its Folder.
    /// </summary>
    public class JsonUtilsTests : IClassFixture<S3StandIn>
    {
        readonly S3StandIn _s3;

        public JsonUtilsTests(S3StandIn s3)
        {
            _s3 = s3;
        }

        [Fact]
        public void S3UploadPutsTheDailyReportAndDeletesItsLocalFile()
        {
            var report = new JsonUtils.JsonS3Data
            {
                user = "pc1",
                report_date = "2026-03-05",
                imp_time = 12,
                time = 30,
                app_version = "1.0.0.0",
                dic_version = "7",
                learned_shortcut = 2,
                used_shortcut_count = new Dictionary<int, int> { { 101, 3 } },
                operation_count = new Dictionary<int, int> { { 101, 5 } },
                hide_advice = new List<int> { 102 }
            };

            Assert.True(JsonUtils.S3Upload(report));

            // The stored name is user, "_", and report_date without dashes, plus ".json". For
            // example, "pc1" and "2026-03-05" give pc1_20260305.json under daily-report.
            var stored = JObject.Parse(File.ReadAllText(Path.Combine(_s3.Folder, "YOUR_S3_ACCESS_POINT_ARN", "daily-report", "pc1_20260305.json")));
            Assert.Equal("2026-03-05", (string)stored["report_date"]);
            Assert.Equal(30, (int)stored["time"]);
            Assert.Equal(3, (int)stored["used_shortcut_count"]["101"]);
            Assert.Equal(102, (int)stored["hide_advice"][0]);
            // After a successful upload, the file of the same name in the working folder must be
            // gone.
            Assert.False(File.Exists("pc1_20260305.json"));
        }
    }
}
