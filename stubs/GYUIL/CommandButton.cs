// Stand-in for the GYUIL control library's CommandButton, the window's close button.
// A plain WPF button with a visible face that raises ClickEvent on each click.
using System;
using System.Windows.Controls;

namespace GYUIL
{
    public class CommandButton : Button
    {
        public delegate void ClickEventHandler(object sender, EventArgs e);

        public new event ClickEventHandler ClickEvent;

        public CommandButton()
        {
            Content = "X";
            Width = 24;
            Height = 24;
        }

        protected override void OnClick()
        {
            base.OnClick();
            if (ClickEvent != null)
                ClickEvent(this, EventArgs.Empty);
        }
    }
}
