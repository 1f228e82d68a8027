using System.Windows.Controls;

namespace UINotifier.Views
{
    /// <summary>
    /// AdviceSettingsView.xaml の相互作用ロジック
    /// </summary>
    public partial class AdviceSettingsView : UserControl
    {
        public AdviceSettingsView()
        {
            // Controls named in the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
