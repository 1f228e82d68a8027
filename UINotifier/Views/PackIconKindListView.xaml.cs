/*
 * Fills a panel with one tile per PackIconKind name, each tile a 50-pixel icon above its name in a
 * column 140 wide. Every tile is queued on its own at Background priority, so the constructor
 * returns at once and the list fills in while the UI stays responsive.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MaterialDesignThemes.Wpf;

namespace UINotifier.Views
{
    /// <summary>
    /// PackIconKindListView.xaml の相互作用ロジック
    /// </summary>
    public partial class PackIconKindListView : UserControl
    {
        public PackIconKindListView()
        {
            InitializeComponent();
            string[] names = Enum.GetNames(typeof(PackIconKind));
            for (int i = 0; i < names.Length; i++)
            {
                // Copying the name inside the loop body gives each queued lambda its own value
                // instead of the shared index.
                string name = names[i];
                _ = Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    StackPanel sp = new StackPanel();
                    sp.Margin = new Thickness(10);
                    sp.Width = 140;

                    Enum.TryParse(name, out PackIconKind packIconKind);
                    PackIcon packIcon = new PackIcon();
                    packIcon.Kind = packIconKind;
                    packIcon.HorizontalAlignment = HorizontalAlignment.Center;
                    packIcon.VerticalAlignment = VerticalAlignment.Center;
                    packIcon.Width = 50;
                    packIcon.Height = 50;

                    sp.Children.Add(packIcon);


                    TextBlock textName = new TextBlock { Text = name };
                    sp.Children.Add(textName);
                    IconListPanel.Children.Add(sp);

                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }
    }
}
