/*
 * A user control whose constructor only loads its markup-defined content.
 */
using Avalonia.Controls;

namespace Semi.Avalonia.Demo.Pages;

public partial class ButtonDemo : UserControl
{
    public ButtonDemo()
    {
        InitializeComponent();
    }
}
