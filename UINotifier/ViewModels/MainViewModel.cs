using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using AdviceManagement.Helpers;
using AdviceManagement.Models;
using UINotifier.Helper;
using UINotifier.Models;
using UINotifier.Views;
using XMLConfig;

namespace UINotifier.ViewModels
{
    /// <summary>
    /// DataContext of the main window: loads the Constants, holds the icon cache and the view of
    /// the selected tab.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private object _currentView;

        public MainViewModel()
        {
            new ConfigHandler();
        }

        /// <summary>
        /// Application icons by path plus name, filled by the report and search views.
        /// </summary>
        public Dictionary<string, ImageSource> DicIcon { get; } = new Dictionary<string, ImageSource>();

        /// <summary>
        /// The view of the selected tab.
        /// </summary>
        public object CurrentView
        {
            get => _currentView;
            set
            {
                _currentView = value;
                NotifyPropertyChanged("CurrentView");
            }
        }

        /// <summary>
        /// True until the advice settings have been confirmed (tutorialSettings is True).
        /// </summary>
        public bool IsFirstActivation
        {
            get
            {
                var config = UserXMLParser.GetInstance;
                config.OpenXMLConfig(Constants.UserConfigXML);
                return !(config.XMLConfigs.UserSettings.Any() && config.XMLConfigs.UserSettings[0].TutorialSettings == "True");
            }
        }

        /// <summary>
        /// Shows the view of the tab with a new view model; tabs without a view change nothing. A
        /// menu click on a tab with a menu-click memo (30–39) is recorded in the action log.
        /// </summary>
        public void SelectTab(Tabs tab, bool isMenuClick)
        {
            var actionNumber = 0;
            switch (tab)
            {
                case Tabs.BtnRecAdvice:
                    CurrentView = new RecentAdviceView { DataContext = new RecentAdviceViewModel() };
                    actionNumber = 31;
                    break;
                case Tabs.BtnTop:
                    CurrentView = new TopView { DataContext = new TopViewModel() };
                    break;
                case Tabs.BtnReport:
                    CurrentView = new ReportView { DataContext = new ReportViewModel() };
                    actionNumber = 30;
                    break;
                case Tabs.BtnAdSettings:
                    CurrentView = new AdviceSettingsView { DataContext = new AdviceSettingsViewModel() };
                    actionNumber = 35;
                    break;
                case Tabs.BtnConfigSearch:
                    CurrentView = new ConfigSearchView { DataContext = new ConfigSearchViewModel() };
                    actionNumber = 33;
                    break;
                case Tabs.BtnDev:
                    CurrentView = new DevView { DataContext = new DevViewModel() };
                    break;
            }
            if (isMenuClick && actionNumber != 0)
            {
                DataAccessLayer.Instance.AddToRecOperationAction(new RecOperationAction { ActionNumber = actionNumber });
            }
        }
    }
}
