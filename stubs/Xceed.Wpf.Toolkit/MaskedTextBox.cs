// Stand-in for the Xceed WPF toolkit's MaskedTextBox: a TextBox that refuses typed text which
// does not fit its Mask, where each '0' stands for one required digit.
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
    public class MaskedTextBox : TextBox
    {
        public string Mask { get; set; }
        public char PromptChar { get; set; }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            string text = Text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, e.Text);
            if (Fits(text))
                base.OnPreviewTextInput(e);
            else
                e.Handled = true;
        }

        private bool Fits(string text)
        {
            if (string.IsNullOrEmpty(Mask))
                return true;
            if (text.Length > Mask.Length)
                return false;
            for (int i = 0; i < text.Length; i++)
            {
                if (Mask[i] == '0' && !char.IsDigit(text[i]))
                    return false;
            }
            return true;
        }
    }
}
