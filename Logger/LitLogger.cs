/*
 * Routes each kind of log entry to its own named log4net logger through one shared instance
 * reached via GetInstance. SetActiveApplication and SetAppVersion store a current name and
 * version. The dictionary and usage methods copy these into any entry whose AppName is null or
 * empty, so the setters should run before those entries are logged. Each method writes one
 * comma-separated line, with text fields in quotes.
 */
using System;
using Logger.Interface;
using Logger.Model;

namespace Logger
{
    /// <summary>
    /// Litskrivare för projektet LitFolder, singelton implementation
    /// </summary>
    public sealed class LitLogger : ILitLogger
    {
        private static readonly log4net.ILog _fLogger = log4net.LogManager.GetLogger("FileLogger");
        private static readonly log4net.ILog _dictionaryLogger = log4net.LogManager.GetLogger("DictionLogger");
        private static readonly log4net.ILog _myListLogger = log4net.LogManager.GetLogger("MyListLogger");
        private static readonly log4net.ILog _debugLogger = log4net.LogManager.GetLogger("DebugLogger");
		private static readonly log4net.ILog _voiceLogger = log4net.LogManager.GetLogger("VoiceLogger");
		/// <summary>
		/// Created when the class is initialized; the private constructor keeps it the only
		/// instance.
		/// </summary>
		private static readonly LitLogger _instance = new LitLogger();
        /// <summary>
        /// Both start empty, so entries logged before the setters run get empty application fields.
        /// </summary>
        private string _activeApp = string.Empty;
        private string _appVersion = string.Empty;

        private LitLogger()
        {

        }

        public static LitLogger GetInstance
        {
            get { return _instance; }
        }

        public void AddToDictionary(DicionaryLog log)
        {
            // The version is replaced only together with a missing name, so an entry with a name
            // but no version keeps its own version. The caller's object is modified.
            if (string.IsNullOrEmpty(log.AppName))
            {
                log.AppName = _activeApp;
                log.AppVersion = _appVersion;
            }
            _dictionaryLogger.Info($"{log.AppName}, {log.AppVersion}, \"{log.MouseKeyboardAction}\", \"{log.RunComponent}\", \"{log.CombinationAdv}\", \"{log.OperationName}\"");
        }

        public void AddToLogFile(FileLog log)
        {
            if (string.IsNullOrEmpty(log.AppName))
            {
                log.AppName = _activeApp;
                log.AppVersion = _appVersion;
            }
            // hh with tt gives a 12-hour clock, so 14:05:09 prints as 02:05:09 PM. The slash and
            // colon are culture-dependent separators under the current culture.
            _fLogger.Info($"{log.SetDate.ToString("MM/dd/yyyy hh:mm:ss tt")}, {log.AppName}, {log.AppVersion}, \"{log.MouseKeyboardAction}\", \"{log.RunComponent}\"");
        }

        public void SetActiveApplication(string app)
        {
            _activeApp = app;
        }

        public void SetAppVersion(string version)
        {
            _appVersion = version;
        }

        public void AddToMyListFile(MyListFile myList)
        {
            // The Application field is not written, and no active application is filled in here.
            _myListLogger.Info($"\"{myList.Operation}\", \"{myList.Shortcut}\"");
        }

        public void AddToDebugLogFile(string message)
        {
            // Uses a 24-hour clock and a two-digit year, unlike the usage log's format.
            var timeStamp = DateTime.Now.ToString("yy/MM/dd HH:mm:ss");
            _debugLogger.Info($"{timeStamp}  {message}");
		}

		public void AddToVoiceLogFile(string message)
		{
			var timeStamp = DateTime.Now.ToString("yy/MM/dd HH:mm:ss");
			_voiceLogger.Info($"{timeStamp}  {message}");
		}
	}
}
