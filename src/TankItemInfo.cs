/*
 * Fills one tank entry in a list UI from its template row: name, icon, quality sprite, tonnage
 * label, star grid, skill IDs and a discount badge. Child widgets behind the properties are found
 * by path under this object on first access and then cached. TankTemplate must be set before
 * InitData runs; InitData sets the badge first, then fills the other widgets, while the icon
 * texture is applied later through a callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TankItemInfo : MonoBehaviour {

    public Net.Model.t_player_tank_templete TankTemplate;

    private UILabel _lblTankName;

    /// <summary>
    /// Needs a child named LabelName holding a UILabel; the other lazy properties likewise need
    /// their named paths.
    /// </summary>
    public UILabel LblTankName
    {
        get
        {
            if (_lblTankName == null)
            {
                _lblTankName = transform.Find("LabelName").GetComponent<UILabel>();
            }
            return _lblTankName;
        }
    }

    private UITexture _spriteTankIcon;
    public UITexture SpriteTankIcon
    {
        get
        {
            if (_spriteTankIcon == null)
            {
                _spriteTankIcon = transform.Find("icon").GetComponent<UITexture>();
            }
            return _spriteTankIcon;
        }
    }

    public bool IsSelected;

    private Transform _goSale;
    public Transform GoSale
    {
        get
        {
            if (_goSale == null)
            {
                _goSale = transform.Find("SpriteSale");
            }
            return _goSale;
        }
    }

    private UILabel _lblSale;
    public UILabel LblSale
    {
        get
        {
            if (_lblSale == null)
            {
                _lblSale = transform.Find("SpriteSale/LabelSale").GetComponent<UILabel>();
            }
            return _lblSale;
        }
    }

    private UILabel _tankType;
    public UILabel TankType
    {
        get
        {
            if (_tankType == null)
            {
                _tankType = transform.Find("LblTankType").GetComponent<UILabel>();
            }
            return _tankType;
        }
    }

    /// <summary>
    /// 坦克的技能ID
    /// </summary>
    public List<int> TankSkills;

    private UIGrid _gridTankLevel;
    private UISprite _SpritePinZhiIcon;
    public void InitData()
    {
        setSaleCount();

        LblTankName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(TankTemplate.GetTankNameKey());
        // Texture is set only when loading succeeds, so on failure the icon keeps whatever texture
        // it had.
        GameSystem.Instance.PlayerInfo.LoadTankIconTexture(TankTemplate.id, (isSucceed, tankIconTexture) =>
        {
            if (isSucceed)
            {
                SpriteTankIcon.mainTexture = tankIconTexture;
            }
        }, false);
        _gridTankLevel = this.transform.Find("TankStar").GetComponent<UIGrid>();
        _SpritePinZhiIcon = this.transform.Find("SpriteLevelIcon").GetComponent<UISprite>();
        // Sprite name is "IconLv" plus tank_pinzhi of the template row with the same id, e.g.
        // pinzhi 3 gives "IconLv3"; if no row matches, Find returns null and the member access
        // throws.
        _SpritePinZhiIcon.spriteName = "IconLv" + GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == this.TankTemplate.id).tank_pinzhi;
        //载重位置
        TankType.text = GameSystem.Instance.CommonService.GetRightTankType((TankType)TankTemplate.tonnage_type);
        //显示坦克星级
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ShowTankStar(TankTemplate, _gridTankLevel);

        //获取坦克的技能ID
        string[] skills = TankTemplate.skill_group_id.Split(',');
        // "101,102" gives 101 and 102; an empty skill_group_id yields one empty entry and
        // int.Parse throws. The list is appended to, never cleared, so a second InitData call
        // repeats the IDs.
        foreach (var skill in skills)
        {
            if (TankSkills == null)
            {
                TankSkills = new List<int>();
            }
            TankSkills.Add(int.Parse(skill));
        }
    }

    /// <summary>
    /// The badge shows only when a type-1 discount row matches this tank id and the player does not
    /// own the tank.
    /// </summary>
    private void setSaleCount()
    {

        var disModel = GameSystem.Instance.ResourseManager.BaseData.t_discount_templete_List.Find(p => p.type == 1 && p.discount_id == TankTemplate.id);
        if (disModel == null)
        {
            GoSale.gameObject.SetActive(false);
            return;
        }
        if (GameSystem.Instance.PlayerInfo.TankList.Exists(p => p.id == TankTemplate.id))
        {
            GoSale.gameObject.SetActive(false);
        }
        else
        {
            // Integer division: discount 10000 gives 100 and hides the badge, while 9999 gives 99
            // and shows it.
            GoSale.gameObject.SetActive(((disModel.discount/100) >= 100) ? false : true);

            SystemLanguage SystemLanguage = (SystemLanguage)GameSystem.Instance.UserSettingManager.UserSettingInfo.LanguageType;
            // Discount 8000 reads "80%" in Chinese and "80% off" in English; other languages leave
            // the label text unchanged.
            switch (SystemLanguage)
            {
                case SystemLanguage.Chinese:
                    LblSale.text = (disModel.discount / 100.0f).ToString() + "%";
                    break;
                case SystemLanguage.English:
                    LblSale.text = (disModel.discount / 100.0f).ToString() + "%" + " off";
                    break;
            }

        }
    }
}
