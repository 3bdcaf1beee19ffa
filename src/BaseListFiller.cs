/*
 * Supplies pooled list items to a list view through IListFiller: the caller asks GetBaseItemCount,
 * then spawns items and fills each one by its visible position. When filters or a sort are set,
 * GetBaseItemCount rebuilds a map from visible positions to source indices, and FillBaseItem reads
 * that map, so the count must be taken again before filling after any filter or sort change.
 * Filter and sort changes raise the dirty signal so the owner can query again. While spawned, each
 * item's selection is forwarded to SigItemSelected.
 */
using System;
using System.Collections.Generic;
using com.torvinex.utils;
using UnityEngine;

public abstract class BaseListFiller<T> : MonoBehaviour, IListFiller where T : MonoBehaviour, IListItem
{
    [SerializeField] protected T prefab;

    protected GameObjectPool pool;

    public Action<T> SigItemSpawned;
    public Action<T> SigItemDespawned;
    public Action<T, int> SigItemSelected;
    
    private Action sigDirty;
    Action IListFiller.SigDirty { get => sigDirty; set => sigDirty = value; }

    private List<Func<int, bool>> filterFuncs = new();
    private readonly List<int> indices = new();
    private Comparison<int> sortFunc;

    private bool useIndices;

    protected virtual void Awake()
    {
        pool = gameObject.AddComponent<GameObjectPool>();
        if (prefab != null)
        {
            prefab.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// The position is mapped through the index list when one is in use: if filtering keeps source
    /// items 0 and 3, indices is [0, 3] and position 1 fills source item 3.
    /// </summary>
    public void FillBaseItem(int index, IListItem item)  => FillItem(useIndices ? indices[index] : index, (T)item);

    protected abstract void FillItem(int index, T item);

    public int GetBaseItemCount()
    {
        // This is recomputed on every call, so removing the last filter and the sort returns to
        // direct indexing.
        useIndices = filterFuncs.Count > 0 || sortFunc != null;
        
        if (useIndices)
        {
            indices.Clear();

            for (var i = 0; i < GetItemCount(); i++)
            {
                // An item is kept only if every filter accepts it; with only a sort set, every
                // item is kept.
                if (filterFuncs.Count == 0 || filterFuncs.TrueForAll(filterFunc => filterFunc(i)))
                {
                    indices.Add(i);
                }
            }
        }

        if (sortFunc != null)
        {
            // The comparison receives source indices, not positions, and reorders the kept ones.
            indices.Sort(sortFunc);
        }

        return useIndices ? indices.Count : GetItemCount();
    }

    protected abstract int GetItemCount();

    public IListItem SpawnBaseItem(int index, Transform parent)
    {
        var prefab = GetItemPrefab(index);
        var item = pool.TryGetC<T>(prefab, parent, false);

        // A null item is returned without setup or signal hookup.
        if (item != null)
        {
            item.transform.localScale = prefab.transform.localScale;
            // The item stores the visible position passed in, not the mapped source index.
            item.Index = index;
            OnItemSpawned(item);
        }

        return item;
    }

    public void DespawnBaseItem(IListItem item)
    {
        // The selection handler is removed before release, so a reused item does not report to
        // this filler twice.
        OnItemDespawned((T)item);
        GameObjectPool.Release(((T)item).gameObject);
    }

    private void OnItemSpawned(T item)
    {
        item.SigSelected += OnItemSelected;

        SigItemSpawned?.Invoke(item);
    }

    private void OnItemDespawned(T item)
    {
        item.SigSelected -= OnItemSelected;

        SigItemDespawned?.Invoke(item);
    }
    
    private void OnItemSelected(IListItem item, int actionId) => OnItemSelected((T)item, actionId);

    protected virtual void OnItemSelected(T item, int actionId)
    {
        SigItemSelected?.Invoke(item, actionId);
    }
    
    protected virtual T GetItemPrefab(int index) => prefab;

    public void SetDirty()
    {
        sigDirty?.Invoke();
    }

    public void Filter(bool enable, Func<int, bool> filter)
    {
        if (filter == null)
        {
            return;
        }

        // Adding a filter that is already present changes nothing and raises no dirty signal.
        if (enable && filterFuncs.Contains(filter))
        {
            return;
        }
        
        if (enable)
        {
            filterFuncs.Add(filter);
        }
        else
        {
            filterFuncs.Remove(filter);
        }

        SetDirty();
    }

    public void RemoveFilter(Func<int, bool> filter)
    {
        if (filterFuncs.Contains(filter))
        {
            filterFuncs.Remove(filter);
        }
        
        SetDirty();
    }

    public void RemoveAllFilters()
    {
        filterFuncs.Clear();
        SetDirty();
    }

    public void Sort(Comparison<int> sort)
    {
        // Passing null clears sorting; the dirty signal is raised even when the comparison is
        // unchanged.
        if (sortFunc != sort)
        {
            sortFunc = sort;
        }
        
        SetDirty();
    }
}
