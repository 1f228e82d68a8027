/*
 * Plain data record of per-date operation time figures and a sent count.
 */
namespace AdviceManagement.Models
{
    using System;

    public class Top
    {
        public int ID { get; set; }
        public DateTime Date { get; set; }
        public int ImpOperationTime { get; set; }
        public int OperationTime { get; set; }
        public int Sent { get; set; }
    }
}
