/*
 * Chooses a themed button image for a WPF multi-binding from two bound values, a state and a color
 * name, plus a converter parameter that names the button set. The parameter selects between the
 * add/minus images ("ApplyTo") and the import/export images ("Profile"); the state picks the image
 * within the set and the color picks one of four variants. The chosen pack URI is loaded into a
 * BitmapImage, and that object is returned even when no URI was chosen. Conversion runs one way
 * only.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Run.HelpFunc
{
    public class MultiBindingToImage : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than two bound values, or a null in either of the first two slots, yields
            // null, so the target gets no image and nothing below runs.
            if (values.Length < 2)
            {
                return null;
            }

            if (values[0] == null)
            {
                return null;
            }
            if (values[1] == null)
            {
                return null;
            }
            string state = values[0].ToString();
            // The parameter is cast directly, so a non-string parameter throws
            // InvalidCastException; a null parameter matches no case and leaves str empty.
            string param = (string)parameter;
            string color = values[1].ToString();
            string str = "";
            BitmapImage bi;

            switch (param)
            {
                case "ApplyTo":
                    // State is compared as text: only "1" picks the minus image, e.g. values {1,
                    // "Red"} give minus_r.png, and any other state, including "0", gives the add
                    // image.
                    if (state == "1")
                    {
                        switch (color)
                        {
                            case "Green":
                                str = @"pack://application:,,,/Img/minus_g.png";
                                break;
                            case "Blue":
                                str = "pack://application:,,,/Img/minus_b.png";
                                break;
                            case "Orange":
                                str = @"pack://application:,,,/Img/minus_o.png";
                                break;
                            case "Red":
                                str = @"pack://application:,,,/Img/minus_r.png";
                                break;
                            // An unknown color such as "Purple" leaves str empty in this and every
                            // other color switch.
                            default:
                                break;
                        }
                    }
                    else
                    {
                        switch (color)
                        {
                            case "Green":
                                str = @"pack://application:,,,/Img/add_g.png";
                                break;
                            case "Blue":
                                str = "pack://application:,,,/Img/add_b.png";
                                break;
                            case "Orange":
                                str = @"pack://application:,,,/Img/add_o.png";
                                break;
                            case "Red":
                                str = @"pack://application:,,,/Img/add_r.png";
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                case "Profile":
                    // Any state other than "ImportBtn" falls to the export images, e.g.
                    // {"ExportBtn", "Blue"} gives pexport_b.png.
                    if (state == "ImportBtn")
                        switch (color)
                        {
                            case "Green":
                                str = @"pack://application:,,,/Img/pimport_g.png";
                                break;
                            case "Blue":
                                str = "pack://application:,,,/Img/pimport_b.png";
                                break;
                            case "Orange":
                                str = @"pack://application:,,,/Img/pimport_o.png";
                                break;
                            case "Red":
                                str = @"pack://application:,,,/Img/pimport_r.png";
                                break;
                            default:
                                break;
                        }
                    else
                    {
                        switch (color)
                        {
                            case "Green":
                                str = @"pack://application:,,,/Img/pexport_g.png";
                                break;
                            case "Blue":
                                str = "pack://application:,,,/Img/pexport_b.png";
                                break;
                            case "Orange":
                                str = @"pack://application:,,,/Img/pexport_o.png";
                                break;
                            case "Red":
                                str = @"pack://application:,,,/Img/pexport_r.png";
                                break;
                            default:
                                break;
                        }
                    }
                    break;
                default:
                    break;
            }

            bi = new System.Windows.Media.Imaging.BitmapImage();
            try
            {
                bi.BeginInit();
                // OnLoad reads the whole image during EndInit, so the bitmap does not keep its
                // source open afterwards.
                bi.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                // With str still empty the Uri constructor throws UriFormatException; the empty
                // catch swallows it and the BitmapImage is returned with no source set.
                bi.UriSource = new Uri(str);
                bi.EndInit();
            }
            catch
            {
            }
            return bi;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported; a two-way binding that calls this gets
            // NotImplementedException.
            throw new NotImplementedException();
        }
    }
}
