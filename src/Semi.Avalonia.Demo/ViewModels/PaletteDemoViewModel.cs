/*
 * Reads the palette page's colours from the application's resources and tracks the picked one.
 * InitializeResources fills one list per hue for Light and then for Dark, then builds functional
 * groups matched back to those shades, so the palettes must be filled first. Each call appends
 * without clearing. A picked ColorItemViewModel sets SelectedColor, which also raises
 * ColorResourceViewModel.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Media;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Semi.Avalonia.Demo.Converters;

namespace Semi.Avalonia.Demo.ViewModels;

public partial class PaletteDemoViewModel : ObservableObject
{
    /// <summary>
    /// Sixteen hues, each looked up as Semi{Hue}0 to Semi{Hue}9; the order here is the order of the
    /// lists.
    /// </summary>
    private static readonly string[] Hues =
    [
        "Red", "Pink", "Purple", "Violet", "Indigo", "Blue", "LightBlue", "Cyan",
        "Teal", "Green", "LightGreen", "Lime", "Yellow", "Amber", "Orange", "Grey"
    ];

    /// <summary>
    /// Ten groups. Each of the seven names gets its base key plus its Pointerover, Active and Light
    /// keys (e.g. SemiColorPrimary, SemiColorPrimaryPointerover). Text, Background and Fill then
    /// follow with fixed key lists.
    /// </summary>
    private static readonly (string Title, string[] Keys)[] FunctionalKeys =
    [
        .. new[] { "Primary", "Secondary", "Tertiary", "Info", "Success", "Warning", "Danger" }.Select(name =>
            (name, new[] { "", "Pointerover", "Active", "Light" }.Select(state => $"SemiColor{name}{state}").ToArray())),
        ("Text", ["SemiColorText0", "SemiColorText1", "SemiColorText2", "SemiColorText3"]),
        ("Background", ["SemiColorBackground0", "SemiColorBackground1", "SemiColorBackground2"]),
        ("Fill", ["SemiColorFill0", "SemiColorFill1", "SemiColorFill2", "SemiColorBorder"]),
    ];

    public ObservableCollection<ColorListViewModel> LightColors { get; } = [];
    public ObservableCollection<ColorListViewModel> DarkColors { get; } = [];
    public ObservableCollection<FunctionalColorGroupViewModel> FunctionalColors { get; } = [];

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(ColorResourceViewModel))]
    private ColorItemViewModel? _selectedColor;

    /// <summary>The colour that the page's detail pane shows.</summary>
    public ColorItemViewModel? ColorResourceViewModel => SelectedColor;

    public PaletteDemoViewModel()
    {
        WeakReferenceMessenger.Default.Register<PaletteDemoViewModel, ColorPickedMessage>(this,
            (vm, m) => { if (m.Value is ColorItemViewModel color) vm.SelectedColor = color; });
    }

    /// <summary>Reads the palettes' colours and functional brushes from the application's theme.</summary>
    public void InitializeResources()
    {
        Fill(LightColors, ThemeVariant.Light);
        Fill(DarkColors, ThemeVariant.Dark);
        // All shades of every hue are flattened per variant, so a functional colour is only
        // matched against palette colours of its own variant.
        var light = LightColors.SelectMany(l => l.Items).ToList();
        var dark = DarkColors.SelectMany(l => l.Items).ToList();
        foreach (var (title, keys) in FunctionalKeys)
        {
            // Keys missing in a variant are dropped, so the light and dark lists can differ in
            // length. The match is the first shade, in hue order, whose colour is exactly equal;
            // with none, ColorResourceKey is null. The tests expect SemiColorPrimary under Light
            // to match SemiBlue5, with the name "Primary".
            FunctionalColors.Add(new FunctionalColorGroupViewModel(title,
                keys.Select(k => Functional(k, ThemeVariant.Light, light)).OfType<ColorItemViewModel>().ToList(),
                keys.Select(k => Functional(k, ThemeVariant.Dark, dark)).OfType<ColorItemViewModel>().ToList()));
        }
    }

    private static void Fill(ObservableCollection<ColorListViewModel> lists, ThemeVariant variant)
    {
        foreach (var hue in Hues)
        {
            // A missing shade is skipped, so a hue's list can hold fewer than ten items. A found
            // shade gets a name such as "Blue 5", with key and ColorResourceKey both "SemiBlue5".
            var items = Enumerable.Range(0, 10)
                .Select(i => Find($"Semi{hue}{i}", variant) is { } color
                    ? new ColorItemViewModel($"{hue} {i}", $"Semi{hue}{i}", $"Semi{hue}{i}", color)
                    : null)
                .OfType<ColorItemViewModel>().ToList();
            lists.Add(new ColorListViewModel(hue, items));
        }
    }

    // A functional brush names the palette colour it is made of when one has the same value.
    private static ColorItemViewModel? Functional(string key, ThemeVariant variant, List<ColorItemViewModel> palette) =>
        Find(key, variant) is { } color
            ? new ColorItemViewModel(key.Replace("SemiColor", ""), key,
                palette.FirstOrDefault(p => p.Color.Color == color)?.Key, color)
            : null;

    /// <summary>
    /// Accepts a resource stored as a Color or as a solid brush. A missing key or any other type
    /// gives null, and the caller drops that entry.
    /// </summary>
    private static Color? Find(string key, ThemeVariant variant) =>
        Application.Current!.TryGetResource(key, variant, out var value)
            ? value switch { Color c => c, ISolidColorBrush b => b.Color, _ => null }
            : null;
}

public class ColorListViewModel(string title, IReadOnlyList<ColorItemViewModel> items)
{
    public string Title { get; } = title;
    public IReadOnlyList<ColorItemViewModel> Items { get; } = items;
}

public class FunctionalColorGroupViewModel(string title, IReadOnlyList<ColorItemViewModel> lightColors,
    IReadOnlyList<ColorItemViewModel> darkColors)
{
    public string Title { get; } = title;
    public IReadOnlyList<ColorItemViewModel> LightColors { get; } = lightColors;
    public IReadOnlyList<ColorItemViewModel> DarkColors { get; } = darkColors;
}

public class ColorItemViewModel(string name, string key, string? colorResourceKey, Color color)
{
    public string Name { get; } = name;
    public string Key { get; } = key;
    /// <summary>The palette colour the resource is made of, if any.</summary>
    public string? ColorResourceKey { get; } = colorResourceKey;
    public SolidColorBrush Color { get; } = new(color);
    /// <summary>
    /// Black text on colours whose luminance, blended over white, exceeds one half, and white text
    /// otherwise.
    /// </summary>
    public IBrush ForegroundColor { get; } = ColorConverter.IsLight(color) ? Brushes.Black : Brushes.White;
    /// <summary>
    /// Alpha is shown only for a colour that is not fully opaque: A = 255 gives "#1273E2", while A
    /// = 128 gives "#801273E2".
    /// </summary>
    public string Hex { get; } = ColorConverter.Hex(color, color.A != 255);
}
