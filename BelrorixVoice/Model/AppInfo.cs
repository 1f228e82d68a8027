using System;

namespace BelrorixVoice.Model
{
    /// <summary>
    /// Holds an application name together with its window handle.
    /// </summary>
    class AppInfo
    {
        /// <summary> アプリ名 </summary>
        public string Name { get; set; }
        /// <summary> ウィンドウハンドル </summary>
        public IntPtr hWnd { get; set; }
    }
}
