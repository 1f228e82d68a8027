/*
 * Plain data records for advice and for related recommendation, praise and like entries, with no
 * behaviour of their own.
 */
namespace AdviceManagement.Models
{
    using System;

    public class Advice
    {
        public int ID { get; set; }
        public int Number { get; set; }
        /// <summary>
        /// AdviceManager.QueueAdvice always sets this to 1 when creating a record, whatever the
        /// configured trigger count.
        /// </summary>
        public int Count { get; set; }
        public string Value { get; set; }
        public string Message { get; set; }
        public string AppName { get; set; }
        public string AppPath { get; set; }
        public string Shortcut { get; set; }
        public double OperationTime { get; set; }

        public int ParentNumber { get; set; }
        public string Action { get; set; }
        /// <summary>
        /// Nullable; QueueAdvice leaves it unset.
        /// </summary>
        public DateTime? FirstLearnDate { get; set; }
    }

    public class AdviceRecommendation
    {
        public int ID { get; set; }
        public int AdviceNumber { get; set; }
        public DateTime RecommendationDate { get; set; }
    }

    public class AdvicePraise
    {
        public int ID { get; set; }
        public int PraiseNumber { get; set; }
        public DateTime PraiseDate { get; set; }
        public string PraiseContents { get; set; }
    }

    public class AdviceLike
    {
        public int ID { get; set; }
        public int AdviceNumber { get; set; }
        public int Like { get; set; }
    }
}
