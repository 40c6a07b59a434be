/*
 * A user control whose constructor loads its matching XAML markup at runtime.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Semi.Avalonia.Demo.Pages;

public partial class ToolTipDemo : UserControl
{
    public ToolTipDemo()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Builds this instance's content from the XAML compiled for this class.
    /// </summary>
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
