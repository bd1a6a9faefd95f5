/*
 * Builds and runs the HUD for up to three equipped IProp slots, mapped to the BtnDaoJv1 to
 * BtnDaoJv3 children. InitDaojvHUD hides all three and picks the prop list: a fixed one during
 * battle teaching or early newbie guide, otherwise the player's owned list. For each equipped prop
 * it attaches a UIDaojvItemInfo component, chosen by skill type, to the button matching its
 * EquipIndex, and Update refreshes every attached item each frame. After a use,
 * OnAfterCurrentUserUseDaojv applies cooldowns and either sends the use through NetworkProxy or,
 * in guide modes, simulates the response locally.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using Net.Model;

public class UIDaojvController : MonoBehaviour
{
    private Transform _transformDaojv1;
    private Transform _transformDaojv2;
    private Transform _transformDaojv3;
    private UISprite _Daojv1Sprite;
    private UISprite _Daojv2Sprite;
    private UISprite _Daojv3Sprite;
    /// <summary>
    /// Items currently attached, in prop-list order; read by Update and by both use handlers.
    /// </summary>
    private List<UIDaojvItemInfo> _UIDaojvItemInfoList = new List<UIDaojvItemInfo>();

    void Update()
    {
        for (int i = 0; i < _UIDaojvItemInfoList.Count; i++)
        {
            _UIDaojvItemInfoList[i].UpdateDaojvUIInfo();
        }
    }

    public void InitDaojvHUD()
    {
        // Children are found by fixed names. InitDaojvHUD must run before Update or the use
        // handlers see any items, and these paths must exist or the GetComponent calls fail.
        _transformDaojv1 = transform.Find("BtnDaoJv1");
        _transformDaojv2 = transform.Find("BtnDaoJv2");
        _transformDaojv3 = transform.Find("BtnDaoJv3");

        _Daojv1Sprite = transform.Find("BtnDaoJv1/SpriteIcon").GetComponent<UISprite>();
        _Daojv2Sprite = transform.Find("BtnDaoJv2/SpriteIcon").GetComponent<UISprite>();
        _Daojv3Sprite = transform.Find("BtnDaoJv3/SpriteIcon").GetComponent<UISprite>();

        _transformDaojv1.gameObject.SetActive(false);
        _transformDaojv2.gameObject.SetActive(false);
        _transformDaojv3.gameObject.SetActive(false);

        List<IProp> ownedProps = null;
        // The fixed list is used during battle teaching, or during newbie guide while
        // HasCompletedStatus is below 40. It stays empty if CreateProp returns null.
        if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching || (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide && GameSystem.Instance.NewbieGuideManager.HasCompletedStatus < 40))
        {
            List<IProp> props = new List<IProp>();
            PropBase prop = PropBase.CreateProp(1001, 3, true, 2);
            if (prop != null)
            {
                props.Add(PropBase.CreateProp(1001, 3, true, 2));
            }
            ownedProps = props;
        }
        else
        {
            ownedProps = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList;
        }
        _UIDaojvItemInfoList.Clear();
        var tanks = ownedProps.Where(p => p.IsEquipped);
        foreach (var daojv in tanks)
        {
            // Equipped props with no count left get no button and stay hidden. EquipIndex values
            // other than 0, 1 and 2 are ignored, and two props with the same index both attach to
            // that one button.
            if (daojv.PropCount > 0)
            {
                switch (daojv.EquipIndex)
                {
                    case 0:
                        UIDaojvItemInfo uidaojvitem1 = addUIDaojvItemInfo(_transformDaojv1, daojv);
                        _UIDaojvItemInfoList.Add(uidaojvitem1);
                        break;
                    case 1:
                        UIDaojvItemInfo uidaojvitem2 = addUIDaojvItemInfo(_transformDaojv2, daojv);
                        _UIDaojvItemInfoList.Add(uidaojvitem2);
                        break;
                    case 2:
                        UIDaojvItemInfo uidaojvitem3 = addUIDaojvItemInfo(_transformDaojv3, daojv);
                        _UIDaojvItemInfoList.Add(uidaojvitem3);
                        break;
                    default:
                        break;
                }
            }
        }
    }

    private UIDaojvItemInfo addUIDaojvItemInfo(Transform uidaojvTransItem, IProp equipPropInfo)
    {
        UIDaojvItemInfo uidaojvItem = null;

        // Resolves the skill through two lookups, from prop ID to item template to skill template,
        // and both records must exist. None and unlisted skill types fall back to the plain
        // UIDaojvItemInfo.
        t_item_templete daojvTemplate = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == equipPropInfo.PropID);
        t_tank_skill_templete tanktSkill = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == daojvTemplate.skill);
        switch ((SkillType)tanktSkill.skill_expression_type)
        {
            case SkillType.None:
                break;
            case SkillType.Daojv_YiLiaoXiang:
                uidaojvItem = uidaojvTransItem.gameObject.AddComponent<UIDaojvYiLiaoXiangItemInfo>();
                break;
            case SkillType.Daojv_YiLiaoGuangZhen:
                uidaojvItem = uidaojvTransItem.gameObject.AddComponent<UIDaojvYiLiaoGuangZhenItemInfo>();
                break;
            case SkillType.Daojv_DianCiGanRaoQi:
                uidaojvItem = uidaojvTransItem.gameObject.AddComponent<UIDaojvDianCiGanRaoInfo>();
                break;
            default:
                break;
        }
        if (uidaojvItem == null)
        {
            uidaojvItem = uidaojvTransItem.gameObject.AddComponent<UIDaojvItemInfo>();
        }
        // Shows the button and sets EquippedPropInfo before InitMenus runs, so the item already
        // holds its prop.
        uidaojvItem.gameObject.SetActive(true);
        uidaojvItem.EquippedPropInfo = equipPropInfo;
        uidaojvItem.InitMenus();
        return uidaojvItem;
    }
    public void OnAfterCurrentUserUseDaojv(UIDaojvItemInfo uiDaojvItemInfo, List<long> userList)
    {
        // Every item checks the public cooldown against the used item; only the used item also
        // runs CheckSelfCD.
        foreach (UIDaojvItemInfo uidaojvItem_Daojv in _UIDaojvItemInfoList)
        {
            if (uidaojvItem_Daojv == uiDaojvItemInfo)
            {
                uidaojvItem_Daojv.CheckSelfCD();
            }
            uidaojvItem_Daojv.CheckPublicCD(uiDaojvItemInfo);
        }

        // Outside newbie guide and battle teaching, the use goes to NetworkProxy with the chosen
        // targets. Otherwise the battle controller is driven directly with fixed values.
        if (!GameSystem.Instance.NewbieGuideManager.IsNewbieGuide && !GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            GameSystem.Instance.NetworkProxy.UseDaoJv(uiDaojvItemInfo.EquippedPropInfo.PropID, userList);
        }
        else
        {
            ScUseDaoJv msgTest = new ScUseDaoJv();
            long userCurrent = 1;
            bool isCurretnUser = true;
            Int32 daojvTemplateID = 1001;
            int skillID = 1;
            GameSystem.Instance.CurGameLevelInfo.BattleController.OnCurrentUserUseDaojv(isCurretnUser, (int)userCurrent, daojvTemplateID, skillID);

            PlayerUseEffectInfo playerUseEffectInfo = new PlayerUseEffectInfo();
            t_item_templete daojvTemplate = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == uiDaojvItemInfo.EquippedPropInfo.PropID);
            t_tank_skill_templete tanktSkill = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == daojvTemplate.skill);
            playerUseEffectInfo.UserID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
            playerUseEffectInfo.SkillID = tanktSkill.id;
            GameSystem.Instance.CurGameLevelInfo.BattleController.OnPlayerUseEffect(playerUseEffectInfo);


            Dictionary<long, Dictionary<FighterPropsType, FighterInfoModel>> dataUserFighterInfo = new Dictionary<long, Dictionary<FighterPropsType, FighterInfoModel>>();
            Dictionary<FighterPropsType, FighterInfoModel> userFighterInfo = new Dictionary<FighterPropsType, FighterInfoModel>();
            long uid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
            int num = 1;
            for (int i = 0; i < num; i++)
            {
                FighterPropsType fightPropType = FighterPropsType.HPCurrent;
                FighterInfoModel fightInfoModel = new FighterInfoModel();
                // The simulated update adds 300 HP, capped at HPMax: with HPMax 1000, 500 becomes
                // 800 and 900 becomes 1000.
                int value = GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserPropsInfo.CurrentHP + 300;
                fightInfoModel.Value = value > GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserPropsInfo.HPMax ? GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserPropsInfo.HPMax : value;
                fightInfoModel.SourceUID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
                userFighterInfo.Add(fightPropType, fightInfoModel);
            }
            dataUserFighterInfo.Add(uid, userFighterInfo);
            GameSystem.Instance.CurGameLevelInfo.BattleController.OnUpdateFighterInfoNewbieGuide(dataUserFighterInfo);


            // The guide's next step starts only after the simulated HP update has been applied.
            StartCoroutine(GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.GoToUseSkill());
        }
    }

    public void OnCurrentUserUseDaojvSuccess(int daojvTemplateID)
    {
        // Matches by PropID and takes the first match; if nothing matches, nothing happens.
        UIDaojvItemInfo uidaojv =  _UIDaojvItemInfoList.Find(p => p.EquippedPropInfo.PropID == daojvTemplateID);

        if (uidaojv != null)
        {
            uidaojv.OnCurrentUserUseDaojvSuccess();
        }
    }
}
