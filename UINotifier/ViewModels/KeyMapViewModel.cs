/*
 * Keeps no data: the default constructor runs Initialize, which is empty, and the flag constructor
 * does nothing.
 */
using UINotifier.Helper;
using UINotifier.Interfaces;

namespace UINotifier.ViewModels
{
    public class KeyMapViewModel : ViewModelBase, IKeyMap
    {
        public KeyMapViewModel()
        {
            Initialize();
        }

        public KeyMapViewModel(bool isMenuClick) { }

        public void Initialize()
        {
        }
    }
}
