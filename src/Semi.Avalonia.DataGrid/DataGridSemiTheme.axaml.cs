/*
 * A Styles collection that fills itself from its paired XAML when constructed.
 */
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Semi.Avalonia.DataGrid
{
    public class DataGridSemiTheme : Styles
    {
        public DataGridSemiTheme()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
