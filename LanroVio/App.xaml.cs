using System.Linq;
using System.Windows;
using BelrorixVoice;
using SyleLio;
using UINotifier;
using UINotifier.Models;
using UINotifier.ViewModels;
using XMLConfig;

namespace LanroVio
{
    /// <summary>
    /// The program's start: updates, then the main window, the configuration, the licence check,
    /// the tray icon, the tutorial and voice commands. The program lives in the tray and ends by
    /// the tray menu's exit.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            log4net.Config.XmlConfigurator.Configure();

            var updater = new BelrorixUpdater();
            updater.CleanStartUp();
            updater.ExecuteConfig();
            // The newer copy has been started and takes over.
            if (updater.Execute())
            {
                Shutdown();
                return;
            }

            // The MainViewModel loads the Constants, which the window's buttons show; the window
            // must be MainWindow before Notify or ToastNotifier is first used.
            var viewModel = new MainViewModel();
            var window = new MainWindow { DataContext = viewModel };
            MainWindow = window;

            XMLParser.GetInstance.OpenXMLConfig(Constants.ConfigXML);
            AppAuthentication.GetInstance.AuthenticationWeb();
            Notify.GetInstance.DisplayTrayIcon(window);
            Exit += (s, args) => Notify.GetInstance.DisposeIcon();

            var userConfig = UserXMLParser.GetInstance;
            userConfig.OpenXMLConfig(Constants.UserConfigXML);
            if (!(userConfig.XMLConfigs.UserSettings.Any() && userConfig.XMLConfigs.UserSettings[0].TutorialAnimation == "True"))
            {
                new TutorialWindow().Show();
            }

            BelrorixVoiceMain.GetInstance.StartOrStop();
        }
    }
}
