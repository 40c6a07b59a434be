/*
 * Avalonia user control whose constructor builds its layout from markup.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace Sync.Views;

public partial class AccederView : UserControl
{
    public AccederView()
    {
        // Named child controls exist only after this call.
        InitializeComponent();
    }
}
