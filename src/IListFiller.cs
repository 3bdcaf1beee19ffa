/*
 * Supplies a list with its item count, and spawns, fills and despawns item views by index.
 */
using System;
using UnityEngine;

public interface IListFiller
{
    Action SigDirty
    {
        get;
        set;
    }

    void FillBaseItem(int index, IListItem item);

    int GetBaseItemCount();

    IListItem SpawnBaseItem(int index, Transform parent);

    void DespawnBaseItem(IListItem item);
}
