using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Styling;

namespace Semi.Avalonia.Demo.Pages
{
    public partial class ThemeVariantDemo : UserControl
    {
        /// <summary>
        /// Loads the page markup, then assigns a new view model as its binding source.
        /// </summary>
        public ThemeVariantDemo()
        {
            this.InitializeComponent();
            DataContext = new ThemeVariantDemoViewModel();
        }

        private void Switch_OnIsCheckedChanged(object sender, RoutedEventArgs e)
        {
            // Flips the scope's resolved theme rather than following IsChecked, so every toggle
            // inverts it.
            scope.RequestedThemeVariant = scope.ActualThemeVariant == ThemeVariant.Dark ? ThemeVariant.Light : ThemeVariant.Dark;
        }
    }
}
