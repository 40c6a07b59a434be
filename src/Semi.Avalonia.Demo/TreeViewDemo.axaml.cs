/*
 * Loads the page's XAML layout, then gives it a new TreeViewVm as its data context.
 */
using Avalonia.Controls;

namespace Semi.Avalonia.Demo.Pages;

public partial class TreeViewDemo : UserControl
{
    public TreeViewDemo()
    {
        InitializeComponent();
        DataContext = new TreeViewVm();
    }
}
