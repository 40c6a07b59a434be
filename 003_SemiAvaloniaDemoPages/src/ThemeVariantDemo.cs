/*
 * Loads the page markup, then assigns a new view model as its binding source.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Semi.Avalonia.Demo.Pages;

public partial class ThemeVariantDemo : UserControl
{
    public ThemeVariantDemo()
    {
        InitializeComponent();
        DataContext = new ThemeVariantDemoViewModel();
    }
}
