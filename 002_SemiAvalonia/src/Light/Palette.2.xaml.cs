namespace Semi.Avalonia.Light
{
    public partial class Palette : global::Avalonia.Controls.ResourceDictionary
    {
    }
}
