using System.Windows.Controls;
using System.Windows.Media.Effects;
using SyleLio;
using SyleLio.Interface;

namespace UINotifier.Views
{
    /// <summary>
    /// ConfigSearchView.xaml の相互作用ロジック
    /// </summary>
    public partial class ConfigSearchView : UserControl
    {
        #region Field
        private static readonly IAppAuthentication _auth = AppAuthentication.GetInstance;
        #endregion

        public ConfigSearchView()
        {
            InitializeComponent();
            // In free mode, after the trial, the whole search grid is disabled and blurred with radius 10, so
            // it stays visible but takes no input.
            if (_auth.AppAuthMode == AppAuthentication.AuthMode.Free)
            {
                GridConfigSearch.IsEnabled = false;
                var myBlurEffect = new BlurEffect
                {
                    Radius = 10
                };
                GridConfigSearch.Effect = myBlurEffect;
            }
        }

    }
}
