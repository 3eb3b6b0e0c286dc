// Stands in for MauiIcons.Core's UseMauiIcons and its XAML namespace.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;

[assembly: XmlnsDefinition("http://www.aathifmahir.com/dotnet/2022/maui/icons", "MauiIcons.Core")]

namespace MauiIcons.Core;

public static class AppBuilderExtensions
{
    // Nothing to register: MauiIcon shows the icon's name as text, so no icon font is needed.
    public static MauiAppBuilder UseMauiIcons(this MauiAppBuilder builder) => builder;
}
