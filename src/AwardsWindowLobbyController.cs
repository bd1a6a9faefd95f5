/*
 * Shows a lobby pop-up that lists awards. Init caches the grid, labels and OK button, and it must
 * run before the window is used. ShowAwards then builds one cell per non-tank award from the
 * ReceiveAwardsItem prefab and picks each cell's icon and count text by award type. It also moves
 * the OK button below the rows and reveals the cells one after another through coroutines.
 * Clicking OK, or calling CloseAwardWindow, empties the grid, hides the window and fires the
 * one-shot close callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;
using System.Collections;

public class AwardsWindowLobbyController : MonoBehaviour {

    UIGrid _gdAwards;
    UILabel _lblTitle;
    UILabel _lblContent;
    UIButton _BtnOk;

    /// <summary>
    /// Fired at most once and then reset to null, so a caller must assign it again before each
    /// showing whose closing it wants to hear about.
    /// </summary>
    public System.Action CloseAwardWindowCallBack;

    /// <summary>
    /// ShowAwards and the close path both use the references cached here. Every lookup is by child
    /// name, so these paths must match the window's hierarchy.
    /// </summary>
    public void Init() {
        _gdAwards = transform.Find("Grid").GetComponent<UIGrid>();
        _lblTitle = transform.Find("LabelTitle").GetComponent<UILabel>();
        _lblContent = transform.Find("LblDes").GetComponent<UILabel>();
        _BtnOk = transform.Find("BtnOK").GetComponent<UIButton>();
        _BtnOk.transform.Find("Label").GetComponent<UILabel>().text = "get_reward".Translate();
        _BtnOk.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_BtnOk.onClick, OnClickButton);
    }

    void OnClickButton() {
        // Empties the grid before hiding it, so the next ShowAwards starts without old cells.
        // Deactivating the object also stops any reveal coroutines that are still waiting.
        _gdAwards.ClearChilddren();
        gameObject.SetActive(false);
        if (CloseAwardWindowCallBack != null) {
            CloseAwardWindowCallBack();
            // Cleared after the call, so a later close cannot fire the same handler a second time.
            CloseAwardWindowCallBack = null;
        }
    }
    
    /// <summary>
    /// Same path as pressing OK, for code that closes the window without a click.
    /// </summary>
    public void CloseAwardWindow() {
        OnClickButton();
    }

    /// <summary>
    /// Shows the awards.
    /// 开始显示奖励
    /// </summary>
    /// <param name="infoList">Awards to show.</param>
    /// <param name="title">Title.</param>
    /// <param name="awardContent">Description text.</param>
    public void ShowAwards(List<AwardsInfo> infoList,string title,string awardContent = null) {
        gameObject.SetActive(true);
        _lblTitle.gameObject.SetActive(true);
        _lblTitle.text = title;
        GameObject instance = null;
        // Prefab for each award cell, looked up through GetGameParam and cast to GameObject when
        // instantiated.
        Object prefab = transform.GetGameParam("ReceiveAwardsItem");

        for(int i = 0 ; i < infoList.Count ; i++) {
            AwardsInfo awardsInfoItem = infoList[i];
            // Tank awards get no cell, but they still count in infoList.Count for the button
            // layout below.
            if(awardsInfoItem.AwardType == AwardType.Tank) {
                continue;
            }
            instance = Instantiate(prefab) as GameObject;
            instance.transform.parent = _gdAwards.transform;
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
            instance.transform.localScale = Vector3.one;
            UISprite icon = instance.transform.Find("Animation/Icon").GetComponent<UISprite>();
            UISprite iconChip = instance.transform.Find("Animation/Chips/Icon").GetComponent<UISprite>();
            UISprite iconFrameChip = instance.transform.Find("Animation/Chips/IconFrame").GetComponent<UISprite>();
            // The chip icon and frame start hidden. Only the Chip case turns them on, and it hides
            // the plain icon instead.
            iconChip.gameObject.SetActive(false);
            iconFrameChip.gameObject.SetActive(false);
            UILabel count = instance.transform.Find("Animation/LabelValue").GetComponent<UILabel>();
            UILabel lblDes = instance.transform.Find("Animation/LblDes").GetComponent<UILabel>();
            if(string.IsNullOrEmpty(awardsInfoItem.awardDes)) {
                lblDes.gameObject.SetActive(false);
            } else {
                lblDes.gameObject.SetActive(true);
                lblDes.text = awardsInfoItem.awardDes;
            }
            // The window-wide description is set inside the loop, so it only changes when at least
            // one non-tank award exists.
            if(string.IsNullOrEmpty(awardContent)) {
                _lblContent.gameObject.SetActive(false);
            } else {
                _lblContent.gameObject.SetActive(true);
                _lblContent.text = awardContent;
            }
            switch(awardsInfoItem.AwardType) {
                case AwardType.Property:
                    // TypeID is read as a PlayerAttributeType here. Attribute types without a case
                    // keep the prefab's default sprite but still show Number.
                    switch((PlayerAttributeType)awardsInfoItem.TypeID) {
                        case PlayerAttributeType.Oil:
                            icon.spriteName = "IconYouIcon";
                            break;
                        case PlayerAttributeType.Coin:
                            icon.spriteName = "IconGoldBig";
                            break;
                        case PlayerAttributeType.Diamond:
                            icon.spriteName = "IconDrillBig";
                            break;
                        case PlayerAttributeType.Honor:
                            icon.spriteName = "IconRongyuBig";
                            break;
                        case PlayerAttributeType.Exp:
                            icon.spriteName = "IconExp";
                        break;
                    }
                    count.text = awardsInfoItem.Number.ToString();
                    break;
                case AwardType.DaoJv:
                    // TypeID is an item template id here. If no template matches, the icon keeps
                    // its default sprite.
                    Net.Model.t_item_templete item = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == awardsInfoItem.TypeID);
                    if(item != null) {
                        icon.spriteName = item.res_id;
                    }
                    count.text = awardsInfoItem.Number.ToString();
                    break;
                case AwardType.UnlockTechItem:
                    Net.Model.t_skin_templete templete = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == awardsInfoItem.TypeID);
                    icon.spriteName = templete.thumbnail_res_id;
                    // For unlocks, the count label shows the translated skin name rather than a
                    // number.
                    count.text = templete.name.Translate();
                    break;
                case AwardType.Chip:
                    var chipTemplete = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p=>p.id == awardsInfoItem.TypeID);
                    iconChip.spriteName = chipTemplete.icon;
                    // The frame sprite is chosen from the chip's color, cast to Pingji.
                    iconFrameChip.spriteName = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetNameByPingji((Pingji)chipTemplete.color);
                    iconChip.gameObject.SetActive(true);
                    iconFrameChip.gameObject.SetActive(true);
                    icon.gameObject.SetActive(false);
                    count.text = awardsInfoItem.Number.ToString();
                    break;
            }
            // Hides the cell's first child so that showItem can reveal it later.
            instance.transform.GetChild(0).gameObject.SetActive(false);
        }

        // Row offset for the button: one less than the number of filled rows, but at least one.
        // With maxPerLine 4, 3 awards give 0 and are raised to 1. 4 awards give 1, drop to 0 for
        // the exact fit, and are raised back to 1. 9 awards give 2 with remainder 1, so the offset
        // stays 2.
        int line = infoList.Count / _gdAwards.maxPerLine;
        int multi = infoList.Count % _gdAwards.maxPerLine;
        if(multi == 0) {
            line -- ;
        }
        if(line == 0) {
            line++;
        }
        _BtnOk.transform.localPosition = Vector3.zero;
        float ylocation = (float)line * _gdAwards.cellHeight * -1f + _BtnOk.transform.localPosition.y - 38f;
        
        _BtnOk.transform.localPosition = new Vector3(_BtnOk.transform.localPosition.x, ylocation, _BtnOk.transform.localPosition.z);
        _BtnOk.gameObject.SetActive(true);

        _gdAwards.BeginReposition();
        begionShowAwardItem();
    }
    
    /// <summary>
    /// Delay in seconds between successive cell reveals.
    /// </summary>
    public float AnimationSpeed = 1f;

    /// <summary>
    /// Starts one coroutine per grid child, so child i appears after i * AnimationSpeed seconds.
    /// With the default of 1, the first cell appears at once and the third after 2 seconds.
    /// </summary>
    void begionShowAwardItem() {
        for(int i = 0 ; i < _gdAwards.transform.childCount ; i++) {
            StartCoroutine(showItem(i));
        }
    }

    IEnumerator showItem(int i) {
        yield return new WaitForSeconds(i * AnimationSpeed);
        // Finds the cell by child position, so this relies on the grid's children staying in place
        // until every delay has passed.
        _gdAwards.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
    }

}

/// <summary>
/// Data for one award. AwardType picks the branch in ShowAwards, and TypeID is read as a player
/// attribute, item template id, skin template id or chip template id to match. Number is the count
/// that is shown.
/// </summary>
public class AwardsInfo {
    public AwardType AwardType { get; set; }
    public int TypeID { get; set; }
    public int Number { get; set; }
    public string awardDes { get; set; }
}
