using Avalonia.Data.Converters;
using Avalonia.Media;

namespace Semi.Avalonia.Demo.Converters;

public static class ColorConverter
{
    /// <summary>Gives a Color or a solid brush as #RRGGBB, or as #AARRGGBB when the parameter is true.</summary>
    public static readonly IValueConverter ToHex = new FuncValueConverter<object?, bool, string?>((value, withAlpha) =>
        value switch
        {
            Color color => Hex(color, withAlpha),
            ISolidColorBrush brush => Hex(brush.Color, withAlpha),
            _ => null
        });

    public static string Hex(Color color, bool withAlpha) =>
        withAlpha ? $"#{color.A:X2}{color.R:X2}{color.G:X2}{color.B:X2}" : $"#{color.R:X2}{color.G:X2}{color.B:X2}";

    // Relative luminance above one half reads better with dark text (alpha blended over white).
    public static bool IsLight(Color color)
    {
        double Blend(byte c) => (c * color.A + 255 * (255 - color.A)) / 255.0 / 255.0;
        return 0.2126 * Blend(color.R) + 0.7152 * Blend(color.G) + 0.0722 * Blend(color.B) > 0.5;
    }
}
