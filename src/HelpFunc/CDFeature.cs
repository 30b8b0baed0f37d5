/*
 * Plain data holders. CDShowString pairs a delay with a text, and CDFeature groups a key
 * combination with an hours, minutes and seconds time and its display strings. Neither type has
 * behaviour beyond setting starting values.
 */
namespace Run.HelpFunc
{
    public class CDShowString
    {
        public int delay;
        public string showString;
        public CDShowString()
        {
            // Delay starts at 0 and the text starts empty, so an unset instance shows nothing.
            delay = 0;
            showString = "";
        }

    }

    public class CDFeature
    {
        public GKeyEventArgs key { get; set; }

        public int hours { get; set; }
        public int mins { get; set; }
        public int secs { get; set; }
        public string showTime { get; set; }
        public string inform { get; set; }
        public string keyString { get; set; }
        public string add { get; set; }

        /// <summary>
        /// Times start at 0 and strings empty. key stays null until set, and add starts as "1".
        /// </summary>
        public CDFeature()
        {
            hours = 0;
            mins = 0;
            secs = 0;
            showTime = "";
            inform = "";
            keyString = "";
            add = "1";
        }

    }
    
}
