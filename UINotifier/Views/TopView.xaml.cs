using System.Windows.Controls;

namespace UINotifier.Views
{
    /// <summary>
    /// TopView.xaml の相互作用ロジック
    /// </summary>
    public partial class TopView : UserControl
    {
        public TopView()
        {
            // Controls named in the XAML exist only after this call.
            InitializeComponent();
        }
    }
}
