/*
 * Code-behind for the pips pager showcase page; its constructor only loads the markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Semi.Avalonia.Demo.Pages;

public partial class PipsPagerDemo : UserControl
{
    public PipsPagerDemo()
    {
        // Builds the controls declared in the markup, including the carousel-linked pager.
        InitializeComponent();
    }
}
