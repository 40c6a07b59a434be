/*
 * Code-behind for a demo page whose constructor only loads its markup.
 */
using Avalonia.Controls;

namespace Semi.Avalonia.Demo.Pages
{
    public partial class TextBoxDemo : UserControl
    {
        public TextBoxDemo()
        {
            // Builds the controls declared in the page's XAML.
            this.InitializeComponent();
        }
    }
}
