/*
 * Builds the dashboard figures for three monthly bar charts with gauges: the current calendar
 * month and the two months before it. Initialize loads every DashboardReport row once, and
 * MapBarCharts sorts the rows into one list per month. From those lists GraphMaximumSetting sets
 * each axis top, GaugeSetting sets the percentage change and time saved, and getChartColumnsValue
 * builds one value per day for the before and improved series. The month bounds must be set before
 * the lists are filled, and the lists must be filled before any later step reads them; the
 * properties only expose values computed there.
 */
using AdviceManagement.Helpers;
using AdviceManagement.Interfaces;
using AdviceManagement.Models;
using LiveCharts;
using LiveCharts.Wpf;
using Logger;
using Logger.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using UINotifier.Helper;
using UINotifier.Interfaces;
using UINotifier.Models;

namespace UINotifier.ViewModels
{
    public class TopViewModel : ViewModelBase, ITop
    {
        private static readonly ILitLogger _logger = LitLogger.GetInstance;
        private IDataAccess _dataAccess = DataAccessLayer.Instance;
        private DateTime _today;

        private DateTime _startDate;
        private DateTime _endDate;
        private DateTime _startDate2;
        private DateTime _endDate2;
        private DateTime _startDate3;
        private DateTime _endDate3;
        /// <summary>
        /// Axis top used when a month has no rows; GraphMaximumSetting sets the same 20 again in
        /// that case.
        /// </summary>
        private int _graphMax1 = 20;
        private int _graphMax2 = 20;
        private int _graphMax3 = 20;
        private int _gaugeVal1;
        private int _gaugeVal2;
        private int _gaugeVal3;
        private string _dateRange;
        private string _dateRange2;
        private string _dateRange3;
        private string _reductionTime1 = string.Empty;
        private string _reductionTime2 = string.Empty;
        private string _reductionTime3 = string.Empty;
        /// <summary>
        /// All rows from SelectDashboard; stays empty if the query throws, which leaves all three
        /// charts empty.
        /// </summary>
        private List<DashboardReport> _report = new List<DashboardReport>();
        /// <summary>
        /// Rows for the current month, the month before and two months before, in that order;
        /// filled only by MapBarCharts.
        /// </summary>
        private List<DashboardReport> _barChart1 = new List<DashboardReport>();
        private List<DashboardReport> _barChart2 = new List<DashboardReport>();
        private List<DashboardReport> _barChart3 = new List<DashboardReport>();

        public SeriesCollection SeriesCollection { get; set; }
        public SeriesCollection SeriesCollection2 { get; set; }
        public SeriesCollection SeriesCollection3 { get; set; }
        public string[] Labels { get; set; }
        public Func<double, string> Formatter { get; set; }
        public Func<double, string> GaugeFormatter { get; set; }
        public string DateRange { get => _dateRange; }
        public string DateRange2 { get => _dateRange2; }
        public string DateRange3 { get => _dateRange3; }
        public int GraphMax1 { get => _graphMax1; }
        public int GraphMax2 { get => _graphMax2; }
        public int GraphMax3 { get => _graphMax3; }
        public int GaugeVal1 { get => _gaugeVal1; }
        public int GaugeVal2 { get => _gaugeVal2; }
        public int GaugeVal3 { get => _gaugeVal3; }
        public string ReductionTime1 { get => _reductionTime1; }
        public string ReductionTime2 { get => _reductionTime2; }
        public string ReductionTime3 { get => _reductionTime3; }

        public string BeforeLegend => Constants.BeforeLegend;
        public string AfterLegend => Constants.AfterLegend;

        public TopViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// Runs no setup: the series collections and labels stay null, the dates stay at their
        /// defaults and the reduction texts stay empty until Initialize is called.
        /// </summary>
        public TopViewModel(bool isMenuClick)
        {

        }

