/*
 * Keeps a FlowListScroll in step with its own RectTransform by marking the list for refresh
 * whenever the size across the scroll axis changes. Setup runs after Awake, storing the list and
 * direction and recording a starting size. Each later dimension change compares against that
 * stored size.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[AddComponentMenu("")]
public class FlowListScrollHelper : UIBehaviour
{
    private RectTransform rectTransform;
    private FlowListScroll flowListScroll;
    private FlowListScroll.ScrollDirection scrollDirection;

    /// <summary>
    /// Cross-axis size at the last check, so a refresh is marked only when the size actually
    /// changes.
    /// </summary>
    private float lastSize;


    protected override void Awake()
    {
        base.Awake();
        rectTransform = GetComponent<RectTransform>();
    }


    public void Setup(FlowListScroll flowListScroll)
    {
        this.flowListScroll = flowListScroll;

        SetScrollDirection(flowListScroll.ScrollDir);
    }


    public void SetScrollDirection(FlowListScroll.ScrollDirection scrollDirection)
    {
        if (!flowListScroll)
        {
            Debug.LogError("No FlowListScroll set in FlowListScrollHelper when trying to set the scroll direction.");
            return;
        }

        this.scrollDirection = scrollDirection;
        // Resets the baseline to the new axis so that switching direction alone doesn't mark a
        // refresh.
        lastSize = GetSize();
    }


    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();

        // A disabled helper ignores resizes and keeps its old baseline.
        if (!isActiveAndEnabled)
        {
            return;
        }

        if (!flowListScroll)
        {
            return;
        }

        float newSize = GetSize();

        if (newSize != lastSize)
        {
            lastSize = newSize;
            flowListScroll.SetMarkForRefresh();
        }
    }


    private float GetSize()
    {
        // Vertical lists measure width and horizontal ones measure height; any other direction
        // returns 0, so no refresh is ever marked.
        switch (scrollDirection)
        {
            case FlowListScroll.ScrollDirection.Vertical:
                return rectTransform.rect.width;

            case FlowListScroll.ScrollDirection.Horizontal:
                return rectTransform.rect.height;

            default:
                return 0f;
        }
    }
}
