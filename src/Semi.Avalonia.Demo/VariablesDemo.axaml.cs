/*
 * Code-behind that gives the page a new VariablesDemoViewModel as data context and exposes Copy,
 * which each row's button in the markup calls with that row's ResourceKey.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input.Platform;
using Semi.Avalonia.Demo.ViewModels;

namespace Semi.Avalonia.Demo.Pages;

public partial class VariablesDemo : UserControl
{
    public VariablesDemo()
    {
        InitializeComponent();
        DataContext = new VariablesDemoViewModel();
    }

    public async Task Copy(object param)
    {
        if (param != null)
        {
            // The clipboard comes from the hosting TopLevel, so a page not attached to a window
            // copies nothing.
            IClipboard? clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
            if (clipboard != null)
            {
                await clipboard.SetTextAsync(param.ToString());
            }
        }
    }
}
