/*
 * Contract for writing five kinds of log entries and for setting the current application name and
 * version.
 */
using Logger.Model;

namespace Logger.Interface
{
    public interface ILitLogger
    {
        void AddToDictionary(DicionaryLog log);
        void AddToLogFile(FileLog log);
        void AddToMyListFile(MyListFile myList);
        void AddToDebugLogFile(string message);
		void AddToVoiceLogFile(string message);
		void SetActiveApplication(string app);
        void SetAppVersion(string version);
    }
}
