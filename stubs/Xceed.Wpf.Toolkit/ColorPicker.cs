// Stand-in for the Xceed WPF toolkit's ColorPicker: a drop-down of colour swatches, the named
// WPF colours plus any colour that is set from code.
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit
{
    public enum ColorMode
    {
        ColorCanvas
    }

    public class ColorPicker : ComboBox
    {
        /// <summary>
        /// These three settings change nothing in this stub. In Xceed's ColorPicker they choose the
        /// canvas view and show the alpha control and the advanced button.
        /// </summary>
        public ColorMode ColorMode { get; set; }
        public bool UsingAlphaChannel { get; set; }
        public bool ShowAdvancedButton { get; set; }

        public ColorPicker()
        {
            FrameworkElementFactory swatch = new FrameworkElementFactory(typeof(Rectangle));
            swatch.SetValue(FrameworkElement.WidthProperty, 60.0);
            swatch.SetValue(FrameworkElement.HeightProperty, 14.0);
            swatch.SetBinding(Shape.FillProperty, new Binding());
            ItemTemplate = new DataTemplate { VisualTree = swatch };

            foreach (PropertyInfo p in typeof(Colors).GetProperties())
                Items.Add(new SolidColorBrush((Color)p.GetValue(null, null)));
        }

        public Color SelectedColor
        {
            get { return SelectedItem is SolidColorBrush brush ? brush.Color : default(Color); }
            set
            {
                foreach (SolidColorBrush brush in Items)
                {
                    if (brush.Color == value)
                    {
                        SelectedItem = brush;
                        return;
                    }
                }
                SelectedIndex = Items.Add(new SolidColorBrush(value));
            }
        }
    }
}
