/*
 * Headless UI tests of the demo pages. Each test shows a page in a window, drives it with
 * simulated clicks or view-model changes, and checks the visual tree, the view model and the
 * clipboard. Dispatcher.UIThread.RunJobs after each step flushes queued layout and binding work so
 * the assertions see its result.
 */
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Media;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Semi.Avalonia;
using Semi.Avalonia.Demo;
using Semi.Avalonia.Demo.Controls;
using Semi.Avalonia.Demo.Pages;
using Semi.Avalonia.Demo.ViewModels;
using Xunit;

namespace Semi.Tests;

public class DemoTests
{
    static Window Show(Control content)
    {
        // A large window gives the page room to lay out. RunJobs lets the first layout and
        // bindings finish before the caller searches the tree.
        var window = new Window { Content = content, Width = 1920, Height = 2000 };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        return window;
    }

    static void Click(Window window, Control control)
    {
        // Clicks the centre of the control's bounds, translated into window coordinates; .Value
        // throws when the control is not in the window's tree.
        var point = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
    }

    /// <summary>
    /// Every visual descendant of type T, in the order the visual tree yields them.
    /// </summary>
    static T[] Find<T>(Visual root) => root.GetVisualDescendants().OfType<T>().ToArray();

    [AvaloniaFact]
    public void EveryPageOpensInTheMainWindow()
    {
        var window = new MainWindow();
        window.Show();
        var tabs = Find<TabControl>(window)[0];
        Assert.Equal(16, tabs.ItemCount);
        for (var i = 0; i < tabs.ItemCount; i++)
        {
            // Selecting each tab in turn creates and attaches its content, which must then have
            // visual children.
            tabs.SelectedIndex = i;
            Dispatcher.UIThread.RunJobs();
            var page = (UserControl)((TabItem)tabs.Items[i]!).Content!;
            Assert.True(page.IsAttachedToVisualTree());
            Assert.NotEmpty(page.GetVisualChildren());
        }
    }

    [AvaloniaFact]
    public void ThemeVariantPageFlipsItsScopeAndOffersSevenVariants()
    {
        var page = new ThemeVariantDemo();
        var window = Show(page);
        var scope = page.FindControl<ThemeVariantScope>("scope")!;
        var toggle = Find<ToggleSwitch>(scope).Single();
        var start = scope.ActualThemeVariant;
        Click(window, toggle);
        // The first click flips between Dark and Light from whichever the scope started with, and
        // the second click restores it.
        Assert.Equal(start == ThemeVariant.Dark ? ThemeVariant.Light : ThemeVariant.Dark, scope.ActualThemeVariant);
        Click(window, toggle);
        Assert.Equal(start, scope.ActualThemeVariant);

        var lists = Find<ListBox>(page);
        Assert.Equal(7, lists[0].ItemCount);
        // Picking NightSky in the first list must reach both the second list's selection and its
        // actual theme variant.
        lists[0].SelectedItem = SemiTheme.NightSky;
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(SemiTheme.NightSky, lists[1].SelectedItem);
        Assert.Equal(SemiTheme.NightSky, lists[1].ActualThemeVariant);
    }

    [AvaloniaFact]
    public void PalettePageListsColoursAndShowsThePickedOne()
    {
        var page = new PaletteDemo();
        var window = Show(page);
        var vm = Assert.IsType<PaletteDemoViewModel>(page.DataContext);
        Assert.Equal(16, vm.LightColors.Count);
        Assert.All(vm.DarkColors, list => Assert.Equal(10, list.Items.Count));
        // Blue's sixth shade (index 5, key SemiBlue5) under Light.
        Assert.Equal("#1273E2", vm.LightColors.Single(l => l.Title == "Blue").Items[5].Hex);
        // A functional brush names the palette colour it is made of.
        Assert.Equal("SemiBlue5", vm.FunctionalColors[0].LightColors[0].ColorResourceKey);

        var detail = Find<ColorDetailControl>(page).Single();
        Assert.False(detail.IsVisible);
        // The detail pane stays hidden until a colour is picked. The first visible swatch is
        // expected to be Red 0, the first hue's first shade.
        var swatch = Find<ColorItemControl>(page).First(c => c.IsEffectivelyVisible);
        Click(window, swatch);
        Assert.True(detail.IsVisible);
        Assert.Equal("SemiRed0", detail.ResourceKey);
        Assert.Equal(((ColorItemViewModel)swatch.DataContext!).Color, detail.Background);
    }

