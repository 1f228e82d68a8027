/*
 * Has no fields or logic: constructing it without arguments calls an empty Initialize, while the
 * bool overload ignores its flag.
 */
using UINotifier.Helper;
using UINotifier.Interfaces;

namespace UINotifier.ViewModels
{
    public class PackIconKindListViewModel : ViewModelBase, IPackIconKindList
    {
        public PackIconKindListViewModel()
        {
            Initialize();
        }

        public PackIconKindListViewModel(bool isMenuClick) { }

        public void Initialize()
        {
        }
    }
}
