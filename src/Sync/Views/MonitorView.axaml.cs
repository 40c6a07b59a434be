/*
 * Code-behind for the monitor view; the constructor only loads its XAML.
 */
using Avalonia.Controls;

namespace Sync.Views;

public partial class MonitorView : UserControl
{
    public MonitorView()
    {
        InitializeComponent();
    }
}
