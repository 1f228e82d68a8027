using UINotifier.Helper;
using UINotifier.Interfaces;

namespace UINotifier.ViewModels
{
    public class VoiceSettingsViewModel : ViewModelBase, IVoiceSettings
    {
        public VoiceSettingsViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// This overload does not call Initialize, unlike the parameterless constructor.
        /// </summary>
        public VoiceSettingsViewModel(bool isMenuClick) { }

        public void Initialize()
        {
        }
    }
}
