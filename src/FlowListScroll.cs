/*
 * A ScrollRect that lays its filler's items out in lines across the scroll axis, starting a new
 * line when the next item would pass the viewport's cross size. Setting Filler or ScrollDir, or a
 * dirty signal from the filler or a shown item, only sets a flag; LateUpdate then rebuilds at most
 * once a frame by despawning every item and spawning all again. Awake adds the helper to the
 * viewport, so viewport must be set before the component wakes, and ScrollDir works only after.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its filler's entries side by side across the scroll axis, wrapping when the viewport is
/// full; SetMarkForRefresh refreshes it at the next LateUpdate.
/// </summary>
public class FlowListScroll : ScrollRect
{
    public enum ScrollDirection
    {
        Vertical,
        Horizontal
    }

    [SerializeField] private ScrollDirection scrollDirection;

    private readonly List<IListItem> items = new();
    private FlowListScrollHelper helper;
    private IListFiller filler;
    private bool markedForRefresh;

    public ScrollDirection ScrollDir
    {
        get => scrollDirection;
        set
        {
            scrollDirection = value;
            helper.SetScrollDirection(value);
            SetMarkForRefresh();
        }
    }

    public IListFiller Filler
    {
        get => filler;
        set
        {
            filler = value;
            filler.SigDirty += SetMarkForRefresh;
            SetMarkForRefresh();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        helper = viewport.gameObject.AddComponent<FlowListScrollHelper>();
        helper.Setup(this);
    }

    public void SetMarkForRefresh()
    {
        markedForRefresh = true;
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();

        if (markedForRefresh && filler != null)
        {
            // Cleared before Refresh, so a mark raised during it is kept for the next frame.
            markedForRefresh = false;
            Refresh();
        }
    }

    private void OnItemDirty(IListItem item) => SetMarkForRefresh();

    private void Refresh()
    {
        foreach (var item in items)
        {
            item.SigDirty -= OnItemDirty;
            item.Clear();
            filler.DespawnBaseItem(item);
        }

        items.Clear();

        var isVertical = scrollDirection == ScrollDirection.Vertical;
        var lineLimit = isVertical ? viewport.rect.width : viewport.rect.height;
        float across = 0f, along = 0f, lineSize = 0f;

        var count = filler.GetBaseItemCount();
        for (var i = 0; i < count; i++)
        {
            var item = filler.SpawnBaseItem(i, content);
            if (item == null)
            {
                continue;
            }

            filler.FillBaseItem(i, item);
            // Subscribed after FillBaseItem, so dirty signals raised by filling do not mark the
            // list again.
            item.SigDirty += OnItemDirty;
            items.Add(item);

            var rect = item.RectTransform.rect;
            var itemAcross = isVertical ? rect.width : rect.height;
            var itemAlong = isVertical ? rect.height : rect.width;

            // An item wider than the limit still gets a line to itself. With a 100-wide viewport:
            // 80 goes at 0, 20 at 80 since 100 is not over the limit, 130 wraps to 20 down, and 10
            // wraps to 40 down, giving height 60.
            if (across + itemAcross > lineLimit)
            {
                along += lineSize;
                across = 0f;
                lineSize = 0f;
            }

            item.RectTransform.anchoredPosition = isVertical ? new Vector2(across, -along) : new Vector2(along, -across);
            across += itemAcross;
            lineSize = Math.Max(lineSize, itemAlong);
        }

        var size = content.sizeDelta;
        content.sizeDelta = isVertical ? new Vector2(size.x, along + lineSize) : new Vector2(along + lineSize, size.y);
    }
}
