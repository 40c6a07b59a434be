/*
 * Code-behind for the main window; the constructor only loads its XAML.
 */
using Avalonia.Controls;

namespace Semi.Avalonia.Demo;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