    static async Task AssertCopyPutsKeyOnClipboard(Window window, object row, string key)
    {
        // The copy column is the grid's last; bring it into view as a user scrolls to it.
        var grid = Find<DataGrid>(window).Single();
        grid.ScrollIntoView(row, grid.Columns.Last());
        Dispatcher.UIThread.RunJobs();
        // The copy button is found by a CommandParameter equal to the key, and after the click the
        // clipboard text must be that key.
        var copy = Find<Button>(window).First(b => Equals(b.CommandParameter, key));
        Click(window, copy);
        Assert.Equal(key, await window.Clipboard!.TryGetTextAsync());
    }

    [AvaloniaFact]
    public async Task HighContrastPageListsTheVariantsColoursAndCopiesAKey()
    {
        var page = new HighContrastDemo();
        var window = Show(page);
        var vm = Assert.IsType<HighContrastDemoViewModel>(page.DataContext);
        Assert.Equal(8, vm.ColorResources.Count);
        // WindowColor under the default Aquatic variant; after switching to NightSky it reads
        // black.
        Assert.Equal(Color.Parse("#202020"), vm.ColorResources[0].Brush!.Color);
        vm.SelectedThemeVariant = SemiTheme.NightSky;
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(Colors.Black, vm.ColorResources[0].Brush!.Color);
        Assert.Contains("#FFEE32", Find<TextBlock>(page).Select(t => t.Text)); // the grid's Hex column
        // Index 5 is HighlightColor in the view model's fixed key order.
        await AssertCopyPutsKeyOnClipboard(window, vm.ColorResources[5], "HighlightColor");
    }

    [AvaloniaFact]
    public async Task VariablesPageFiltersTheThemesResourcesAndCopiesAKey()
    {
        var page = new VariablesDemo();
        var window = Show(page);
        var vm = Assert.IsType<VariablesDemoViewModel>(page.DataContext);
        var all = vm.FilteredVariables.Count;
        Assert.Contains(vm.FilteredVariables, v => v.ResourceKey == "SemiIconCopy");
        vm.SearchText = "semiblue5";
        // The search is case-insensitive and here matches exactly one entry; clearing it restores
        // the full count.
        Assert.Equal("SemiBlue5", Assert.Single(vm.FilteredVariables).ResourceKey);
        vm.SearchText = "";
        Assert.Equal(all, vm.FilteredVariables.Count);
        vm.SearchText = "SemiColorPrimary";
        Dispatcher.UIThread.RunJobs();
        // Depends on collection order: the fourth match for SemiColorPrimary must be
        // SemiColorPrimaryLight.
        await AssertCopyPutsKeyOnClipboard(window, vm.FilteredVariables[3], "SemiColorPrimaryLight");
    }

    [AvaloniaFact]
    public void DataGridSplitViewAndTreeViewPagesShowTheirItems()
    {
        var grid = new DataGridDemo();
        Show(grid);
        Assert.Equal(Song.Samples().Count, Find<DataGridRow>(grid).Length);
        var vm = (DataGridDemoViewModel)grid.DataContext!;
        // Add grows only GridData3, by one.
        vm.AddCommand.Execute(null);
        Assert.Equal(Song.Samples().Count + 1, vm.GridData3.Count);

        var split = new SplitViewDemo();
        Show(split);
        Assert.Equal(Song.Samples().Count, Find<ListBoxItem>(split).Length);

        var tree = new TreeViewDemo();
        Show(tree);
        var headers = Find<TreeViewItem>(tree).Select(i => i.Header?.ToString()).ToList();
        Assert.Contains("Level 1", headers);
        // These counts equal the root counts of TreeViewVm.Items (3) and TypedItems (2).
        Assert.Equal(3, Find<TreeView>(tree)[1].ItemCount);
        Assert.Equal(2, Find<TreeView>(tree)[2].ItemCount);
    }
}
