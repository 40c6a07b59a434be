/*
 * Loads the page's markup; the toolbar reacts to the controls through markup bindings, not code.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace Semi.Avalonia.Demo.Pages;

public partial class CommandBarDemo : UserControl
{
    public CommandBarDemo()
    {
        InitializeComponent();
    }
}
