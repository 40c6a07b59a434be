/*
 * Code-behind for a user control whose constructor builds its contents from the associated XAML.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Semi.Avalonia.Demo.Pages
{
    public partial class CalendarDemo : UserControl
    {
        public CalendarDemo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AvaloniaXamlLoader.Load fills this instance with the controls declared in its XAML
        /// markup.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
