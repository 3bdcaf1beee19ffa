/*
 * Base for a list item component that holds a config of type T and redraws through Refresh
 * whenever the config changes. Listener hooks for the config are kept attached only while the
 * component is active and enabled: SetConfig moves them from the old config to the new one, and
 * OnEnable and OnDisable attach and detach them for the current config. Selection and dirty
 * changes are reported through signals.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class BaseListItem<T> : MonoBehaviour, IListItem
{
    private T config = default;
    public T Config { get => config; set => SetConfig(value); }

    public RectTransform RectTransform => transform as RectTransform;

    private int index;
    int IListItem.Index { get => index; set => index = value; }

    private Action<IListItem, int> sigSelected;
    public Action<IListItem, int> SigSelected { get => sigSelected; set => sigSelected = value; }
    
    private Action<IListItem> sigDirty;
    public Action<IListItem> SigDirty { get => sigDirty; set => sigDirty = value; }

    public abstract void Refresh();

    protected virtual void SetConfig(T config)
    {
        // An equal config returns early, with no listener changes and no Refresh.
        if (EqualityComparer<T>.Default.Equals(this.config, config))
        {
            return;
        }
        
        // Listeners are attached only while active and enabled, so OnEnable and OnDisable handle
        // the rest without double subscription.
        if (this.config != null && isActiveAndEnabled)
        {
            RemoveListeners();
        }

        this.config = config;
        
        if (this.config != null && isActiveAndEnabled)
        {
            AddListeners();
        }

        Refresh();
    }

    protected virtual void OnEnable()
    {
        if (config != null)
        {
            AddListeners();
        }
    }
    
    protected virtual void OnDisable()
    {
        if (config != null)
        {
            RemoveListeners();
        }
    }

    protected virtual void AddListeners()
    {
    }
    
    protected virtual void RemoveListeners()
    {
    }
    
    /// <summary>
    /// For a reference type T this sets null, detaching listeners and calling Refresh with no
    /// config, so Refresh overrides must handle the default value.
    /// </summary>
    public virtual void Clear() => SetConfig(default);
    
    public void SetDirty()
    {
        Refresh();
        // Refresh runs first so listeners of the dirty signal see the updated item.
        sigDirty?.Invoke(this);
    }
    
    /// <summary>
    /// Selecting with no argument reports action id 0.
    /// </summary>
    public void Select() => Select(0);

    public virtual void Select(int actionId)
    {
        SigSelected?.Invoke(this, actionId);
    }
}
