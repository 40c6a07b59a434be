/*
 * Provides the theme options and one shared selection for the page's bindings.
 */
using System.Collections.Generic;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Semi.Avalonia.Demo.Pages;

public partial class ThemeVariantDemoViewModel : ObservableObject
{
    /// <summary>
    /// The expression body builds a fresh collection on every read.
    /// </summary>
    public IEnumerable<ThemeVariant?> ThemeVariants =>
    [
        ThemeVariant.Default,
        ThemeVariant.Light,
        ThemeVariant.Dark,
        SemiTheme.Aquatic,
        SemiTheme.Desert,
        SemiTheme.Dusk,
        SemiTheme.NightSky
    ];

    /// <summary>
    /// The toolkit generates a change-notifying SelectedThemeVariant property, so a pick in either
    /// list box updates the other and the scope.
    /// </summary>
    [ObservableProperty] private ThemeVariant? _selectedThemeVariant;
}
