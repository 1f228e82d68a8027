/*
 * Only Operation and Shortcut are written to the list log.
 */
namespace Logger.Model
{
    public class MyListFile
    {
        public string Application { get; set; }
        public string Shortcut { get; set; }
        public string Operation { get; set; }
    }
}
