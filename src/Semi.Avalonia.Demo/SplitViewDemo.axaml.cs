/*
 * Loads the page markup, then sets a new view model as its data context.
 */
using Avalonia.Controls;
using Semi.Avalonia.Demo.ViewModels;
using Avalonia.Markup.Xaml;
namespace Semi.Avalonia.Demo.Pages;
public partial class SplitViewDemo : UserControl
{
    /// <summary>
    /// The playlist's Songs binding reads from this view model, which supplies the Songs and
    /// DisplayModes collections the XAML binds to.
    /// </summary>
    public SplitViewDemo() { InitializeComponent(); DataContext = new SplitViewDemoViewModel(); }
}
