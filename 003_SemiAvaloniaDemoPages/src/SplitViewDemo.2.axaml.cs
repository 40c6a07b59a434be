using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media.Imaging;

namespace Semi.Avalonia.Demo.Pages;

public partial class SplitViewDemo : UserControl
{
    public SplitViewDemo()
    {
        this.InitializeComponent();
        
        // Supplies the Songs and DisplayModes collections the XAML binds to.
        DataContext = new SplitViewDemoViewModel();
    }

    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
