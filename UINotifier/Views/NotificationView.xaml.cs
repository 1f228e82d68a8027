using System.Windows.Controls;
using UINotifier.ViewModels;

namespace UINotifier.Views
{
    /// <summary>
    /// NotificationView.xaml の相互作用ロジック
    /// </summary>
    public partial class NotificationView : UserControl
    {
        public NotificationView(NotificationViewModel viewModel)
        {
            InitializeComponent();
            // The bindings in the XAML resolve against this view model.
            DataContext = viewModel;
        }
    }
}
