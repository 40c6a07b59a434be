/*
 * A Styles collection whose content is loaded from its paired XAML file.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

namespace Semi.Avalonia.TreeDataGrid
{
    public class TreeDataGridSemiTheme : Styles
    {
        public TreeDataGridSemiTheme()
        {
            // Fills this instance from the matching compiled XAML; without this call it stays
            // empty.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
