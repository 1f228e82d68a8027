// Stand-in for the MaterialDesignThemes package, which is not served here; it holds only the
// members this project calls.
namespace MaterialDesignThemes.Wpf
{
    /// <summary>
    /// The project names no single kind; it only lists all names (PackIconKindListView), so a
    /// handful of values is enough.
    /// </summary>
    public enum PackIconKind
    {
        Home,
        Settings,
        Information,
        Bookmark,
        Close
    }
}
