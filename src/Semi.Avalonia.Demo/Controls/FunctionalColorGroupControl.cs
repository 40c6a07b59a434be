/*
 * Holds a group title and two lists of swatches as styled properties. The lists are non-generic
 * IEnumerable, so any collection can be assigned, including the ColorItemViewModel lists of a
 * FunctionalColorGroupViewModel. The control has no logic, so its template decides how the items
 * are shown.
 */
using System.Collections;
using Avalonia;
using Avalonia.Controls.Primitives;

namespace Semi.Avalonia.Demo.Controls;

/// <summary>One functional colour group (Primary, Text, ...) with its light and dark swatches.</summary>
public class FunctionalColorGroupControl : TemplatedControl
{
    public static readonly StyledProperty<string?> TitleProperty =
        AvaloniaProperty.Register<FunctionalColorGroupControl, string?>(nameof(Title));

    /// <summary>
    /// Both lists default to null, not to an empty collection.
    /// </summary>
    public static readonly StyledProperty<IEnumerable?> LightColorsProperty =
        AvaloniaProperty.Register<FunctionalColorGroupControl, IEnumerable?>(nameof(LightColors));

    public static readonly StyledProperty<IEnumerable?> DarkColorsProperty =
        AvaloniaProperty.Register<FunctionalColorGroupControl, IEnumerable?>(nameof(DarkColors));

    public string? Title
    {
        get => GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public IEnumerable? LightColors
    {
        get => GetValue(LightColorsProperty);
        set => SetValue(LightColorsProperty, value);
    }

    public IEnumerable? DarkColors
    {
        get => GetValue(DarkColorsProperty);
        set => SetValue(DarkColorsProperty, value);
    }
}