        public void Initialize()
        {
            _today = DateTime.Now;

            // If now falls in month M, this is midnight on the 1st of M. The end is one second
            // before the next 1st, that is, 23:59:59 on the last day of M.
            _startDate = new DateTime(_today.Year, _today.Month, 1);
            _endDate = _startDate.AddMonths(1).AddSeconds(-1);

            // graph 2
            _startDate2 = _startDate.AddMonths(-1);
            _endDate2 = _startDate2.AddMonths(1).AddSeconds(-1);

            // graph 3
            _startDate3 = _startDate.AddMonths(-2);
            _endDate3 = _startDate3.AddMonths(1).AddSeconds(-1);

            // Year followed by 年 and month followed by 月, with no zero padding on the month.
            _dateRange = $"{_startDate.Year}年{_startDate.Month}月";
            _dateRange2 = $"{_startDate2.Year}年{_startDate2.Month}月";
            _dateRange3 = $"{_startDate3.Year}年{_startDate3.Month}月";

            // A failed query is only logged with its stack trace; the view then shows empty
            // charts, axis tops of 20, zero gauges and "-00分00秒".
            try { _report = _dataAccess.SelectDashboard(); }
            catch (Exception ex) { _logger.AddToDebugLogFile($"{ex.Message}\n{ex.StackTrace}"); }

            // MapBarCharts must run first because the next two calls read the lists it fills.
            MapBarCharts();
            GraphMaximumSetting();
            GaugeSetting();

            // Each chart pairs the daily OperationTime series with the daily ImpOperationTime
            // series from the same month list.
            SeriesCollection = new SeriesCollection
            {
                new ColumnSeries
                {
                    Title = "改善前",
                    Values = getChartColumnsValue(1,false),
                    SharesPosition = false,
                    Fill = new SolidColorBrush(Color.FromRgb(231,239,248))
                },
                new ColumnSeries
                {
                    Title = "改善",
                    Values = getChartColumnsValue(1,true),
                    SharesPosition = false,
                    Fill = new SolidColorBrush(Color.FromRgb(169,179,252))
                }
            };
            SeriesCollection2 = new SeriesCollection
            {
                new ColumnSeries
                {
                    Title = "改善前",
                    Values = getChartColumnsValue(2,false),
                    SharesPosition = false,
                    Fill = new SolidColorBrush(Color.FromRgb(231,239,248))
                },
                new ColumnSeries
                {
                    Title = "改善",
                    Values = getChartColumnsValue(2,true),
                    SharesPosition = false,
                    Fill = new SolidColorBrush(Color.FromRgb(169,179,252))
                }
            };
            SeriesCollection3 = new SeriesCollection
            {
                new ColumnSeries
                {
                    Title = "改善前",
                    Values = getChartColumnsValue(3,false),
                    SharesPosition = false,
                    Fill = new SolidColorBrush(Color.FromRgb(231,239,248))
                },
                new ColumnSeries
                {
                    Title = "改善",
                    Values = getChartColumnsValue(3,true),
                    SharesPosition = false,
                    Fill = new SolidColorBrush(Color.FromRgb(169,179,252))
                }
            };

            // Always 31 labels, so a shorter month yields fewer values per series than there are
            // labels.
            Labels = new string[31];
            for (var i = 0; i < 31; i++)
            {
                Labels[i] = (i + 1).ToString();
            }

            // Chart values are seconds, so the axis shows them with an " s" suffix; the gauge
            // shows a percentage.
            Formatter = value => value.ToString() + " s";
            GaugeFormatter = value => value.ToString() + " %";
        }

        private void GraphMaximumSetting()
        {
            // The axis top is the largest daily OperationTime in the month; ImpOperationTime is
            // not considered here.
            if (_barChart1.Count > 0)
            {
                _graphMax1 = _barChart1.Max(c => c.OperationTime);
            }
            else
            {
                _graphMax1 = 20;
            }

            if (_barChart2.Count > 0)
            {
                _graphMax2 = _barChart2.Max(c => c.OperationTime);
            }
            else
            {
                _graphMax2 = 20;
            }

            if (_barChart3.Count > 0)
            {
                _graphMax3 = _barChart3.Max(c => c.OperationTime);
            }
            else
            {
                _graphMax3 = 20;
            }
        }

