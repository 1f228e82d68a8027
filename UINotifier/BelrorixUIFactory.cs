/*
 * Supplies one view model per screen behind the IAbstractViewFactory interface. Each method builds
 * a new instance on every call, with the constructor flag set to true, so nothing is cached or
 * shared between calls. Callers receive only the interface type, never the concrete class.
 */
using UINotifier.Interfaces;
using UINotifier.ViewModels;
using UINotifier.Views;

namespace UINotifier
{
    public class BelrorixUIFactory : IAbstractViewFactory
    {
        #region Function
        /// <summary>
        /// Every method follows the same pattern. A new screen needs a matching interface method
        /// here and a view model whose constructor accepts the boolean flag.
        /// </summary>
        public IAdviceSettings ViewAdviceSettings()
        {
            return new AdviceSettingsViewModel(true);
        }
        public ILicenseInfo ViewLicenseInfo()
        {
            return new LicenseInfoViewModel(true);
        }
        public IConfigSearch ViewConfigSearch()
        {
            return new ConfigSearchViewModel(true);
        }
        public ILitLiveCharts ViewLiveCharts()
        {
            return new LitLiveChartsViewModel(true);
        }
        public IHideList ViewHideList()
        {
            return new HideListViewModel(true);
        }
        public IRecentAdvice ViewRecentAdvice()
        {
            return new RecentAdviceViewModel(true);
        }
        public IReport ViewReport()
        {
            return new ReportViewModel(true);
        }
        public ITop ViewTop()
        {
            return new TopViewModel(true);
        }
        public IVoiceSettings ViewVoiceSettings()
        {
            return new VoiceSettingsViewModel(true);
        }
        public IKeyMap ViewKeyMap()
        {
            return new KeyMapViewModel(true);
        }
        public IDev ViewDev()
        {
            return new DevViewModel(true);
        }
        #endregion
    }
}
