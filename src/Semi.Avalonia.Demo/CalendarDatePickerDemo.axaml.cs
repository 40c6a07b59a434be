/*
 * Code-behind for a user control whose contents come from XAML, built when the constructor runs.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace Semi.Avalonia.Demo.Pages
{
    public partial class CalendarDatePickerDemo : UserControl
    {
        public CalendarDatePickerDemo()
        {
            InitializeComponent(true);
        }
    }
}
