using System.Drawing;

namespace UINotifier.Properties
{
    /// <summary>
    /// The tray icons, embedded from the Resources folder.
    /// </summary>
    internal static class Resources
    {
        internal static Icon icon1 => Load("icon1");
        internal static Icon icon2 => Load("icon2");
        internal static Icon icon3 => Load("icon3");
        internal static Icon icon4 => Load("icon4");
        internal static Icon icon5 => Load("icon5");
        internal static Icon icon5_plus => Load("icon5_plus");
        internal static Icon belrorix_default => Load("belrorix_default");

        /// <summary>
        /// Each property read builds a new Icon. The name must match an embedded .ico under
        /// UINotifier.Resources, or GetManifestResourceStream gives null.
        /// </summary>
        private static Icon Load(string name)
        {
            return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("UINotifier.Resources." + name + ".ico"));
        }
    }
}
