using UINotifier.Helper;
using UINotifier.Interfaces;

namespace UINotifier.ViewModels
{
    public class HideListViewModel : ViewModelBase, IHideList
    {
        public HideListViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// This overload does not call Initialize, unlike the parameterless constructor.
        /// </summary>
        public HideListViewModel(bool isMenuClick) { }

        public void Initialize()
        {
        }
    }
}
