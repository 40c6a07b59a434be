/*
 * A templated colour swatch whose only behaviour is on pointer press: it broadcasts its
 * DataContext through the default WeakReferenceMessenger as a ColorPickedMessage. The palette and
 * high-contrast view models each keep such a message only when it carries their own item type.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using CommunityToolkit.Mvvm.Messaging;
using Semi.Avalonia.Demo.ViewModels;

namespace Semi.Avalonia.Demo.Controls;

/// <summary>A colour swatch; a click tells the page's view model that its data context was picked.</summary>
public class ColorItemControl : TemplatedControl
{
    public static readonly StyledProperty<string?> ColorNameProperty =
        AvaloniaProperty.Register<ColorItemControl, string?>(nameof(ColorName));

    public static readonly StyledProperty<string?> HexProperty =
        AvaloniaProperty.Register<ColorItemControl, string?>(nameof(Hex));

    public string? ColorName
    {
        get => GetValue(ColorNameProperty);
        set => SetValue(ColorNameProperty, value);
    }

    public string? Hex
    {
        get => GetValue(HexProperty);
        set => SetValue(HexProperty, value);
    }

    protected override void OnPointerPressed(PointerPressedEventArgs e)
    {
        base.OnPointerPressed(e);
        // A null DataContext sends nothing, and base handling runs first either way.
        if (DataContext is { } picked)
        {
            WeakReferenceMessenger.Default.Send(new ColorPickedMessage(picked));
        }
    }
}
