// Stand-in for the LiveCharts package, which is not served here; it holds only the members this
// project calls.
using System.Collections.ObjectModel;
using LiveCharts.Wpf;

namespace LiveCharts
{
    /// <summary>
    /// The series one chart shows. The project only puts column series in it.
    /// </summary>
    public class SeriesCollection : ObservableCollection<ColumnSeries>
    {
    }
}
