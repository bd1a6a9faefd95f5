using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of instances of loaded prefabs (bullets, effects, drops, floating numbers), one pool per
/// resource id. The sizes come from the resource's ResourseItemInfo (ObjectPoolMinSize built in
/// advance, at most ObjectPoolMaxSize kept idle), the prefab from
/// WWWResourceManager.LoadResourceByID. Instances are handed out inactive; a borrowed one comes
/// back through GiveBackObj, a taken one belongs to the caller. Idle instances live under a
/// "ObjectPool" object kept across scene loads, until ClearAll.
/// </summary>
public class ObjectPoolManager
{
    private GameObject _poolRoot;

    /// <summary>
    /// Pools by resource id.
    /// </summary>
    private Dictionary<string, PoolItem> _poolItems = new Dictionary<string, PoolItem>();

    /// <summary>
    /// Borrowed instances (by instance id) and the pool they go back to.
    /// </summary>
    private Dictionary<int, PoolItem> _borrowedObjects = new Dictionary<int, PoolItem>();

    public ObjectPoolManager()
    {
    }

    /// <summary>
    /// Builds the pools of the given resource ids, one after another: ObjectPoolMinSize inactive
    /// instances each. Ids not in the resource list, or whose prefab fails to load, are logged and
    /// skipped. onDone runs once all are built.
    /// </summary>
    public void InitPoolList(List<string> resourceIDList, Action onDone)
    {
        initPool(resourceIDList, 0, onDone);
    }

    /// <summary>
    /// Hands out an inactive instance of the resource (null if it cannot be loaded). It must come
    /// back through GiveBackObj.
    /// </summary>
    public void BorrowObj(string resourceID, Action<GameObject> onComplete)
    {
        getObj(resourceID, true, onComplete);
    }

    public void BorrowObjByResName(string resourceName, Action<GameObject> onComplete)
    {
        getResourceID(resourceName, resourceID => BorrowObj(resourceID, onComplete), onComplete);
    }

    /// <summary>
    /// Hands out an inactive instance of the resource for good: the pool forgets it (null if it
    /// cannot be loaded).
    /// </summary>
    public void TakeObj(string resourceID, Action<GameObject> onComplete)
    {
        getObj(resourceID, false, onComplete);
    }

    public void TakeObjByResName(string resourceName, Action<GameObject> onComplete)
    {
        getResourceID(resourceName, resourceID => TakeObj(resourceID, onComplete), onComplete);
    }

    /// <summary>
    /// Takes back a borrowed instance: deactivated and kept idle while its pool has room, destroyed
    /// otherwise. An object that is not borrowed from a live pool (taken, or its pool removed) is
    /// destroyed; one already idle stays as it is.
    /// </summary>
    public void GiveBackObj(GameObject obj)
    {
        if (!obj)
        {
            return;
        }

        int instanceID = obj.GetInstanceID();
        PoolItem poolItem;
        if (_borrowedObjects.TryGetValue(instanceID, out poolItem))
        {
            _borrowedObjects.Remove(instanceID);
            PoolItem curPoolItem;
            if (_poolItems.TryGetValue(poolItem.ResourceID, out curPoolItem) && curPoolItem == poolItem
                && poolItem.IdleObjectList.Count < poolItem.ResItemInfo.ObjectPoolMaxSize)
            {
                putIdle(poolItem, obj);
            }
            else
            {
                UnityEngine.Object.Destroy(obj);
            }
        }
        else if (!isIdle(obj))
        {
            UnityEngine.Object.Destroy(obj);
        }
    }

    /// <summary>
    /// Drops the pool of a resource and destroys its idle instances; instances still borrowed are
    /// destroyed when given back.
    /// </summary>
    public void RemovePoolItem(string resourceID)
    {
        PoolItem poolItem;
        if (resourceID != null && _poolItems.TryGetValue(resourceID, out poolItem))
        {
            _poolItems.Remove(resourceID);
            destroyIdleObjects(poolItem);
        }
    }

    /// <summary>
    /// Drops every pool and destroys every instance still known, idle or borrowed.
    /// </summary>
    public void ClearAll()
    {
        foreach (PoolItem poolItem in _poolItems.Values)
        {
            destroyIdleObjects(poolItem);
        }
        foreach (int instanceID in _borrowedObjects.Keys)
        {
            PoolItem poolItem = _borrowedObjects[instanceID];
            GameObject borrowedObj = poolItem.BorrowedObjects.ContainsKey(instanceID) ? poolItem.BorrowedObjects[instanceID] : null;
            if (borrowedObj)
            {
                UnityEngine.Object.Destroy(borrowedObj);
            }
        }
        _poolItems.Clear();
        _borrowedObjects.Clear();

        if (_poolRoot)
        {
            UnityEngine.Object.Destroy(_poolRoot);
        }
        _poolRoot = null;
    }

    private void initPool(List<string> resourceIDList, int index, Action onDone)
    {
        if (index >= resourceIDList.Count)
        {
            if (onDone != null)
            {
                onDone();
            }
            return;
        }

        Action next = () => initPool(resourceIDList, index + 1, onDone);
        PoolItem poolItem = getPoolItem(resourceIDList[index]);
        if (poolItem == null)
        {
            next();
            return;
        }

        fillPool(poolItem, next);
    }

