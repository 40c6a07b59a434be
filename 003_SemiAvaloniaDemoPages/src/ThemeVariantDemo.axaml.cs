using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Styling;

namespace Semi.Avalonia.Demo.Pages
{
    public partial class ThemeVariantDemo : UserControl
    {
        public ThemeVariantDemo()
        {
            this.InitializeComponent();
        }

        private void Switch_OnIsCheckedChanged(object sender, RoutedEventArgs e)
        {
            // Flips the scope's resolved theme rather than following IsChecked, so every toggle
            // inverts it.
            scope.RequestedThemeVariant = scope.ActualThemeVariant == ThemeVariant.Dark ? ThemeVariant.Light : ThemeVariant.Dark;
        }
    }
}
