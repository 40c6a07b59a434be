using System;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Semi.Avalonia.DataGrid.Controls;

/// <summary>
/// The DataGrid control themes. The package ships them as the resources of a Styles file, which a
/// ResourceInclude can't take, so they are moved into this dictionary.
/// </summary>
public class Index : ResourceDictionary
{
    public Index()
    {
        AvaloniaXamlLoader.Load(this);
        var fluent = (Styles)AvaloniaXamlLoader.Load(new Uri("avares://Avalonia.Controls.DataGrid/Themes/Fluent.xaml"));
        var controlThemes = fluent.Resources;
        fluent.Resources = new ResourceDictionary();
        MergedDictionaries.Add(controlThemes);
    }
}
