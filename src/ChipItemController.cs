/*
 * Draws one chip slot. A filled slot shows the chip icon, level and frame from its template. An
 * empty slot shows a lock or an add icon, depending on curChipIndex against unlockIndex. InitData
 * must run before UpdateUI, because UpdateUI uses the sprite and label references it caches. A
 * filled slot also carries a ChipInfoController, so clicking it opens the chip tooltip, and
 * emptying the slot removes that component.
 */
using UnityEngine;

public class ChipItemController : MonoBehaviour {

    public ChipTrenchInfo itemData;
    public int unlockIndex;
    public int curChipIndex;

    UISprite _spLock;
    UISprite _spChipFrame;
    UISprite _spChip;
    UISprite _spAdd;
    UILabel _lblLevel;

    // Use this for initialization
    public void InitData()
    {
        _spLock = transform.Find("SpriteLock").GetComponent<UISprite>();
        _spChipFrame = GetComponent<UISprite>();
        _spChip = transform.Find("SpriteTechnical").GetComponent<UISprite>();
        _spAdd = transform.Find("AddIcon").GetComponent<UISprite>();
        _lblLevel = transform.Find("LabelLevel").GetComponent<UILabel>();
    }

    public void UpdateUI()
    {
        // A null itemData or a ChipId of -1 both count as an empty slot.
        if (itemData != null && itemData.ChipId != -1)
        {
            // 获取当前芯片的模板
            var chipTemp = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == itemData.ChipId);

            _lblLevel.gameObject.SetActive(true);
            _spChip.gameObject.SetActive(true);

            _spChip.spriteName = chipTemp.icon;
            // The frame sprite is chosen by casting the template's color to Pingji.
            _spChipFrame.spriteName = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetNameByPingji((Pingji)chipTemp.color);
            _lblLevel.text = "LV" + chipTemp.level.ToString();

            _spLock.gameObject.SetActive(false);
            _spAdd.gameObject.SetActive(false);

            // An existing component is reused and a missing one is added, and either way it gets
            // the new template and rebuilds its tip data.
            ChipInfoController chipInfo = this.gameObject.GetComponent<ChipInfoController>();
            if(chipInfo == null)
            {
                chipInfo = this.gameObject.AddComponent<ChipInfoController>();
                chipInfo.chipInfoTemp = chipTemp;
                chipInfo.InitData();
            }
            else
            {
                chipInfo.chipInfoTemp = chipTemp;
                chipInfo.InitData();
            }
        }
        
        else            // 当前为空芯片状态
        {
            var chipInfo = this.gameObject.GetComponent<ChipInfoController>();
            if (chipInfo != null)
            {
                // DestroyImmediate removes the component at once, so the empty slot stops opening
                // a chip tooltip when clicked.
                DestroyImmediate(chipInfo);
            }
            // Example: with unlockIndex 3, slots with curChipIndex 3 or more show the lock, while
            // slots 0 to 2 show the add icon.
            if (curChipIndex >= unlockIndex)
            {
                _spLock.gameObject.SetActive(true);
                _spChipFrame.spriteName = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetNameByPingji(Pingji.white);
                _spChip.gameObject.SetActive(false);
                _spAdd.gameObject.SetActive(false);
                _lblLevel.gameObject.SetActive(false);
            }
            else
            {
                _spAdd.gameObject.SetActive(true);
                _spChipFrame.spriteName = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetNameByPingji(Pingji.white); ;
                _spChip.gameObject.SetActive(false);
                _spLock.gameObject.SetActive(false);
                _lblLevel.gameObject.SetActive(false);
            }
        }
    }

}
