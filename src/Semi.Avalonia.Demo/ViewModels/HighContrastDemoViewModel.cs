/*
 * Lists the eight high-contrast colours of one chosen Semi variant. LoadColorResources rebuilds
 * the whole list from the application's resources for SelectedThemeVariant, both at construction
 * and on each variant change, and clears the selection. A ColorPickedMessage carrying a
 * ColorResource sets SelectedColor.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Media;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace Semi.Avalonia.Demo.ViewModels;

public partial class HighContrastDemoViewModel : ObservableObject
{
    // The page's colour blocks show ColorResources[0..7] in this order.
    private static readonly (string Key, string Description, string PairWith)[] Keys =
    [
        ("WindowColor", "Background of pages, panes, popups and windows", "WindowTextColor"),
        ("WindowTextColor", "Headings, body copy, lists, placeholder text, app and window borders", "WindowColor"),
        ("HotlightColor", "Hyperlinks", "WindowColor"),
        ("GrayTextColor", "Inactive (disabled) UI", "WindowColor"),
        ("HighlightTextColor", "Foreground color for text or UI that is in selected, interacted with (hover, pressed), or in progress", "HighlightColor"),
        ("HighlightColor", "Background or accent color for UI that is in selected, interacted with (hover, pressed), or in progress", "HighlightTextColor"),
        ("ButtonTextColor", "Foreground color for buttons and any UI that can be interacted with", "ButtonFaceColor"),
        ("ButtonFaceColor", "Background color for buttons and any UI that can be interacted with", "ButtonTextColor"),
    ];

    public IEnumerable<ThemeVariant> ThemeVariants { get; } =
        [SemiTheme.Aquatic, SemiTheme.Desert, SemiTheme.Dusk, SemiTheme.NightSky];

    /// <summary>
    /// The generated SelectedThemeVariant property calls OnSelectedThemeVariantChanged on each
    /// change, which reloads the colours.
    /// </summary>
    [ObservableProperty] private ThemeVariant _selectedThemeVariant = SemiTheme.Aquatic;
    [ObservableProperty] private IReadOnlyList<ColorResource> _colorResources = [];
    [ObservableProperty] private ColorResource? _selectedColor;

    public HighContrastDemoViewModel()
    {
        LoadColorResources();
        // The messenger holds this view model weakly, and the handler receives it as vm instead of
        // capturing it. Messages carrying any other value type are ignored.
        WeakReferenceMessenger.Default.Register<HighContrastDemoViewModel, ColorPickedMessage>(this,
            (vm, m) => { if (m.Value is ColorResource color) vm.SelectedColor = color; });
    }

    partial void OnSelectedThemeVariantChanged(ThemeVariant value) => LoadColorResources();

    private void LoadColorResources()
    {
        // A key that is missing for the variant, or that resolves to something other than a Color,
        // gets a null Brush, so the list keeps eight entries. The tests expect WindowColor to read
        // #202020 under Aquatic and black under NightSky.
        ColorResources = Keys.Select(k => new ColorResource
        {
            ResourceKey = k.Key,
            Brush = Application.Current!.TryGetResource(k.Key, SelectedThemeVariant, out var value) && value is Color color
                ? new SolidColorBrush(color)
                : null,
            Description = k.Description,
            PairWith = k.PairWith,
        }).ToList();
        // The previous ColorResource objects are no longer in the list, so a selection kept from
        // them would point at nothing shown.
        SelectedColor = null;
    }
}

public class ColorResource
{
    public string ResourceKey { get; init; } = "";
    public SolidColorBrush? Brush { get; init; }
    public string Description { get; init; } = "";
    public string PairWith { get; init; } = "";
}
