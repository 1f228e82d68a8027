// Stand-in for the LiveCharts.Wpf package, which is not served here; it holds only the members
// this project calls.
using System.Windows;
using System.Windows.Controls;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// A chart placeholder: it keeps its series and its layout size but draws nothing.
    /// </summary>
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart));

        public SeriesCollection Series
        {
            get { return (SeriesCollection)GetValue(SeriesProperty); }
            set { SetValue(SeriesProperty, value); }
        }
    }
}
