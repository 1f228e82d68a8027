namespace Logger.Model
{
    //for changing keys we need detailed list category for saving in file for dictionary. 
    public enum Category
    {
        /// <summary>
        /// Order sets the underlying values, so reordering changes any stored numbers.
        /// </summary>
        Main,
        Keyboard,
        Rename,
        WindowSetting,
        Shortcut,
        FunctionKeys,
        WindowStartup
    }
}
