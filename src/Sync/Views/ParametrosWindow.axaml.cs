using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;
using Sync.ViewModels;

namespace Sync.Views;

public partial class ParametrosWindow : Window
{
    public ParametrosWindow()
    {
        InitializeComponent();
        var vm = new ParametrosViewModel { RequestClose = Close };
        DataContext = vm;
        // Guardar is asked again after each edit, so it stays disabled while a field is invalid.
        AddHandler(TextBox.TextChangedEvent, (_, _) => ((RelayCommand)vm.GuardarCommand).NotifyCanExecuteChanged());
    }
}
