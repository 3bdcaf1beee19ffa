/*
 * An item view that holds its index and RectTransform, raises selection and dirty callbacks, and
 * can be cleared or refreshed.
 */
using System;
using UnityEngine;

public interface IListItem
{
    int Index
    {
        get;
        set;
    }

    Action<IListItem, int> SigSelected
    {
        get;
        set;
    }

    Action<IListItem> SigDirty
    {
        get;
        set;
    }

    RectTransform RectTransform
    {
        get;
    }

    void Clear();

    void Refresh();
}
