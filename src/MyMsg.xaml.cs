/*
 * Small message window with up to two buttons. The int constructor picks a fixed text by code.
 * Codes up to 100 get Yes/No and codes above 100 get a single OK, and an unlisted code leaves the
 * text empty. SetMsgType shows a custom text, with 1 meaning Yes/No. Button_Click stores 1 for
 * Btn1 and 0 for any other button, then closes the window, and GetRetValue returns that stored
 * choice afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Run
{
    /// <summary>
    /// MyMsg.xaml 的互動邏輯
    /// </summary>
    public partial class MyMsg : Window
    {
        /// <summary>
        /// Stays 0 if the window closes without a button click, which reads the same as No or OK.
        /// </summary>
        int retValue = 0;
        public MyMsg()
        {
            InitializeComponent();
            textMsg.Text = "For the best user exprience 3D OSD. \r\nPlease close SmartHUD first.";
        }        
        public MyMsg(int type)
        {
            InitializeComponent();
            string buf = "";
            switch(type)
            {
                case 1:
                    buf = "For the best user exprience 3D OSD will need to close SmartHUD. \r\nDo you want to close SmartHUD?";
                break;
                case 101:
                    buf = "Load easy get information failure!!!";
                break;
                case 102:
                    buf = "Load Gfx information failure!!!";
                break;
                case 103:
                    buf = "Graphics card is not found.";
                break;
                case 104:
                    buf = "Time select error!!!";
                break;
                case 105:
                    buf = "Display information error!!!";
                break;
                case 106:
                    buf = "The hotkey is be used!!!";
                break;
                case 107:
                    buf = "Import function OK!!";
                break;
                case 108:
                    buf = "Export function OK!!! ";
                break;
            }

            // Code 1 gives Yes/No. Every code above 100 shows only Btn2 as OK; for example, 106
            // shows the hotkey message with one OK button.
            if (type <= 100)
            {
                Btn2.Content = "No";
                Btn1.Content = "Yes";
                Btn2.Visibility = Visibility.Visible;
                Btn1.Visibility = Visibility.Visible;
            }
            else if (type > 100)
            {
                Btn2.Content = "OK";
                Btn2.Visibility = Visibility.Visible;
            }
            textMsg.Text = buf;
        }
        public void SetMsgType(string Msg,int type)
        {
            textMsg.Text = Msg;
            // Unlike the constructor, only type 1 gives Yes/No here; any other value, such as 50,
            // shows OK.
            if (type == 1)
            {
                Btn2.Content = "No";
                Btn1.Content = "Yes";
                Btn2.Visibility = Visibility.Visible;
                Btn1.Visibility = Visibility.Visible;
            }
            else
            {
                Btn2.Content = "OK";
                Btn2.Visibility = Visibility.Visible;
            }
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {            
            Button btn = sender as Button;
            if (btn.Name.Equals("Btn1"))
            {
                retValue = 1;
            }
            else
            {
                retValue = 0;
            }
            this.Close();
        }
        public int GetRetValue()
        {
            return retValue;
        }
    }
}
