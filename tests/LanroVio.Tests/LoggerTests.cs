using System;
using System.IO;
using Logger;
using Logger.Model;
using Xunit;

namespace LanroVio.Tests
{
    public class LoggerTests
    {
        static string Read(string name)
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", name);
            // FileShare.ReadWrite lets the log be read while the logger still holds it open for
            // writing.
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        [Fact]
        public void EachChannelWritesItsLineIntoItsOwnFile()
        {
            // Reads the log4net appenders from the application configuration file before anything
            // is logged.
            log4net.Config.XmlConfigurator.Configure();
            var logger = LitLogger.GetInstance;
            // A fresh id makes Contains match only this run's lines, since the log files may hold
            // lines from earlier runs.
            var id = Guid.NewGuid().ToString("N");
            logger.SetActiveApplication("Excel");
            logger.SetAppVersion("16");

            logger.AddToLogFile(new FileLog { SetDate = DateTime.Now, MouseKeyboardAction = "Keyboard", RunComponent = "file-" + id });
            logger.AddToDictionary(new DicionaryLog { MouseKeyboardAction = "Mouse", RunComponent = "dic-" + id });
            logger.AddToMyListFile(new MyListFile { Operation = "list-" + id, Shortcut = "Ctrl+S" });
            logger.AddToDebugLogFile("debug-" + id);
            logger.AddToVoiceLogFile("voice-" + id);

            // The active application and version set above prefix FileLog and DictionLog lines;
            // the expected MyListLog text has no such prefix.
            Assert.Contains("Excel, 16, \"Keyboard\", \"file-" + id + "\"", Read("FileLog.log"));
            Assert.Contains("Excel, 16, \"Mouse\", \"dic-" + id + "\"", Read("DictionLog.log"));
            Assert.Contains("\"list-" + id + "\", \"Ctrl+S\"", Read("MyListLog.log"));
            Assert.Contains("debug-" + id, Read("DebugLog.log"));
            Assert.Contains("voice-" + id, Read("VoiceLog.log"));
            // Voice lines go only to VoiceLog.log, never into the debug log.
            Assert.DoesNotContain("voice-" + id, Read("DebugLog.log"));
        }
    }
}