        private void GaugeSetting()
        {
            int diff1 = 0;
            int diff2 = 0;
            int diff3 = 0;

            // The sum check keeps the division from running with a zero divisor. Example:
            // OperationTime sum 200 and ImpOperationTime sum 150 give 150/200*100 = 75, minus 100
            // = -25, and diff1 = 50. The cast truncates, so 66.67 becomes 66 and the gauge shows
            // -34.
            if (_barChart1.Count > 0 && _barChart1.Sum(c => c.OperationTime) > 0)
            {
                _gaugeVal1 = (int)(((double)_barChart1.Sum(c => c.ImpOperationTime) / (double)_barChart1.Sum(c => c.OperationTime)) * 100) - 100;
                // Positive when the improved total is shorter; ConvTime then prefixes it with "-".
                diff1 = _barChart1.Sum(c => c.OperationTime) - _barChart1.Sum(c => c.ImpOperationTime);
            }
            else
            {
                _gaugeVal1 = 0;
            }

            if (_barChart2.Count > 0 && _barChart2.Sum(c => c.OperationTime) > 0)
            {
                _gaugeVal2 = (int)(((double)_barChart2.Sum(c => c.ImpOperationTime) / (double)_barChart2.Sum(c => c.OperationTime)) * 100) - 100;
                diff2 = _barChart2.Sum(c => c.OperationTime) - _barChart2.Sum(c => c.ImpOperationTime);
            }
            else
            {
                _gaugeVal2 = 0;
            }

            if (_barChart3.Count > 0 && _barChart3.Sum(c => c.OperationTime) > 0)
            {
                _gaugeVal3 = (int)(((double)_barChart3.Sum(c => c.ImpOperationTime) / (double)_barChart3.Sum(c => c.OperationTime)) * 100) - 100;
                diff3 = _barChart3.Sum(c => c.OperationTime) - _barChart3.Sum(c => c.ImpOperationTime);
            }
            else
            {
                _gaugeVal3 = 0;
            }

            // This formats a number of seconds, so 125 gives "-02分05秒" and -125, a month that took
            // longer, gives "+02分05秒". PadLeft only pads, so 100 minutes or more shows three
            // digits. A month with no data passes 0 and shows "-00分00秒".
            Func<int, string> ConvTime = (reductionTime) =>
            {
                int min = Math.Abs(reductionTime) / 60;
                int sec = Math.Abs(reductionTime) % 60;
                return $"{(reductionTime < 0 ? "+" : "-")}{min.ToString().PadLeft(2, '0')}分{sec.ToString().PadLeft(2, '0')}秒";
            };

            _reductionTime1 = ConvTime(diff1);
            _reductionTime2 = ConvTime(diff2);
            _reductionTime3 = ConvTime(diff3);
        }

        private void MapBarCharts()
        {
            // Each row goes to the first month whose range contains it, and rows outside all three
            // months are dropped; return inside the lambda only moves on to the next row.
            _report.ForEach(x =>
            {
                if (_startDate <= x.OperationDate && x.OperationDate <= _endDate)
                {
                    _barChart1.Add(x);
                    return;
                }
                if (_startDate2 <= x.OperationDate && x.OperationDate <= _endDate2)
                {
                    _barChart2.Add(x);
                    return;
                }
                if (_startDate3 <= x.OperationDate && x.OperationDate <= _endDate3)
                {
                    _barChart3.Add(x);
                    return;
                }
            });
        }

        /// <summary>
        /// chartNum 1 to 3 picks the month; any other value falls to default and uses the current
        /// month. improveVal picks ImpOperationTime over OperationTime.
        /// </summary>
        private ChartValues<double> getChartColumnsValue(int chartNum, bool improveVal)
        {
            DateTime startDate;
            DateTime endDate;
            List<DashboardReport> barChart;

            switch (chartNum)
            {
                case 1:
                default:
                    startDate = _startDate;
                    endDate = _endDate;
                    barChart = _barChart1;
                    break;
                case 2:
                    startDate = _startDate2;
                    endDate = _endDate2;
                    barChart = _barChart2;
                    break;
                case 3:
                    startDate = _startDate3;
                    endDate = _endDate3;
                    barChart = _barChart3;
                    break;
            }

            var values = new ChartValues<double>();

            // A month with no rows returns no values at all rather than a run of zeros.
            if (barChart.Any())
            {
                var chkDate = startDate;

                // Comparing only the Date parts includes the last day even though endDate is
                // 23:59:59, so a 30-day month gives 30 values.
                while (chkDate.Date <= endDate.Date)
                {
                    if (improveVal)
                    {
                        // Find returns the first row dated that day, so if several rows share a
                        // day only the first is charted.
                        DashboardReport dayReport = barChart.Find(r => r.OperationDate.Date.Equals(chkDate.Date));

                        if (dayReport != null)
                        {
                            values.Add(dayReport.ImpOperationTime);
                        }
                        else
                        {
                            // Days without a row get 0, so each value's index stays aligned with
                            // its day label.
                            values.Add(0);
                        }
                    }
                    else
                    {
                        DashboardReport dayReport = barChart.Find(r => r.OperationDate.Date.Equals(chkDate.Date));

                        if (dayReport != null)
                        {
                            values.Add(dayReport.OperationTime);
                        }
                        else
                        {
                            values.Add(0);
                        }
                    }

                    chkDate = chkDate.AddDays(1);
                }
            }

            return values;
        }
    }
}
