/*
 * Code-behind for the parameters view; it only loads its XAML layout.
 */
using Avalonia.Controls;

namespace Sync.Views;

public partial class ParametrosView : UserControl
{
    public ParametrosView()
    {
        InitializeComponent();
    }
}
