using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Semi.Avalonia;

/// <summary>
/// The theme an application adds to its styles: the Fluent base, the Light and Dark palettes and
/// four high-contrast variants.
/// </summary>
public class SemiTheme : Styles
{
    public static readonly ThemeVariant Aquatic = new("Aquatic", ThemeVariant.Dark);
    public static readonly ThemeVariant Desert = new("Desert", ThemeVariant.Light);
    public static readonly ThemeVariant Dusk = new("Dusk", ThemeVariant.Dark);
    public static readonly ThemeVariant NightSky = new("NightSky", ThemeVariant.Dark);

    public SemiTheme() => AvaloniaXamlLoader.Load(this);
}
