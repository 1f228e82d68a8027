/*
 * Data for voice command lists grouped by application. Each VoiceGroup holds its own Visibility
 * values for the name and icon, plus a collection of Voice entries.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;

namespace UINotifier.Models
{
    public class VoiceGroup
    {
        public string AppName { get; set; }
        public BitmapImage AppIcon { get; set; }
        public Visibility AppNameVisibility { get; set; }
        public Visibility AppIconVisibility { get; set; }
        public ObservableCollection<Voice> VoiceList { get; set; }
    }
    public class Voice
    {
        public string Name { get; set; }
        public string Display { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Voice.Group and Voice.Keys are separate types from the same-named classes nested in
        /// AppAdvice, so they cannot be mixed.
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
