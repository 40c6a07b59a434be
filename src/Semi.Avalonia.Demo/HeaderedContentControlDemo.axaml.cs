/*
 * Code-behind whose constructor loads the page's markup into the control.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Semi.Avalonia.Demo.Pages;

public partial class HeaderedContentControlDemo : UserControl
{
    public HeaderedContentControlDemo()
    {
        // Without this call the page's markup never builds its children.
        this.InitializeComponent();
    }   
}
