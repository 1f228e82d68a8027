// Stand-in for the LiveCharts.Wpf package, which is not served here; it holds only the members
// this project calls.
using System.Collections;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// One series of columns. It only keeps its settings; nothing draws them.
    /// </summary>
    public class ColumnSeries
    {
        public string Title { get; set; }

        /// <summary>
        /// The project sets a ChartValues&lt;double&gt;.
        /// </summary>
        public IList Values { get; set; }

        /// <summary>
        /// False lets the columns of the chart's series overlap at the same position.
        /// </summary>
        public bool SharesPosition { get; set; }

        public Brush Fill { get; set; }
    }
}
