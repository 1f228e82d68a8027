/*
 * Shows a web page in a WebView2 control inside a dialog 100 units smaller than the main window in
 * each direction, with a zoom slider whose value is saved to AppSetting. A progress bar stays
 * visible until navigation completes, and the control is disposed when the dialog unloads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ObnoVan;
using Microsoft.Web.WebView2.Core;

namespace UINotifier.Views
{
    /// <summary>
    /// RecentAdviceModalDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RecentAdviceModalDialog : UserControl
    {
        #region Field
        private bool _isInitialize = false;
        private AppSetting _appSetting = AppSetting.GetInstance;
        #endregion
        public string URL
        {
            // Setting URL starts navigation. A string that is not an absolute URI makes new Uri
            // throw.
            set { webView.Source = new Uri(value); }
        }

        public RecentAdviceModalDialog()
        {
            // The flag is raised before InitializeComponent so that slider changes fired while the
            // XAML loads and while the saved zoom is restored are not written back to the setting.
            _isInitialize = true;
            InitializeComponent();

            Height = Application.Current.MainWindow.Height - 100;
            Width = Application.Current.MainWindow.Width - 100;
            sliderZoom.Value = _appSetting.AppValues.SliderZoomValue;
            _isInitialize = false;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            DisposeWebView();
        }

        private void webView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            progressBar.Visibility = Visibility.Hidden;
            webView.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// WebViewを解放する
        /// </summary>
        public void DisposeWebView()
        {
            try
            {
                // Clearing the field after Dispose lets a later call return here instead of
                // disposing twice.
                if (webView == null)
                {
                    return;
                }
                webView.Dispose();
                webView = null;
            }
            catch
            {
                //IGNORE
            }
        }

        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Each click moves the slider by 0.2 within its range, and sliderZoom_ValueChanged
            // saves the new value.
            sliderZoom.Value += 0.2;
        }
        private void btnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            sliderZoom.Value -= 0.2;
        }
        private void sliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_isInitialize)
            {
                return;
            }
            _appSetting.AppValues.SliderZoomValue = ((Slider)sender).Value;
        }
    }
}
