// Stand-in for the MaterialDesignThemes package, which is not served here; it holds only the
// members this project calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// Holds window content and shows dialogs modally over the window it stands in. While loaded it
    /// is registered under its Identifier, which Show and IsDialogOpen look up.
    /// </summary>
    public class DialogHost : ContentControl
    {
        public static readonly DependencyProperty IdentifierProperty =
            DependencyProperty.Register(nameof(Identifier), typeof(object), typeof(DialogHost));

        private static readonly Dictionary<object, DialogHost> _loadedHosts = new Dictionary<object, DialogHost>();

        private Window _openDialog;

        public DialogHost()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        public object Identifier
        {
            get { return GetValue(IdentifierProperty); }
            set { SetValue(IdentifierProperty, value); }
        }

        /// <summary>
        /// Shows the content in a modal window owned by the window that holds the DialogHost
        /// registered under dialogIdentifier. The task completes when that window closes, with the
        /// window's DialogResult (false when closed with its close button).
        /// </summary>
        public static Task<object> Show(object content, object dialogIdentifier)
        {
            DialogHost host = FindHost(dialogIdentifier);
            if (host == null)
            {
                throw new InvalidOperationException($"No loaded DialogHost has the identifier \"{dialogIdentifier}\".");
            }
            if (host._openDialog != null)
            {
                throw new InvalidOperationException($"A dialog is already open on \"{dialogIdentifier}\".");
            }

            Window owner = Window.GetWindow(host);
            var dialog = new Window
            {
                Content = content,
                Owner = owner,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                SizeToContent = SizeToContent.WidthAndHeight,
                ShowInTaskbar = false
            };

            // Content without a size of its own (a WrapPanel, for one) would otherwise grow the
            // window past the owner.
            if (owner != null)
            {
                dialog.MaxWidth = owner.ActualWidth;
                dialog.MaxHeight = owner.ActualHeight;
            }

            host._openDialog = dialog;
            bool? result;
            try
            {
                result = dialog.ShowDialog();
            }
            finally
            {
                host._openDialog = null;
            }
            return Task.FromResult<object>(result);
        }

        /// <summary>
        /// False also when no loaded DialogHost has that identifier.
        /// </summary>
        public static bool IsDialogOpen(object dialogIdentifier)
        {
            DialogHost host = FindHost(dialogIdentifier);
            return host != null && host._openDialog != null;
        }

        private static DialogHost FindHost(object dialogIdentifier)
        {
            if (dialogIdentifier == null)
            {
                return null;
            }
            _loadedHosts.TryGetValue(dialogIdentifier, out DialogHost host);
            return host;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (Identifier != null)
            {
                _loadedHosts[Identifier] = this;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (Identifier != null && FindHost(Identifier) == this)
            {
                _loadedHosts.Remove(Identifier);
            }
        }
    }
}
