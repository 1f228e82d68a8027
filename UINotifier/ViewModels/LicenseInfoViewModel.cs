using UINotifier.Helper;
using UINotifier.Interfaces;

namespace UINotifier.ViewModels
{
    public class LicenseInfoViewModel : ViewModelBase, ILicenseInfo
    {
        public LicenseInfoViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// This overload does not call Initialize, unlike the parameterless constructor.
        /// </summary>
        public LicenseInfoViewModel(bool isMenuClick) { }

        public void Initialize()
        {
        }
    }
}
