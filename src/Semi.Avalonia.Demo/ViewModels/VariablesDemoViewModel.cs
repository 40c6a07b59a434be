/*
 * At construction, flattens every resource of the app's SemiTheme, resolved for the app's current
 * theme variant, into one list. FilteredVariables then mirrors the entries that match SearchText.
 * The variant's palette is read first, then the theme's own dictionary tree.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Semi.Avalonia.Demo.ViewModels;

public partial class VariablesDemoViewModel : ObservableObject
{
    private readonly List<VariableItem> _variables = [];

    [ObservableProperty] private string? _searchText;

    public ObservableCollection<VariableItem> FilteredVariables { get; } = [];

    /// <summary>Lists the theme's own resources (palette colours, brushes, icons) for the application's theme.</summary>
    public VariablesDemoViewModel()
    {
        var app = Application.Current!;
        var variant = app.ActualThemeVariant;
        var resources = (ResourceDictionary)app.Styles.OfType<SemiTheme>().First().Resources;
        // A variant with no dictionary of its own falls back to Default; if neither exists, no
        // palette entries are listed.
        if (resources.ThemeDictionaries.TryGetValue(variant, out var palette)
            || resources.ThemeDictionaries.TryGetValue(ThemeVariant.Default, out palette))
        {
            Collect(palette, variant, $"{variant} palette");
        }
        Collect(resources, variant, "Theme");
        // Running the change handler with null fills FilteredVariables with every entry.
        OnSearchTextChanged(null);
    }

    private void Collect(IResourceProvider provider, ThemeVariant variant, string category)
    {
        if (provider is ResourceInclude include)
        {
            // An include is searched through its loaded content. A dictionary's own keys come
            // before its merged dictionaries, which are walked depth first.
            Collect(include.Loaded, variant, category);
        }
        if (provider is not ResourceDictionary dictionary)
        {
            return;
        }
        foreach (var key in dictionary.Keys)
        {
            // Each value is resolved for the variant, and nulls, control themes and data templates
            // are skipped. Nothing removes a key that is met twice.
            if (dictionary.TryGetResource(key, variant, out var value) && value is not (null or ControlTheme or IDataTemplate))
            {
                _variables.Add(new VariableItem(key.ToString()!, value.GetType(), value.ToString() ?? "", category));
            }
        }
        foreach (var merged in dictionary.MergedDictionaries)
        {
            Collect(merged, variant, category);
        }
    }

    partial void OnSearchTextChanged(string? value)
    {
        FilteredVariables.Clear();
        // The list is rebuilt from scratch on each change: null or whitespace shows every entry,
        // and otherwise the trimmed text must match.
        foreach (var item in _variables.Where(v => string.IsNullOrWhiteSpace(value) || v.Matches(value.Trim())))
        {
            FilteredVariables.Add(item);
        }
    }
}

public record VariableItem(string ResourceKey, Type Type, string Value, string Description)
{
    /// <summary>
    /// A case-insensitive substring test on any of the four fields, so "semiblue5" matches the key
    /// "SemiBlue5".
    /// </summary>
    public bool Matches(string text) =>
        new[] { Description, ResourceKey, Type.Name, Value }.Any(s => s.Contains(text, StringComparison.OrdinalIgnoreCase));
}
