using System.ComponentModel;
using System.Windows;
using UINotifier.Models;
using UINotifier.ViewModels;

namespace LanroVio
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Tab_Click(object sender, RoutedEventArgs e)
        {
            ((MainViewModel)DataContext).SelectTab((Tabs)((FrameworkElement)sender).Tag, true);
        }

        /// <summary>
        /// Closing only hides the window; the tray icon opens it again.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            e.Cancel = true;
            Hide();
        }
    }
}
