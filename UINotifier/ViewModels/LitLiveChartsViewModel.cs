using UINotifier.Helper;
using UINotifier.Interfaces;

namespace UINotifier.ViewModels
{
    public class LitLiveChartsViewModel : ViewModelBase, ILitLiveCharts
    {
        public LitLiveChartsViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// This overload does not call Initialize, unlike the parameterless constructor.
        /// </summary>
        public LitLiveChartsViewModel(bool isMenuClick) { }

        public void Initialize()
        {
        }
    }
}
