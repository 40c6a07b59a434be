/*
 * Palette demo page: after the template applies, it builds a view model, initializes its resources
 * on the UI thread, then binds it.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Semi.Avalonia.Demo.ViewModels;

namespace Semi.Avalonia.Demo.Pages;

public partial class PaletteDemo : UserControl
{
    public PaletteDemo()
    {
        InitializeComponent();
    }

    protected override async void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        var vm = new PaletteDemoViewModel();
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            vm.InitializeResources();
        });
        // Set after the await so bindings see resources already loaded.
        DataContext = vm;
    }
}
