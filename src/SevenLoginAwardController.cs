/*
 * Shows the seven-day login rewards. Each time the menu is entered, it registers as the
 * receive-complete callback on the player's seven-login info. It then groups reward entries by day
 * from the template table and passes them to a UISevenLoginAward component created in OnInitMenu.
 * Each day's entries are parsed from the template's prop, item and chip reward strings into
 * SevenAwardInfo records. Leaving the menu clears the callback, and the check methods and
 * GetCurSevenAward read the player's seven-login state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Net.Model;


public class SevenLoginAwardController : LobbyMenuBase
{

    /// <summary>
    /// Added and initialized in OnInitMenu, and must exist before OnNavigatedTo hands it data.
    /// </summary>
    private UISevenLoginAward uiSevenLoginAward;





    public override void OnInitMenu()
    {
        base.OnInitMenu();

        uiSevenLoginAward = gameObject.AddComponent<UISevenLoginAward>();
        uiSevenLoginAward.InitUI();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // Assigning the callback replaces any earlier one, so later receive updates redraw this
        // view while it is shown. OnNavigatedFrom sets it back to null.
        GameSystem.Instance.PlayerInfo.PlayerSevenLoginAwardInfo.OnReceiveComplete = initDataAndUpdateUI;
        initDataAndUpdateUI();
    }

    void initDataAndUpdateUI()
    {
        // Rebuilds the full day dictionary each time, then assigns it and calls UpdateUI.
        initUISevenLoginAwardData(
            (_dicSevenLoginAward) =>
            {
                uiSevenLoginAward.DicSevenLoginAward = _dicSevenLoginAward;
                uiSevenLoginAward.UpdateUI();
            }
        );
    }

    /// <summary>
    /// Builds the dictionary keyed by day_index and passes it to the callback synchronously.
    /// Dictionary.Add throws if two templates share a day_index. A null callback means the
    /// dictionary is built and discarded.
    /// </summary>
    void initUISevenLoginAwardData(Action<Dictionary<int, List<SevenAwardInfo>>> onInitComplete)
    {
        Dictionary<int, List<SevenAwardInfo>> _dicSevenLoginAward = new Dictionary<int, List<SevenAwardInfo>>();

        foreach (var item in GameSystem.Instance.ResourseManager.BaseData.t_seven_login_templete_List)
        {
            // Each template is looked up again by id inside getSingleSevenAwardData. With
            // duplicate ids, Find returns the first one.
            _dicSevenLoginAward.Add( item.day_index, getSingleSevenAwardData(item.id) );
        }

        if (onInitComplete != null)
        {
            onInitComplete(_dicSevenLoginAward);
        }
    }


    /// <summary>
    /// Each reward string holds "id,count" pairs separated by '|'. For example, "101,5|102,1"
    /// yields id 101 count 5 and id 102 count 1. Entries come out in order: properties, then items,
    /// then chips. Non-numeric text makes int.Parse throw, and the template id must exist in the
    /// list.
    /// </summary>
    List<SevenAwardInfo> getSingleSevenAwardData(int sevenAwardTemID)
    {
        List<SevenAwardInfo> _listSevenAwardInfo = new List<SevenAwardInfo>();

        t_seven_login_templete _tSevenLogin = GameSystem.Instance.ResourseManager.BaseData.t_seven_login_templete_List.Find(
                                  p => p.id == sevenAwardTemID);
        //属性道具
        if (string.IsNullOrEmpty(_tSevenLogin.prop_rewards) == false)
        {
            string[] strPropSplit = _tSevenLogin.prop_rewards.Split('|');
            for (int i = 0; i < strPropSplit.Length; i++)
            {
                string[] strSinglePropSplit = strPropSplit[i].Split(',');
                SevenAwardInfo propAwardInfo = new SevenAwardInfo();
                propAwardInfo.AwardType = AwardType.Property;
                propAwardInfo.AwardID = int.Parse(strSinglePropSplit[0]);
                propAwardInfo.AwardNum = int.Parse(strSinglePropSplit[1]);
                propAwardInfo.AwardDes = string.Empty;
                // The name and the icon are both looked up by the id.
                propAwardInfo.AwardName = GameSystem.Instance.CommonService.GetRightPropertyName(propAwardInfo.AwardID);
                propAwardInfo.AwardRes = GameSystem.Instance.CommonService.GetRightPropertyRes(propAwardInfo.AwardID);
                _listSevenAwardInfo.Add(propAwardInfo);
            }
        }


        //道具道具
        if (string.IsNullOrEmpty(_tSevenLogin.item_rewards) == false)
        {
            string[] strItemSplit = _tSevenLogin.item_rewards.Split('|');
            for (int i = 0; i < strItemSplit.Length; i++)
            {
                string[] strSingleItemSplit = strItemSplit[i].Split(',');
                SevenAwardInfo itemAwardInfo = new SevenAwardInfo();
                itemAwardInfo.AwardType = AwardType.DaoJv;
                itemAwardInfo.AwardID = int.Parse(strSingleItemSplit[0]);
                itemAwardInfo.AwardNum = int.Parse(strSingleItemSplit[1]);
                
                t_item_templete _tItem = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(
                                  p => p.id == itemAwardInfo.AwardID);

                // When no item template matches, the entry keeps its type, id and count, but its
                // name, resource and description stay null.
                if (_tItem != null)
                {
                    itemAwardInfo.AwardName = _tItem.name.Translate();
                    itemAwardInfo.AwardRes = _tItem.res_id;
                    itemAwardInfo.AwardDes = _tItem.short_description.Translate();
                }

                _listSevenAwardInfo.Add(itemAwardInfo);
            }
        }

        //芯片道具
        if (string.IsNullOrEmpty(_tSevenLogin.chip_rewards) == false)
        {
            string[] strChipSplit = _tSevenLogin.chip_rewards.Split('|');
            for (int i = 0; i < strChipSplit.Length; i++)
            {
                string[] strSingleChipSplit = strChipSplit[i].Split(',');
                SevenAwardInfo chipAwardInfo = new SevenAwardInfo();
                chipAwardInfo.AwardType = AwardType.Chip;
                chipAwardInfo.AwardID = int.Parse(strSingleChipSplit[0]);
                chipAwardInfo.AwardNum = int.Parse(strSingleChipSplit[1]);

                t_chip_templete _tChip = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(
                                  p => p.id == chipAwardInfo.AwardID);
                if (_tChip != null)
                {
                    chipAwardInfo.AwardName = _tChip.name.Translate();
                    // Chips take their resource from icon and their description from dis.
                    chipAwardInfo.AwardRes = _tChip.icon;
                    chipAwardInfo.AwardDes = _tChip.dis.Translate();
                }

                _listSevenAwardInfo.Add(chipAwardInfo);
            }
        }


        return _listSevenAwardInfo;
    }






    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
        GameSystem.Instance.PlayerInfo.PlayerSevenLoginAwardInfo.OnReceiveComplete = null;
    }





    public void CheckPlayerCompleteSevenLogin(Action<bool> checkComplete)
    {
        // Calls the callback synchronously, so checkComplete must not be null.
        checkComplete(GameSystem.Instance.PlayerInfo.PlayerSevenLoginAwardInfo.IsPlayerCompleteSevenLogin);
    }

    public void CheckPlayerReceiveCurAward(Action<bool> checkComplete)
    {
        // Reports true once the player has completed all seven days, and logs that. Otherwise it
        // reports whether the current day's reward has been received.
        CheckPlayerCompleteSevenLogin(
            (isPlayerComplete)=>
            {
                if (isPlayerComplete)
                {
                    checkComplete(true);
                    Logger.Log("玩家已经领取完所有的七日登录奖励");
                }
                else
                {
                    checkComplete(GameSystem.Instance.PlayerInfo.PlayerSevenLoginAwardInfo.IsPlayerReceiveCurAward);
                }
            }
        );

    }

    public t_seven_login_templete GetCurSevenAward()
    {
        // Matches the template by the player's SevenLoginAwardID. Returns null when none matches.
        return GameSystem.Instance.ResourseManager.BaseData.t_seven_login_templete_List.Find(
                                  p => p.id == GameSystem.Instance.PlayerInfo.PlayerSevenLoginAwardInfo.SevenLoginAwardID);
    }
}


/// <summary>
/// One reward entry: its type, id, count and display text. AwardRes holds the template's res_id or
/// icon value.
/// </summary>
public class SevenAwardInfo
{

    public int AwardID { get; set; }
    public AwardType AwardType { get; set; }

    public string AwardName { get; set; }
    public string AwardDes { get; set; }
    public string AwardRes { get; set; }

    public int AwardNum { get; set; }
}
