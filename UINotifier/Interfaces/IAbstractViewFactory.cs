/*
 * Declares one creation method per view, each returning that view's interface, so callers get
 * views without naming concrete classes.
 */
using UINotifier.Models;

namespace UINotifier.Interfaces
{
    public interface IAbstractViewFactory
    {
        IAdviceSettings ViewAdviceSettings();
        ILicenseInfo ViewLicenseInfo();
        IConfigSearch ViewConfigSearch();
        IHideList ViewHideList();
        IRecentAdvice ViewRecentAdvice();
        IReport ViewReport();
        ITop ViewTop();
        ILitLiveCharts ViewLiveCharts();
        IVoiceSettings ViewVoiceSettings();
        IKeyMap ViewKeyMap();
        IDev ViewDev();
    }
}
