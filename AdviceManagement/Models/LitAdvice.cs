/*
 * Plain data records for recorded advice and the incoming advice request, plus related hide, like,
 * bookmark, function-key, dashboard and operation entries.
 */
namespace AdviceManagement.Models
{
    using System;

    /// <summary>
    /// Filled by AdviceManager.QueueAdvice from the matched trigger and passed to AddToRecAdvice
    /// before the matching Advice is stored.
    /// </summary>
    public class LitAdvice
    {
        public int ID { get; set; }
        public int Number { get; set; }
        public string Message { get; set; }
        public string SubMessage { get; set; }
        /// <summary>
        /// Copied from the trigger configuration, unlike Advice.Count, which starts at 1.
        /// </summary>
        public int Count { get; set; }
        public string Value { get; set; }
        public string Shortcut { get; set; }
        public string AppName { get; set; }
        public string AppPath { get; set; }
        /// <summary>
        /// QueueAdvice always sets this to 0.
        /// </summary>
        public int ParentNumber { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// Set to today's local date with no time part.
        /// </summary>
        public DateTime? CreatedDate { get; set; }
        /// <summary>
        /// The configured value divided by 1000, or 6 when the configuration holds zero.
        /// </summary>
        public double OperationTime { get; set; }
    }

    /// <summary>
    /// Input to QueueAdvice: Number selects the trigger, and AppName must contain a configured
    /// application name, ignoring case.
    /// </summary>
    public class ParamAdvice
    {
        public int Number { get; set; }
        public string AppName { get; set; }
        /// <summary>
        /// QueueAdvice stores a null Action as an empty string.
        /// </summary>
        public string Action { get; set; }
        public string AppPath { get; set; }
    }

    public class HideAdvice
    {
        public int ID { get; set; }
        public string Operation { get; set; }
        public string Shortcut { get; set; }
        public string IdNumber { get; set; }
        public string AppName { get; set; }
        public string AppPath { get; set; }
    }

    public class LikeAdvice
    {
        public int ID { get; set; }
        public int AdviceNumber { get; set; }
    }

    public class BookmarkAdvice
    {
        public int ID { get; set; }
        public int AdviceNumber { get; set; }
    }

    public class FunctionKey
    {
        public int ID { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }
        public DateTime Date { get; set; }
        public string Key { get; set; }
    }

    public class DashboardReport
    {
        public int ImpOperationTime { get; set; }
        public int OperationTime { get; set; }
        public DateTime OperationDate { get; set; }
    }

    public class RecOperation
    {
        public int ID { get; set; }
        public int AdviceNumber { get; set; }
        public string Action { get; set; }
        public string KeyInput { get; set; }
        public string AppName { get; set; }
        public string Message { get; set; }
        public int WinHandle { get; set; }
        public DateTime? CreatedDate { get; set; }
    }

    public class RecOperationAction
    {
        public int ID { get; set; }
        public DateTime? ActionTime { get; set; }
        public int ActionNumber { get; set; }
        public string ActionMemo { get; set; }
        public int AdviceNumber { get; set; }
    }
}
