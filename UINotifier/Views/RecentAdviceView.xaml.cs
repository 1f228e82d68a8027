using ObnoVan;
using SyleLio;
using SyleLio.Interface;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using UINotifier.Models;

namespace UINotifier.Views
{
    /// <summary>
    /// RecentAdviceView.xaml の相互作用ロジック
    /// </summary>
    public partial class RecentAdviceView : UserControl
    {
        private AppSetting _appSetting = AppSetting.GetInstance;
        private static readonly IAppAuthentication _auth = AppAuthentication.GetInstance;

        public RecentAdviceView()
        {
            InitializeComponent();

            // In free mode, after the trial, the grid stays visible but is disabled and blurred. The mode is
            // read once, at construction, so a later mode change does not update this view.
            if (_auth.AppAuthMode == AppAuthentication.AuthMode.Free)
            {
                // UI制御
                GridRecentAdvice.IsEnabled = false;
                GridRecentAdvice.Effect = new BlurEffect()
                {
                    Radius = 10
                };
            }
        }

        private void Border_QueryCursor(object sender, QueryCursorEventArgs e)
        {
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before the button is checked, so the recommendation tab is
            // selected automatically only on the first load after the flag is set.
            if (_appSetting.AppValues.ShowRecommendation)
            {
                _appSetting.AppValues.ShowRecommendation = false;
                btnRecommendation.IsChecked = true;
            }
        }
    }
}
