/*
 * Plain data carriers for a notification (title, source application, trigger and a list of message
 * parts with optional links) and for a typed-phrase record with usage counts and timings.
 */
using System;
using System.Collections.Generic;


namespace UINotifier.Models
{
    public class LitNotification
    {
        public string Title { get; set; }
        public string Application { get; set; }
        public string TriggerName { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// Stays null until assigned; nothing here creates the list.
        /// </summary>
        public List<LitMessage> Message { get; set; }
    }

    public class LitMessage
    {
        public string Value { get; set; }
        public string Href { get; set; }
    }

    public class LitKeyboardInput
    {
        public string Phrase { get; set; }
        public int PhraseUsage { get; set; }
        public TimeSpan ElapsedTime { get; set; }
        public TimeSpan EstimatedReducTime { get; set; }
        public string CurrentWindow { get; set; }
        public IEnumerable<string> PhraseList { get; set; }
        public List<string> Dictionary { get; set; }
    }
}
