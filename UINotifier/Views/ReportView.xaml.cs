using SyleLio;
using SyleLio.Interface;
using System.Windows.Controls;
using System.Windows.Media.Effects;

namespace UINotifier.Views
{
    /// <summary>
    /// ReportView.xaml の相互作用ロジック
    /// </summary>
    public partial class ReportView : UserControl
    {
        private static readonly IAppAuthentication _auth = AppAuthentication.GetInstance;

        public ReportView()
        {
            InitializeComponent();

            // Free mode, after the trial, disables and blurs the whole report grid once, at construction, so
            // the period tabs and sort buttons cannot be used.
            if (_auth.AppAuthMode == AppAuthentication.AuthMode.Free)
            {
                // UI制御
                GridReport.IsEnabled = false;
                GridReport.Effect = new BlurEffect()
                {
                    Radius = 10
                };
            }
        }
    }
}
