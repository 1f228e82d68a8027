using System;

namespace Logger.Model
{
    /// <summary>
    /// Loggning för användning
    /// </summary>
    public class FileLog
    {
        /// <summary>
        /// Set by the caller; the logger prints it but never fills it in.
        /// </summary>
        public DateTime SetDate { get; set; }
        /// <summary>
        /// Aktiv applikation (Excel, inventory osv)
        /// </summary>
        public string AppName { get; set; }
        /// <summary>
        /// Aktiv applikations version
        /// </summary>
        public string AppVersion { get; set; }
        /// <summary>
        /// Operation utförd
        /// Keyboard eller Mouse
        /// Rename
        /// Settings
        /// </summary>
        public string MouseKeyboardAction { get; set; }
        /// <summary>
        /// Kommando, LitCom.dll funktion eller en EXE fil
        /// </summary>
        public string RunComponent { get; set; }
    }
}
