/*
 * Builds a resource dictionary whose entries come from its paired XAML markup, loaded once in the
 * constructor.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

// ReSharper disable ClassOnlyUsedInOneModule
// ReSharper disable once CheckNamespace
namespace Semi.Avalonia.Dark

{
    public partial class Palette : ResourceDictionary
    {
        public Palette()
        {
            // Fills this instance from its markup, and without this call the dictionary stays
            // empty.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
