// Stand-in for the Xceed WPF toolkit (not served by NuGet here): maps the toolkit's XAML
// namespace onto the stand-in's controls.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
