/*
 * Builds an ExampleList over the command-line words, or seven built-in ones, and prints what it
 * shows after each change. Each Step calls Show, which plays one frame so that the list's pending
 * refresh runs in LateUpdate before the shown items are read. The last two lines subscribe to
 * selection and select the first shown item, with no frame after.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Lists the words given, or its own, and prints what the list shows after each step.
var list = new ExampleList(args.Length > 0 ? args : new[] { "flow", "list", "wraps", "its", "words", "in", "lines" });
var words = list.Filler.Words;
void Step(string step) => Console.WriteLine(step + ": " + list.Show());
Step("all words");
// Gets an index into Words, not a position in the shown order; it is kept in a variable so that
// RemoveFilter later gets this very delegate.
Func<int, bool> longWords = index => words[index].Text.Length > 3;
list.Filler.Filter(true, longWords);
list.Filler.Sort((a, b) => string.CompareOrdinal(words[a].Text, words[b].Text));
Step("longer than 3 letters, sorted");
// In vertical mode the viewport width is each line's limit and an item is 10 units per letter, so
// 200 fits 20 letters a line instead of 10.
list.Viewport.sizeDelta = new Vector2(200f, 60f);
Step("viewport 200 wide");
// Child 0 of Content is the first shown item; changing its Word raises Changed, which, as the
// tests show, gets the list laid out again at the next frame.
list.Content.GetChild(0).GetComponent<WordItem>().Config.Text += "ing";
Step("first word changed");
list.Filler.RemoveFilter(longWords);
Step("filter removed");
list.Scroll.ScrollDir = FlowListScroll.ScrollDirection.Horizontal;
Step("horizontal");
list.Filler.SigItemSelected += (item, actionId) => Console.WriteLine($"selected {item.Text} with action {actionId}");
list.Content.GetChild(0).GetComponent<WordItem>().Select(1);

public class Word
{
    private string text;

    public Word(string text) => this.text = text;

    public event Action Changed;

    public string Text
    {
        get => text;
        // Raises Changed on every set, even when the text is unchanged.
        set
        {
            text = value;
            Changed?.Invoke();
        }
    }
}

public class WordItem : BaseListItem<Word>
{
    public string Text { get; private set; }

    public override void Refresh()
    {
        Text = Config?.Text ?? "";
        // Width is 10 per letter and height 20, so "abcdefgh" is 80 x 20 and an empty Text gives a
        // zero-width item.
        RectTransform.sizeDelta = new Vector2(10f * Text.Length, 20f);
    }

    protected override void AddListeners() => Config.Changed += SetDirty;

    protected override void RemoveListeners() => Config.Changed -= SetDirty;
}

public class WordFiller : BaseListFiller<WordItem>
{
    public List<Word> Words;

    public WordItem Prefab { set => prefab = value; }

    protected override int GetItemCount() => Words.Count;

    protected override void FillItem(int index, WordItem item) => item.Config = Words[index];
}

/// <summary>
/// A vertical FlowListScroll 100 x 60 over a WordFiller; Show plays a frame.
/// </summary>
public class ExampleList
{
    public readonly GameObject Root = new GameObject();
    public readonly RectTransform Viewport = new GameObject().GetComponent<RectTransform>();
    public readonly RectTransform Content = new GameObject().GetComponent<RectTransform>();
    public readonly WordFiller Filler;
    public readonly FlowListScroll Scroll;

    public ExampleList(params string[] texts)
    {
        // Root stays inactive until everything is wired, since the engine awakens a component only
        // once it is active, and FlowListScroll's Awake needs the viewport set.
        Root.SetActive(false);
        Viewport.SetParent(Root.transform, false);
        Viewport.sizeDelta = new Vector2(100f, 60f);
        Content.SetParent(Viewport, false);
        Filler = Root.AddComponent<WordFiller>();
        Filler.Words = texts.Select(text => new Word(text)).ToList();
        Filler.Prefab = new GameObject().AddComponent<WordItem>();
        Scroll = Root.AddComponent<FlowListScroll>();
        Scroll.viewport = Viewport;
        Scroll.content = Content;
        Scroll.Filler = Filler;
        Root.SetActive(true);
    }

    public string Show()
    {
        Frame.Play(Root);
        var shown = "";
        for (var i = 0; i < Content.childCount; i++)
        {
            var item = Content.GetChild(i).GetComponent<WordItem>();
            shown += $"{item.Text} ({item.RectTransform.anchoredPosition.x}, {item.RectTransform.anchoredPosition.y}), ";
        }

        // The list sets only the content's scroll-axis size, so in vertical mode its width stays
        // 0.
        return shown + $"content {Content.rect.width} x {Content.rect.height}";
    }
}
