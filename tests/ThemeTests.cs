/*
 * Checks, inside the demo App, that each theme variant resolves palette, border, grid-line and
 * window colours and that a DataGrid gets its control theme. Find asks the current Application for
 * a key under a given variant and gives null when the key is absent, so the type assertions fail
 * on a missing resource.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Media;
using Avalonia.Styling;
using Semi.Avalonia;
using Xunit;

namespace Semi.Tests;

public class ThemeTests
{
    static object? Find(object key, ThemeVariant variant) =>
        Application.Current!.TryGetResource(key, variant, out var value) ? value : null;

    [AvaloniaFact]
    public void EveryVariantHasPaletteAndHighContrastColours()
    {
        ThemeVariant[] variants =
            [ThemeVariant.Light, ThemeVariant.Dark, SemiTheme.Aquatic, SemiTheme.Desert, SemiTheme.Dusk, SemiTheme.NightSky];
        foreach (var variant in variants)
        {
            Assert.IsType<Color>(Find("SemiGrey1", variant));
            Assert.IsAssignableFrom<ISolidColorBrush>(Find("SemiColorBorder", variant));
            Assert.IsAssignableFrom<ISolidColorBrush>(Find("DataGridGridLinesBrush", variant));
            Assert.IsType<Color>(Find("WindowColor", variant));
        }
        // Each variant brings its own colours; the high-contrast ones do not fall back to Light or Dark.
        Assert.Equal(6, variants.Select(v => Find("WindowColor", v)).Distinct().Count());
        Assert.NotEqual(Find("SemiGrey1", ThemeVariant.Light), Find("SemiGrey1", ThemeVariant.Dark));
        // NightSky shares SemiGrey1 with Dark and Desert shares it with Light, so the grey palette
        // follows a base variant.
        Assert.Equal(Find("SemiGrey1", ThemeVariant.Dark), Find("SemiGrey1", SemiTheme.NightSky));
        Assert.Equal(Find("SemiGrey1", ThemeVariant.Light), Find("SemiGrey1", SemiTheme.Desert));
    }

    [AvaloniaFact]
    public void DataGridGetsItsControlTemplate()
    {
        var grid = new DataGrid();
        var window = new Window { Content = grid };
        // Templates are applied once the window is shown, so the grid's Template is read after
        // Show.
        window.Show();
        Assert.NotNull(grid.Template);
        Assert.IsType<ControlTheme>(grid.FindResource(typeof(DataGrid)));
    }
}
