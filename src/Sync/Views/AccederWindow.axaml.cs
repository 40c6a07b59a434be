/*
 * Loads the window's markup, then binds a view model that holds this window.
 */
using Avalonia.Controls;
using Sync.ViewModels;

namespace Sync.Views;

public partial class AccederWindow : Window
{
    public AccederWindow()
    {
        InitializeComponent();

        DataContext = new AccederViewModel(this);
    }
}
