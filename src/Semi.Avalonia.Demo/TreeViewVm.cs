/*
 * Builds fixed sample trees for the TreeView page, once per instance. One tree uses a single
 * recursive record type, and the other has three levels that are each a different record type.
 */
using System.Collections.Generic;
using System.Linq;

namespace Semi.Avalonia.Demo.Pages;

/// <summary>Sample items for the TreeView page: a nested Items tree and a tree of three item types.</summary>
public class TreeViewVm
{
    /// <summary>
    /// There are 3 roots with 3 children each and 2 leaves under each child, 30 nodes in all, with
    /// headers such as "Item 2.3.1". Leaves get an empty list rather than null.
    /// </summary>
    public List<TreeViewItemVm> Items { get; } = Enumerable.Range(1, 3).Select(i => new TreeViewItemVm($"Item {i}",
        Enumerable.Range(1, 3).Select(j => new TreeViewItemVm($"Item {i}.{j}",
            Enumerable.Range(1, 2).Select(k => new TreeViewItemVm($"Item {i}.{j}.{k}", [])).ToList())).ToList())).ToList();

    /// <summary>
    /// There are 2 items per level, giving 2 FirstItem, 4 SecondItem and 8 ThirdItem. ThirdItem has
    /// no Children.
    /// </summary>
    public List<FirstItem> TypedItems { get; } = Enumerable.Range(1, 2).Select(i => new FirstItem($"First {i}",
        Enumerable.Range(1, 2).Select(j => new SecondItem($"Second {i}.{j}",
            Enumerable.Range(1, 2).Select(k => new ThirdItem($"Third {i}.{j}.{k}")).ToList())).ToList())).ToList();
}

public record TreeViewItemVm(string Header, List<TreeViewItemVm> Items);
public record FirstItem(string Name, List<SecondItem> Children);
public record SecondItem(string Name, List<ThirdItem> Children);
public record ThirdItem(string Name);
