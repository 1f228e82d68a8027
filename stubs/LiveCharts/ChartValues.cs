// Stand-in for the LiveCharts package, which is not served here; it holds only the members this
// project calls.
using System.Collections.ObjectModel;

namespace LiveCharts
{
    /// <summary>
    /// The values of one series, in plotting order.
    /// </summary>
    public class ChartValues<T> : ObservableCollection<T>
    {
    }
}
