/*
 * Loads the window's markup, then sets its DataContext to a MonitorViewModel that receives this
 * window.
 */
using Avalonia.Controls;
using Avalonia.Threading;
using Sync.ViewModels;

namespace Sync.Views;

public partial class MonitorWindow : Window
{
    public MonitorWindow()
    {
        InitializeComponent();
        DataContext = new MonitorViewModel(this);
    }
}
