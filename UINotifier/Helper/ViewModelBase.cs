using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using XMLConfig;

namespace UINotifier.Helper
{
    /// <summary>
    /// Base of the view models: change notification for bindings, the commands' CanExecute, and
    /// the icons of the applications that Config.xml names.
    /// </summary>
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The commands of the view models can always run.
        /// </summary>
        public bool CanExecute => true;

        /// <summary>
        /// The icon of the file that Config.xml's AppIcon entry for the app names, or null when
        /// there is no entry or no such file.
        /// </summary>
        protected ImageSource ExtractAppIcon(string appName)
        {
            var appIcon = XMLParser.GetInstance.XMLConfigs.AppIcons?.Find(a => a.Name == appName);
            if (appIcon == null || !File.Exists(appIcon.Path))
            {
                return null;
            }
            using (var icon = Icon.ExtractAssociatedIcon(appIcon.Path))
            {
                return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
        }
    }
}
