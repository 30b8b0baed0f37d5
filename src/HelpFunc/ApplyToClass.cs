using System.Windows.Media;

namespace Run.HelpFunc
{
    public class ApplyToClass
    {
        public string fullname { get; set; }
        public string name { get; set; }
        public string add { get; set; }
        public ImageSource icon { get; set; }
        /// <summary>
        /// a is fullname and b is name. add always starts as "1".
        /// </summary>
        public ApplyToClass(string a, string b, ImageSource s)
        {
            fullname = a;
            name = b;
            icon = s;
            add = "1";
        }
    }
    
}
