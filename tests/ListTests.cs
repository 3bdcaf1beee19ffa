/*
 * xUnit tests that drive ExampleList through the engine stub, playing a frame with Show or
 * SpawnedInFrame whenever the list must refresh. They check the flow layout in both directions,
 * filtering and sorting and the dirty signals these raise, pool reuse by prefab, selection
 * forwarding, when a Word's changes reach an item, and which viewport size changes rebuild the
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using com.torvinex.utils;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, through the example's list, with the rules it rests on.
/// </summary>
public class ListTests
{
    /// <summary>
    /// Assigns rather than adds the handler, so each call replaces the previous counter.
    /// </summary>
    private static int SpawnedInFrame(ExampleList list)
    {
        var spawned = 0;
        list.Filler.SigItemSpawned = item => spawned++;
        Frame.Play(list.Root);
        return spawned;
    }

    [Fact]
    public void ShowsEntriesInFlowAtTheNextFrame()
    {
        var list = new ExampleList("abcdefgh", "ij", "klmnopqrstuvw", "x");
        // Nothing is spawned until a frame runs LateUpdate.
        Assert.Equal(0, list.Content.childCount);
        Assert.Equal("abcdefgh (0, -0), ij (80, -0), klmnopqrstuvw (0, -20), x (0, -40), content 0 x 60", list.Show());
        list.Scroll.ScrollDir = FlowListScroll.ScrollDirection.Horizontal;
        Assert.EndsWith("klmnopqrstuvw (0, -40), x (130, -0), content 140 x 60", list.Show());
        // With no prefab no item spawns, so the content keeps height 60 from the vertical layout
        // and gets width 0.
        list.Filler.Prefab = null;
        list.Filler.SetDirty();
        Assert.Equal("content 0 x 60", list.Show());
    }

    [Fact]
    public void FilterAndSortChooseAndOrderTheShownEntries()
    {
        var list = new ExampleList("a", "b", "c", "d", "e");
        var dirty = 0;
        ((IListFiller)list.Filler).SigDirty += () => dirty++;
        Func<int, bool> keepOneAndThree = index => index == 1 || index == 3;

        // Only the first Filter and the Sort raise SigDirty; repeating the same filter and passing
        // null add none, so dirty is 2. Indices 1 and 3 keep b and d, and the reversed comparer
        // puts d first.
        list.Filler.Filter(true, keepOneAndThree);
        list.Filler.Filter(true, keepOneAndThree);
        list.Filler.Filter(true, null);
        list.Filler.Sort((a, b) => b - a);
        Assert.Equal((2, "d (0, -0), b (10, -0), content 0 x 20"), (dirty, list.Show()));
        list.Filler.Sort(null);
        Assert.StartsWith("b (0, -0), d (10, -0), c", list.Show());
        list.Filler.RemoveFilter(keepOneAndThree);
        Assert.StartsWith("a (0, -0), b", list.Show());
        list.Filler.Filter(true, keepOneAndThree);
        list.Filler.RemoveAllFilters();
        // Sort(null), RemoveFilter, Filter and RemoveAllFilters add one each, 6 in all, and all
        // five words spawn in the next frame.
        Assert.Equal((6, 5), (dirty, SpawnedInFrame(list)));
    }

    [Fact]
    public void ReleasedItemsComeBackForTheirOwnPrefabOnly()
    {
        var filler = new ExampleList("a").Filler;
        var pool = filler.GetComponent<GameObjectPool>();
        var reported = new List<WordItem>();
        filler.SigItemSpawned += reported.Add;
        filler.SigItemDespawned += reported.Add;

        var item = filler.SpawnBaseItem(0, null);
        filler.DespawnBaseItem(item);
        // The pool sits on Root with the filler, and a despawned item waits under it, inactive.
        Assert.Equal((false, pool.transform), (reported[0].gameObject.activeSelf, reported[0].transform.parent));
        Assert.NotSame(item, pool.TryGetC(new GameObject().AddComponent<WordItem>(), null, false));
        Assert.Same(item, filler.SpawnBaseItem(0, null));
        Assert.Equal(new[] { item, item, item }, reported);
    }

    [Fact]
    public void SelectionReachesTheFillerUntilTheItemIsDespawned()
    {
        var filler = new ExampleList("a").Filler;
        var selected = new List<(WordItem, int)>();
        filler.SigItemSelected += (item, actionId) => selected.Add((item, actionId));
        var item = (WordItem)filler.SpawnBaseItem(0, null);
        item.Select(1);
        filler.DespawnBaseItem(item);
        item.Select(2);
        Assert.Equal(new[] { (item, 1) }, selected);
    }

    [Fact]
    public void ConfigChangesReachTheItemThenTheListOnlyWhileBound()
    {
        var list = new ExampleList("ab", "cd");
        list.Show();
        var word = list.Filler.Words[0];
        word.Text = "abcdefghij";
        // A 100-wide word fills the 100-wide line, so cd wraps to 20 down.
        Assert.Equal("abcdefghij (0, -0), cd (0, -20), content 0 x 40", list.Show());

        var item = new GameObject().AddComponent<WordItem>();
        var dirty = 0;
        item.SigDirty += changed => dirty++;
        item.gameObject.SetActive(false);
        item.Config = word;
        item.gameObject.SetActive(true);
        word.Text = "b";
        item.enabled = false;
        word.Text = "c";
        item.Config = word;
        // Only the change to b counted: while disabled the item neither counts c nor refreshes
        // when given the same Word again.
        Assert.Equal((1, "b"), (dirty, item.Text));
        item.enabled = true;
        item.Clear();
        word.Text = "d";
        // After Clear the item shows empty text and no longer counts its Word's changes.
        Assert.Equal((1, ""), (dirty, item.Text));
    }

    [Fact]
    public void CrossAxisSizeChangeRefreshesTheListOnce()
    {
        var list = new ExampleList("a", "b");
        list.Show();
        list.Viewport.sizeDelta = new Vector2(200f, 60f);
        // A width change refreshes once; a height change is along the vertical scroll axis and
        // spawns nothing, while in horizontal mode height is the cross axis.
        Assert.Equal((2, 0), (SpawnedInFrame(list), SpawnedInFrame(list)));
        list.Viewport.sizeDelta = new Vector2(200f, 80f);
        Assert.Equal(0, SpawnedInFrame(list));
        list.Scroll.ScrollDir = FlowListScroll.ScrollDirection.Horizontal;
        list.Show();
        list.Viewport.sizeDelta = new Vector2(200f, 40f);
        Assert.Equal(2, SpawnedInFrame(list));
        // With the viewport's helper disabled, a size change no longer rebuilds the list.
        list.Viewport.GetComponent<FlowListScrollHelper>().enabled = false;
        list.Viewport.sizeDelta = new Vector2(200f, 20f);
        Assert.Equal(0, SpawnedInFrame(list));

        var standardError = Console.Error;
        var error = new StringWriter();
        Console.SetError(error);
        new GameObject().AddComponent<FlowListScrollHelper>().SetScrollDirection(FlowListScroll.ScrollDirection.Vertical);
        Console.SetError(standardError);
        Assert.Contains("No FlowListScroll set", error.ToString());
    }
}
