/*
 * Turns a theme color name into either an image path or a brush for WPF bindings, depending on the
 * converter parameter. With a parameter it returns a pack URI string from one of several image
 * sets keyed by names such as "TB", "TOOL" and "CHK", chosen by color, or from two sets chosen by
 * a state string; any other parameter falls to a set of point images. Without a parameter it
 * returns a SolidColorBrush for a color name or one of three numbered shades. Unrecognised colors
 * mostly fall back to the blue variant, and conversion runs one way only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;


namespace Run.HelpFunc
{
    public class StringToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null value gives null, so the binding target gets neither an image path nor a
                // brush.
                if (value == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }


            SolidColorBrush scb;
            // A non-string parameter makes this cast throw InvalidCastException; a null parameter
            // selects the brush branch further down.
            string param = (string)parameter;

            // Every branch under a parameter returns a plain string rather than an image object,
            // so the bound property must accept a URI string.
            if (param != null)
            {
                string str = "";
                if (param.Equals("TB"))
                {

                    // The value is cast to string here and in every switch below, so a non-string
                    // value such as a boxed int throws InvalidCastException.
                    switch ((string)value)
                    {
                        // e.g. "Orange" gives tb_o.png, and an unknown name such as "Purple" falls
                        // back to the blue image tb_b.png.
                        case "Green":
                            str = @"pack://application:,,,/Img/tb_g.png";
                            break;
                        case "Blue":
                            str = "pack://application:,,,/Img/tb_b.png";
                            break;
                        case "Orange":
                            str = @"pack://application:,,,/Img/tb_o.png";
                            break;
                        case "Red":
                            str = @"pack://application:,,,/Img/tb_r.png";
                            break;
                        default:
                            str = "pack://application:,,,/Img/tb_b.png";
                            break;
                    }

                }
                else if (param.Equals("TOOL"))
                {
                    // The same four-color mapping applies to the TOOL images, with TOOLB.png as
                    // the fallback.
                    switch ((string)value)
                    {
                        case "Green":
                            str = @"pack://application:,,,/Img/TOOLG.png";
                            break;
                        case "Blue":
                            str = @"pack://application:,,,/Img/TOOLB.png";
                            break;
                        case "Orange":
                            str = @"pack://application:,,,/Img/TOOLO.png";
                            break;
                        case "Red":
                            str = @"pack://application:,,,/Img/TOOLR.png";
                            break;
                        default:
                            str = @"pack://application:,,,/Img/TOOLB.png";
                            break;
                    }


                }
                else if (param.Equals("INFO"))
                {
                    // INFO follows the same pattern, falling back to INF_B.png.
                    switch ((string)value)
                    {
                        case "Green":
                            str = @"pack://application:,,,/Img/INF_G.png";
                            break;
                        case "Blue":
                            str = @"pack://application:,,,/Img/INF_B.png";
                            break;
                        case "Orange":
                            str = @"pack://application:,,,/Img/INF_O.png";
                            break;
                        case "Red":
                            str = @"pack://application:,,,/Img/INF_R.png";
                            break;
                        default:
                            str = @"pack://application:,,,/Img/INF_B.png";
                            break;
                    }

                }
                else if (param.Equals("INFOPAGE"))
                {
                    // This set uses JPEG files, unlike the PNG sets around it, and falls back to
                    // INFBG_B.jpg.
                    switch ((string)value)
                    {
                        case "Green":
                            str = @"pack://application:,,,/Img/INFBG_G.jpg";
                            break;
                        case "Blue":
                            str = @"pack://application:,,,/Img/INFBG_B.jpg";
                            break;
                        case "Orange":
                            str = @"pack://application:,,,/Img/INFBG_O.jpg";
                            break;
                        case "Red":
                            str = @"pack://application:,,,/Img/INFBG_R.jpg";
                            break;
                        default:
                            str = @"pack://application:,,,/Img/INFBG_B.jpg";
                            break;
                    }

                }
                else if (param.Equals("BAR"))
                {
                    // BAR maps colors to the OSDBar images, with OSDBar_B.png as the fallback.
                    switch ((string)value)
                    {
                        case "Green":
                            str = @"pack://application:,,,/Img/OSDBar_G.png";
                            break;
                        case "Blue":
                            str = @"pack://application:,,,/Img/OSDBar_B.png";
                            break;
                        case "Orange":
                            str = @"pack://application:,,,/Img/OSDBar_O.png";
                            break;
                        case "Red":
                            str = @"pack://application:,,,/Img/OSDBar_R.png";
                            break;
                        default:
                            str = @"pack://application:,,,/Img/OSDBar_B.png";
                            break;
                    }

                }
                else if (param.Equals("GAMEBAR"))
                {
                    // GAMEBAR maps colors to the top images, with top_B.png as the fallback.
                    switch ((string)value)
                    {
                        case "Green":
                            str = @"pack://application:,,,/Img/top_G.png";
                            break;
                        case "Blue":
                            str = @"pack://application:,,,/Img/top_B.png";
                            break;
                        case "Orange":
                            str = @"pack://application:,,,/Img/top_O.png";
                            break;
                        case "Red":
                            str = @"pack://application:,,,/Img/top_R.png";
                            break;
                        default:
                            str = @"pack://application:,,,/Img/top_B.png";
                            break;
                    }

                }
                else if (param.Equals("CHK"))
                {
                    // CHK maps colors to the check box images, with CheckBoxB.png as the fallback.
                    switch ((string)value)
                    {
                        case "Green":
                            str = @"pack://application:,,,/Img/CheckBoxG.png";
                            break;
                        case "Blue":
                            str = @"pack://application:,,,/Img/CheckBoxB.png";
                            break;
                        case "Orange":
                            str = @"pack://application:,,,/Img/CheckBoxO.png";
                            break;
                        case "Red":
                            str = @"pack://application:,,,/Img/CheckBoxR.png";
                            break;
                        default:
                            str = @"pack://application:,,,/Img/CheckBoxB.png";
                            break;
                    }

                }
                else if (param.Equals("SEL1"))
                {
                    // Here the value is a state, not a color: "1" gives the minus image, while "0"
                    // and anything else give the add image, with no color variants.
                    switch ((string)value)
                    {
                        case "1":
                            str = @"pack://application:,,,/Img/minus_n.png";
                            break;
                        case "0":
                            str = @"pack://application:,,,/Img/add_N.png";
                            break;
                        default:
                            str = @"pack://application:,,,/Img/add_N.png";
                            break;
                    }

                }
                else if (param.Equals("PRONAME"))
                {
                    // Only "ImportBtn" and "ExportBtn" are mapped; any other state leaves str
                    // empty and an empty string is returned.
                    switch ((string)value)
                    {
                        case "ImportBtn":
                            str = @"pack://application:,,,/Img/pimport_N.png";
                            break;
                        case "ExportBtn":
                            str = @"pack://application:,,,/Img/pexport_N.png";
                            break;
                    }


                }
                else
                {
                    // Any parameter not named above, e.g. "PT", uses the point images from the
                    // ImgV2 folder, again falling back to blue.
                    switch ((string)value)
                    {
                        case "Green":
                            str = @"pack://application:,,,/ImgV2/point_g.png";
                            break;
                        case "Blue":
                            str = @"pack://application:,,,/ImgV2/point_b.png";
                            break;
                        case "Orange":
                            str = @"pack://application:,,,/ImgV2/point_o.png";
                            break;
                        case "Red":
                            str = @"pack://application:,,,/ImgV2/point_r.png";
                            break;
                        default:
                            str = @"pack://application:,,,/ImgV2/point_b.png";
                            break;
                    }

                }



                // Every parameter branch returns here; only the brush path reaches the return of
                // scb.
                return str;
            }
            else
            {
                // Brushes are opaque ARGB, e.g. "Green" gives (255, 0, 200, 0); the numbered
                // values "0", "1" and "2" give black, white and dark gray (37, 37, 37).
                switch ((string)value)
                {
                    case "Green":
                        scb = new SolidColorBrush(Color.FromArgb(255, 0, 200, 0));
                        break;
                    case "Blue":
                        scb = new SolidColorBrush(Color.FromArgb(255, 0, 110, 255));
                        break;
                    case "Orange":
                        scb = new SolidColorBrush(Color.FromArgb(255, 255, 100, 0));
                        break;
                    case "Red":
                        scb = new SolidColorBrush(Color.FromArgb(255, 255, 0, 0));
                        break;
                    case "0":
                        scb = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));
                        break;
                    case "1":
                        scb = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
                        break;
                    case "2":
                        scb = new SolidColorBrush(Color.FromArgb(255, 37, 37, 37));
                        break;
                    default:
                        // The fallback is the same (0, 110, 255) as "Blue", so unknown names
                        // render blue.
                        scb = new SolidColorBrush(Color.FromArgb(255, 0, 110, 255));
                        break;
                }
            }

            return scb;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only source-to-target binding is supported; a two-way binding that calls this gets
            // NotImplementedException.
            throw new NotImplementedException();
        }

    }
}
