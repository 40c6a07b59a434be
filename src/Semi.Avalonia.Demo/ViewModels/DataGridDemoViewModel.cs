/*
 * Gives the DataGrid page three sample song collections: a plain one, a view grouped by album, and
 * one that the Add command grows. Each calls Song.Samples() anew, so each holds its own Song
 * objects and an edit in one grid does not show in the others.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Avalonia.Collections;
using CommunityToolkit.Mvvm.Input;

namespace Semi.Avalonia.Demo.ViewModels;

public partial class DataGridDemoViewModel
{
    public ObservableCollection<Song> GridData1 { get; } = new(Song.Samples());
    public DataGridCollectionView GridData2 { get; }
    public ObservableCollection<Song> GridData3 { get; } = new(Song.Samples());

    public DataGridDemoViewModel()
    {
        GridData2 = new DataGridCollectionView(Song.Samples());
        // Groups by the Album property path. The samples give three groups: Coastline (3), Long
        // Way Home (2) and Night Garden (3).
        GridData2.GroupDescriptions.Add(new DataGridPathGroupDescription(nameof(Song.Album)));
    }

    /// <summary>
    /// The toolkit generates AddCommand from this method, which appends a placeholder song to
    /// GridData3 only.
    /// </summary>
    [RelayCommand]
    private void Add() => GridData3.Add(new Song("New song", "Unknown", "Unknown", TimeSpan.Zero, 0));
}

public class Song(string title, string artist, string album, TimeSpan duration, int comments)
{
    public string Title { get; set; } = title;
    public string Artist { get; set; } = artist;
    public string Album { get; set; } = album;
    public TimeSpan Duration { get; set; } = duration;
    public int Comments { get; set; } = comments;
    public bool? IsSelected { get; set; } = false;

    /// <summary>
    /// Anything that displays a Song without a template shows its title.
    /// </summary>
    public override string ToString() => Title;

    /// <summary>
    /// Each call returns a new list of eight new Song objects.
    /// </summary>
    public static List<Song> Samples() =>
    [
        new("Morning Tide", "Harbour Lights", "Coastline", new TimeSpan(0, 3, 41), 12),
        new("Paper Kites", "Harbour Lights", "Coastline", new TimeSpan(0, 4, 5), 3),
        new("Low Sun", "Harbour Lights", "Coastline", new TimeSpan(0, 2, 58), 27),
        new("Copper Roads", "The Wayfarers", "Long Way Home", new TimeSpan(0, 5, 12), 8),
        new("Ember", "The Wayfarers", "Long Way Home", new TimeSpan(0, 3, 20), 41),
        new("Quiet Hours", "Mira Vale", "Night Garden", new TimeSpan(0, 4, 33), 0),
        new("Lanterns", "Mira Vale", "Night Garden", new TimeSpan(0, 3, 9), 15),
        new("Glasshouse", "Mira Vale", "Night Garden", new TimeSpan(0, 4, 47), 6),
    ];
}