    /// <summary>
    /// Adds idle instances until the pool holds ObjectPoolMinSize of them.
    /// </summary>
    private void fillPool(PoolItem poolItem, Action onComplete)
    {
        if (poolItem.IdleObjectList.Count >= poolItem.ResItemInfo.ObjectPoolMinSize)
        {
            onComplete();
            return;
        }

        createInstance(poolItem, obj =>
        {
            if (obj)
            {
                putIdle(poolItem, obj);
                fillPool(poolItem, onComplete);
            }
            else
            {
                onComplete();
            }
        });
    }

    private void getObj(string resourceID, bool isBorrow, Action<GameObject> onComplete)
    {
        PoolItem poolItem = getPoolItem(resourceID);
        if (poolItem == null)
        {
            onComplete(null);
            return;
        }

        GameObject obj = takeIdle(poolItem);
        if (obj)
        {
            handOut(poolItem, obj, isBorrow, onComplete);
        }
        else
        {
            createInstance(poolItem, newObj =>
            {
                if (newObj)
                {
                    handOut(poolItem, newObj, isBorrow, onComplete);
                }
                else
                {
                    onComplete(null);
                }
            });
        }
    }

    private void handOut(PoolItem poolItem, GameObject obj, bool isBorrow, Action<GameObject> onComplete)
    {
        obj.transform.parent = null;
        if (isBorrow)
        {
            int instanceID = obj.GetInstanceID();
            _borrowedObjects[instanceID] = poolItem;
            poolItem.BorrowedObjects[instanceID] = obj;
        }
        onComplete(obj);
    }

    /// <summary>
    /// The pool of a resource id, made on first use from its entry in the resource list; null
    /// (logged) when the id is not in the list.
    /// </summary>
    private PoolItem getPoolItem(string resourceID)
    {
        if (string.IsNullOrEmpty(resourceID))
        {
            Logger.LogError("ObjectPoolManager: empty resource id");
            return null;
        }

        PoolItem poolItem;
        if (!_poolItems.TryGetValue(resourceID, out poolItem))
        {
            ResourseItemInfo resItemInfo = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResID(resourceID);
            if (resItemInfo == null)
            {
                Logger.LogError("ObjectPoolManager: resource not found, resourceID:" + resourceID);
                return null;
            }
            poolItem = new PoolItem(resourceID, resItemInfo);
            _poolItems.Add(resourceID, poolItem);
        }
        return poolItem;
    }

    private void getResourceID(string resourceName, Action<string> onFound, Action<GameObject> onComplete)
    {
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceID(resourceName, (isSuccess, resourceID) =>
        {
            if (isSuccess)
            {
                onFound(resourceID);
            }
            else
            {
                Logger.LogError("ObjectPoolManager: resource not found, resourceName:" + resourceName);
                onComplete(null);
            }
        });
    }

    /// <summary>
    /// A new inactive instance of the pool's prefab; null when the prefab does not load.
    /// </summary>
    private void createInstance(PoolItem poolItem, Action<GameObject> onComplete)
    {
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(poolItem.ResourceID, null, (isSuccess, prefab) =>
        {
            GameObject obj = null;
            if (isSuccess && prefab)
            {
                obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
            }
            if (obj)
            {
                obj.SetActive(false);
            }
            else
            {
                Logger.LogError("ObjectPoolManager: prefab not loaded, resourceID:" + poolItem.ResourceID);
            }
            onComplete(obj);
        });
    }

    private GameObject takeIdle(PoolItem poolItem)
    {
        while (poolItem.IdleObjectList.Count > 0)
        {
            GameObject obj = poolItem.IdleObjectList[poolItem.IdleObjectList.Count - 1];
            poolItem.IdleObjectList.RemoveAt(poolItem.IdleObjectList.Count - 1);
            // An idle instance destroyed with its scene or by a caller is skipped.
            if (obj)
            {
                return obj;
            }
        }
        return null;
    }

    private void putIdle(PoolItem poolItem, GameObject obj)
    {
        poolItem.BorrowedObjects.Remove(obj.GetInstanceID());
        obj.SetActive(false);
        obj.transform.parent = getPoolRoot().transform;
        poolItem.IdleObjectList.Add(obj);
    }

    private bool isIdle(GameObject obj)
    {
        foreach (PoolItem poolItem in _poolItems.Values)
        {
            if (poolItem.IdleObjectList.Contains(obj))
            {
                return true;
            }
        }
        return false;
    }

    private void destroyIdleObjects(PoolItem poolItem)
    {
        foreach (GameObject obj in poolItem.IdleObjectList)
        {
            if (obj)
            {
                UnityEngine.Object.Destroy(obj);
            }
        }
        poolItem.IdleObjectList.Clear();
    }

    private GameObject getPoolRoot()
    {
        if (!_poolRoot)
        {
            _poolRoot = new GameObject("ObjectPool");
            UnityEngine.Object.DontDestroyOnLoad(_poolRoot);
        }
        return _poolRoot;
    }

    /// <summary>
    /// The pool of one resource: its list entry (sizes), its idle and borrowed instances.
    /// </summary>
    private class PoolItem
    {
        public readonly string ResourceID;
        public readonly ResourseItemInfo ResItemInfo;
        public readonly List<GameObject> IdleObjectList = new List<GameObject>();
        public readonly Dictionary<int, GameObject> BorrowedObjects = new Dictionary<int, GameObject>();

        public PoolItem(string resourceID, ResourseItemInfo resItemInfo)
        {
            ResourceID = resourceID;
            ResItemInfo = resItemInfo;
        }
    }
}
