/*
 * Offers every SplitView pane placement and display mode for pickers, and a new list of the sample
 * songs.
 */
using System;
using System.Collections.Generic;
using Avalonia.Controls;

namespace Semi.Avalonia.Demo.ViewModels;

public class SplitViewDemoViewModel
{
    public static SplitViewPanePlacement[] Placements { get; } = Enum.GetValues<SplitViewPanePlacement>();
    public static SplitViewDisplayMode[] DisplayModes { get; } = Enum.GetValues<SplitViewDisplayMode>();

    public List<Song> Songs { get; } = Song.Samples();
}
