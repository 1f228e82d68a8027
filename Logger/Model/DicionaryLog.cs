/*
 * Data holders for log entries. LitLogger.AddToDictionary writes DicionaryLog's fields in this
 * order as one line.
 */
namespace Logger.Model
{
    public class Log
    {
        
    }

    public class DicionaryLog
    {
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public string MouseKeyboardAction { get; set; }
        public string RunComponent { get; set; }
        public string CombinationAdv { get; set; }
        public string OperationName { get; set; }
    }
}
