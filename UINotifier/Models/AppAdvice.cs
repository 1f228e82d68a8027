/*
 * Holds one advice entry for display, pairing plain settable data with read-only properties that
 * derive WPF Visibility values and a background Brush from that data. Each derived property is
 * recomputed on every read, so it reflects the current field values whenever a binding evaluates
 * it.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shell;
using System.Windows.Threading;

namespace UINotifier.Models
{
    public class AppAdvice
    {
        public int ID { get; set; }
        public string IdNumber { get; set; }
        public string MatchAdvice { get; set; }
        public string SubAdvice { get; set; }
        public Visibility SubAdviceVisibility
        {
            get
            {
                // Null and empty both collapse the sub-advice, so it takes no layout space.
                return string.IsNullOrEmpty(SubAdvice) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public string MatchShortcut { get; set; }
        public string AppName { get; set; }
        public string AppPath { get; set; }
        public ImageSource AppIcon { get; set; }
        public DateTime? Date { get; set; }
        public string Comment { get; set; }
        public bool IsBloglink { get; set; }
        /// <summary>
        /// BloglinkVisibilityON and BloglinkVisibilityOFF are always opposite: when IsBloglink is
        /// true, ON is Visible and OFF is Collapsed, and the reverse when it is false.
        /// </summary>
        public Visibility BloglinkVisibilityON
        {
            get
            {
                return (IsBloglink) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        public Visibility BloglinkVisibilityOFF
        {
            get
            {
                return (IsBloglink) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public bool IsHideChecked { get; set; }
        public bool IsLikeChecked { get; set; }
        public bool IsBookmarkChecked { get; set; }
        public int IsRecommendation { get; set; }
        public string AITitle { get; set; }
        public Visibility RecommendationVisibility
        {
            get
            {
                // Only the value 0 collapses; any other value, including a negative one, makes it
                // Visible.
                return (IsRecommendation == 0) ? Visibility.Collapsed : Visibility.Visible;
            }
        }
        public Visibility ShowHideButtonVisibility
        {
            get
            {
                // Hidden rather than Collapsed keeps the button's layout space while a
                // recommendation is shown.
                return (RecommendationVisibility == Visibility.Visible) ? Visibility.Hidden : Visibility.Visible;
            }
        }
        public Brush BackgroundColor
        {
            get
            {
                // A new brush is created on each read: opaque #E2E2E2 (R=G=B=226) when
                // IsRecommendation is 0, Plum otherwise.
                return (IsRecommendation == 0) ? new SolidColorBrush(Draw2MediaColor(System.Drawing.ColorTranslator.FromHtml("#E2E2E2"))) : new SolidColorBrush(System.Windows.Media.Colors.Plum);
            }
        }
        private Color Draw2MediaColor(System.Drawing.Color color)
        {
            // Copies alpha and each color channel unchanged from the System.Drawing color into a
            // WPF color.
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }
        /// <summary>
        /// There are two nesting levels: each Group owns its own ShortcutKeys collection, and each
        /// Keys item holds one string.
        /// </summary>
        public ObservableCollection<Group> ShortcutGroup { get; set; }

        public class Group
        {
            public ObservableCollection<Keys> ShortcutKeys { get; set; }
        }
        public class Keys
        {
            public string ShortcutKey { get; set; }
        }
    }
}
