/*
 * Keeps the list of live scene props for a level. Initialization turns configured detail ids into
 * props one at a time: each load callback instantiates and places the object, attaches the
 * behaviour for its type, registers it, then starts the next load. The completion action runs
 * after the last load. Received hits are routed by configured type, and a received id list prunes
 * props it no longer contains. SceneItemBase.OnDestroy calls RemoveSceneItemList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneItemsController
{
    private List<SceneItemBase> _sceneItemList;

    public SceneItemsController()
    {
        _sceneItemList = new List<SceneItemBase>();
    }

    public List<SceneItemBase> SceneItemList
    {
        get
        {
            return _sceneItemList;
        }
    }
    #region create

    public void InitializeSceneItems(List<int> itemList, Action onComplate)
    {
        List<Net.Model.t_scence_item_details_templete> tList = new List<Net.Model.t_scence_item_details_templete>();
        for (int i = 0; i < itemList.Count; i++)
        {
            // Ids with no details row are dropped here. An empty result completes at once without
            // loading anything.
            Net.Model.t_scence_item_details_templete item = GameSystem.Instance.ResourseManager.BaseData.t_scence_item_details_templete_List.Find(p => p.id == itemList[i]);
            if (item != null)
            {
                tList.Add(item);
            }
        }

        if (tList.Count > 0)
        {
            createItemInScene(tList.ToArray(), tList.Count, 0, onComplate);
        }
        else
        {
            onComplate();
        }
    }

    private void createItemInScene(Net.Model.t_scence_item_details_templete[] itemDetailsList, int count, int index, Action onComplate)
    {
        Net.Model.t_scence_item_templete item = GameSystem.Instance.ResourseManager.BaseData.t_scence_item_templete_List.Find(p => p.id == itemDetailsList[index].type_id);
        // Loads are chained rather than parallel, since the next one starts only inside this
        // callback. With three items, index goes 0, 1, 2, and completion follows the third
        // callback.
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(item.res_id, null, (isSuccess, Obj) =>
       {
           // A failed load places nothing, and the chain goes on with the next item.
           if (isSuccess)
           {
               GameObject go = UnityEngine.Object.Instantiate(Obj) as GameObject;
               go.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.DaoJuContainer;
               // Position is set after parenting and is in world space. Rotation is built from
               // stored quaternion components, not Euler angles, and is local to the container.
               go.transform.position = new Vector3(itemDetailsList[index].px, itemDetailsList[index].py, itemDetailsList[index].pz);
               go.transform.localRotation = new Quaternion(itemDetailsList[index].rx, itemDetailsList[index].ry, itemDetailsList[index].rz, itemDetailsList[index].rw);
               switch ((SceneItemType)item.type)
               {
                   // Props of type None or an unknown type are placed but get no behaviour and are
                   // not registered, so nothing here can later find or prune them.
                   case SceneItemType.None:
                       break;

                   case SceneItemType.CanCrackUp:
                       SceneItemBase ic = go.AddComponent<CrackUpItem>();
                       addItemToList(ic, itemDetailsList[index]);
                       break;
                   case SceneItemType.CrackDrop:
                       ic = go.AddComponent<CrackDropItem>();
                       addItemToList(ic, itemDetailsList[index]);
                       break;
                   case SceneItemType.CrackExplode:
                       ic = go.AddComponent<CrackExplodeItem>();
                       addItemToList(ic, itemDetailsList[index]);
                       break;
                   default:
                       break;
               }
           }

           if (index < count - 1)
           {
               index++;
               createItemInScene(itemDetailsList, itemDetailsList.Length, index, onComplate);
           }
           else
           {
               onComplate.Execute();
           }
       }, true);
    }

    private void addItemToList(SceneItemBase item, Net.Model.t_scence_item_details_templete template)
    {
        // The detail id becomes the ItemID that hits, pruning and OnDestroy use to look items up.
        item.ItemID = template.id;
        _sceneItemList.Add(item);
    }

    #endregion createEnd

    #region OnReceiveItemHit

    /// <summary>
    /// 场景道具受击
    /// </summary>
    /// <param name="scHitItem"></param>
    public void OnReceiveItemHit(ScHitItem scHitItem)
    {
        SceneItemType type = getItemType(scHitItem.ItemId);

        switch (type)
        {
            case SceneItemType.None:
                break;

            // Only explosive props act on a received hit; the other types ignore it here.
            case SceneItemType.CanCrackUp:

                break;
            case SceneItemType.CrackExplode:
                OnItemExplode(scHitItem.ItemId, scHitItem.Uid);
                break;
            case SceneItemType.CrackDrop:

                break;
            default:
                break;
        }
    }

    private void OnItemExplode(int itemId, long uid)
    {
        // The item must still be registered, because Find returns null otherwise and the call
        // throws.
        _sceneItemList.Find(p => p.ItemID == itemId).Execute(uid);
    }

    public void RemoveSceneItemList(int itemId)
    {
        SceneItemBase item = _sceneItemList.Find(p => p.ItemID == itemId);
        if (item != null)
        {
            _sceneItemList.Remove(item);
        }
    }

    private SceneItemType getItemType(int id)
    {
        Net.Model.t_scence_item_details_templete item = GameSystem.Instance.ResourseManager.BaseData.t_scence_item_details_templete_List.Find(p => p.id == id);
        Net.Model.t_scence_item_templete template = GameSystem.Instance.ResourseManager.BaseData.t_scence_item_templete_List.Find(x => x.id == item.type_id);
        return (SceneItemType)template.type;
    }

    #endregion OnReceiveSceneItemHit
    public void OnReceiveItemList(List<int> sceneItemList)
    {
        // Walking backwards keeps the indices valid while items are removed.
        for (int i = _sceneItemList.Count - 1; i >= 0; i--)
        {
            // List<int>.Find returns 0 when nothing matches, so absence is tested against 0, which
            // depends on real item ids being nonzero.
            if (sceneItemList.Find(p => p == _sceneItemList[i].ItemID) == 0)
            {
                // Destroy is deferred to the end of the frame, so the Remove below runs first and
                // the later OnDestroy finds nothing left to remove.
                UnityEngine.Object.Destroy(_sceneItemList[i].gameObject);
                _sceneItemList.Remove(_sceneItemList[i]);
            }
        }
    }
}
