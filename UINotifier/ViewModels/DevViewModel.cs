/*
 * Holds no state: the parameterless constructor calls an empty Initialize, and the bool
 * constructor ignores its argument.
 */
using UINotifier.Helper;
using UINotifier.Interfaces;

namespace UINotifier.ViewModels
{
    public class DevViewModel : ViewModelBase, IDev
    {
        public DevViewModel()
        {
            Initialize();
        }

        public DevViewModel(bool isMenuClick) { }

        public void Initialize()
        {
        }
    }
}
