/*
 * Event data carrying one WPF key and whether Alt, Ctrl and Shift were held. Mind the constructor
 * order: key, alt, ctrl, shift.
 */
using System;
using System.Windows.Input;

namespace Run.HelpFunc
{
    public class GKeyEventArgs : EventArgs
    {
        public Key key { get; set; }
        public bool alt { get; set; }
        public bool ctrl { get; set; }
        public bool shift { get; set; }

        public GKeyEventArgs(Key k,bool a, bool c, bool s)
        {
            key = k;
            alt = a;
            ctrl = c;
            shift = s;
        }
    }
}
