/*
 * Resource dictionary filled from its paired XAML markup.
 */
using Avalonia;
using Avalonia.Markup.Xaml;

namespace Semi.Avalonia.Light;

public partial class Palette : global::Avalonia.Controls.ResourceDictionary
{
    /// <summary>
    /// Loads that markup into this instance when it is constructed.
    /// </summary>
    public Palette() => AvaloniaXamlLoader.Load(this);
}
