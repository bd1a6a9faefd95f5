/*
 * Fills one row of a battle ranking list. InitUI looks up the row's labels, flag sprite and star
 * grid under fixed child paths. InitData then writes the rank text and, when ItemData is set, the
 * player's name, level, platform, tank, star icons, part total, damage, kills and deaths, all
 * tinted with one color. Player and tank details come from the current game level and resource
 * tables through GameSystem.Instance, not from ItemData alone, so those must hold an entry for
 * ItemData.UID. InitUI has to run before InitData, because InitData writes to the fields that
 * InitUI assigns.
 */
using UnityEngine;
using NetWork;
using Net.Model;
using System;

public class RecordItem : MonoBehaviour
{
    /// <summary>
    /// The row's record; while it is null, InitData fills only the rank label, so it must be
    /// assigned before InitData is called.
    /// </summary>
    public RecordItemInfo ItemData = null;
    protected UILabel _lblRanking;
    protected UILabel _lblPlayerName;
    protected UILabel _lblPlatformName;
    protected UISprite _spNationalFlag;
    protected UILabel _lblPlayerLevel;
    protected UILabel _lblTankName;
    protected UIGrid _gridTankLevel;
    protected UILabel _lblTankPartTotalLevel;
    protected UILabel _lblTotalHurt;
    protected UILabel _lblKill;
    protected UILabel _lblDeath;

    public virtual void InitUI()
    {
        _lblRanking = transform.Find("Table/LabelRank").GetComponent<UILabel>();
        _lblPlayerName = transform.Find("Table/LabelName").GetComponent<UILabel>();
        // The platform label is looked up directly under the row, not under Table like the other
        // widgets.
        _lblPlatformName = transform.Find("LabelPlartform").GetComponent<UILabel>();
        _spNationalFlag = transform.Find("Table/SpNationalFlag").GetComponent<UISprite>();
        _lblPlayerLevel = transform.Find("Table/LabelLevel").GetComponent<UILabel>();
        _lblTankName = transform.Find("Table/LabelTankName").GetComponent<UILabel>();
        _gridTankLevel = transform.Find("Table/TankName/Grid").GetComponent<UIGrid>();
        _lblTankPartTotalLevel = transform.Find("Table/LabelPartTotal").GetComponent<UILabel>();
        _lblTotalHurt = transform.Find("Table/LabelTotalHurt").GetComponent<UILabel>();
        _lblKill = transform.Find("Table/LabelHitKill").GetComponent<UILabel>();
        _lblDeath = transform.Find("Table/LabelDied").GetComponent<UILabel>();
    }

    public virtual void InitData(string ranking, Color color)
    {
        _lblRanking.text = ranking.ToString();
        if (ItemData != null)
        {
            UserBattleBaseInfo info = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(ItemData.UID);
            //玩家昵称显示
            _lblPlayerName.text = info.FighterStatus.GetUserNickName();
            // Every text in the row takes the same color passed in by the caller, so one call
            // tints the whole row.
            _lblPlayerName.color = color;

            //玩家等级显示
            _lblPlayerLevel.text = "LV." + ItemData.PlayerLevel;
            _lblPlayerLevel.color = color;

            //玩家平台名字
            _lblPlatformName.text = string.Format("[{0}]", ItemData.PlatformName);
            _lblPlatformName.color = color;

            //判断显示平台
            SetPlatformVisualble(_lblPlatformName.gameObject);

            //坦克等级显示
            t_tank_base_templete tank = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.id == info.FighterStatus.TankResTemplateID);
            if (tank != null)
            {
                _lblTankName.text = tank.name.Translate();
                _lblTankName.color = color;
                //清除子物体
                for (int i = 0; i < _gridTankLevel.transform.childCount; i++)
                {
                    // Destroy is deferred to the end of the frame, so childCount stays the same
                    // while this loop runs and every old star is reached.
                    Destroy(_gridTankLevel.transform.GetChild(i).gameObject);
                }
                //玩家拥有坦克级数
                int tankCount = GameSystem.Instance.PlayerInfo.GetTankTotalLevelWithTankGroup(tank.tank_group);
                //实例化模板
                UnityEngine.Object gObject = _gridTankLevel.transform.GetGameParam("TankStar");
                // Builds tankCount stars, with the count taken from GameSystem.Instance.PlayerInfo
                // for the tank's group; the first starlevel of them get the filled icon and the
                // rest the background, e.g. tankCount 5 and starlevel 3 give three IconStar
                // followed by two IconStarBg.
                for (int i = 0; i < tankCount; i++)
                {
                    GameObject ins = Instantiate(gObject) as GameObject;
                    ins.transform.parent = _gridTankLevel.transform;
                    ins.transform.localPosition = Vector3.zero;
                    ins.transform.localRotation = Quaternion.identity;
                    ins.transform.localScale = Vector3.one;

                    //判断是否改显示星级
                    if (tank.starlevel >= i + 1)
                    {
                        ins.GetComponent<UISprite>().spriteName = "IconStar";
                    }
                    else
                    {
                        ins.GetComponent<UISprite>().spriteName = "IconStarBg";
                    }
                }
                //进行排序
                _gridTankLevel.BeginReposition();
            }

            //坦克组件总评
            _lblTankPartTotalLevel.text = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == ItemData.UID).UserPartTotal.ToString();
            _lblTankPartTotalLevel.color = color;

            //总伤害
            _lblTotalHurt.text = ItemData.TotalHurt.ToString();
            _lblTotalHurt.color = color;

            //击杀
            _lblKill.text = ItemData.KillNum.ToString();
            _lblKill.color = color;

            //死亡
            _lblDeath.text = ItemData.DeathNum.ToString();
            _lblDeath.color = color;
        }
    }

    /// <summary>
    /// Shows the platform label only when the local player's matched-team entry has
    /// IsShowPlatformName equal to 1 and this row's fighter is a PlayerType.Actor; in every other
    /// case it is hidden.
    /// </summary>
    protected void SetPlatformVisualble(GameObject platformName)
    {
        TeamMatchedUserItem team = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserID);
        if (team.IsShowPlatformName == 1 && GameSystem.Instance.CurGameLevelInfo.GetFighter(ItemData.UID).PlayerType == PlayerType.Actor)
        {
            platformName.SetActive(true);
        }
        else
        {
            platformName.SetActive(false);
        }
    }
}
