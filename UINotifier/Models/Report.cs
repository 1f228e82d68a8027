/*
 * One report row for an operation: its count and time with matching maxima and text forms, its
 * shortcuts, the owning application with its icon, and a selection flag. It holds no logic.
 */
using System.Windows.Media;
namespace UINotifier.Models
{
    public class Report
    {
        public string Operation { get; set; }
        
        public int NumTimes { get; set; }
        public int NumMaximum { get; set; }
        public int OperationTime { get; set; }
        public int TimeMaximum { get; set; }
        public string TBNumTimes { get; set; }
        public string TBOperationTime { get; set; }

        public string Shortcuts { get; set; }

        public string AppName { get; set; }
        public string AppPath { get; set; }
        public ImageSource Icons { get; set; }
        public int Number { get; set; }

        public bool IsChecked { get; set; }

    }
}
