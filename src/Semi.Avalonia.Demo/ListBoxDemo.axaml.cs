/*
 * Demo page holding a fixed five-string list for its markup, which InitializeComponent loads.
 */
using System.Collections;
using System.Collections.Generic;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;

namespace Semi.Avalonia.Demo.Pages;

public partial class ListBoxDemo : UserControl
{
    /// <summary>
    /// The initializer runs before the constructor body, so Items is already set when the markup
    /// loads.
    /// </summary>
    public IEnumerable Items { get; set; } = new List<string> {"Robin", "Kestrel", "Marten", "Mx.42", "Wren"};
    
    public ListBoxDemo()
    {
        InitializeComponent();
    }
}
