/*
 * Code-behind for the high-contrast page: the constructor loads the markup and sets a new view
 * model as data context, and the copy buttons call Copy to put a resource key on the clipboard.
 */
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input.Platform;
using Semi.Avalonia.Demo.ViewModels;

namespace Semi.Avalonia.Demo.Pages;

public partial class HighContrastDemo : UserControl
{
    public HighContrastDemo()
    {
        InitializeComponent();
        DataContext = new HighContrastDemoViewModel();
    }

    public async Task Copy(object? text)
    {
        if (text is null)
        {
            return;
        }

        // The clipboard comes from the control's top-level window, so if the control is not
        // attached to one, the copy quietly does nothing.
        var clipboard = TopLevel.GetTopLevel(this)?.Clipboard;
        if (clipboard is not null)
        {
            await clipboard.SetTextAsync(text.ToString());
        }
    }
}
