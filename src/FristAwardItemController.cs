/*
 * Shows one award in the first-recharge grid. Init must run after Data is assigned; it picks the
 * icon sprite and count text by award type. Property awards map the attribute to a fixed sprite,
 * item awards use the item template's resource id, and tank awards use the tank template's
 * features with no count.
 */
using UnityEngine;
using Net.Model;

public class FristAwardItemController:MonoBehaviour
{
    public AwardsInfo Data;

    private UISprite _spIcon;
    private UILabel _lblAwardCount;

    public void Init()
    {
        _spIcon = transform.GetComponent<UISprite>();
        _lblAwardCount = transform.Find("lblCoint").GetComponent<UILabel>();

        switch (Data.AwardType)
        {
            case AwardType.Property:
                // Attribute types not listed keep the prefab's existing sprite.
                switch ((PlayerAttributeType)Data.TypeID)
                {
                    case PlayerAttributeType.Oil:
                        _spIcon.spriteName = "IconYouIcon";
                        break;
                    case PlayerAttributeType.Coin:
                        _spIcon.spriteName = "IconGoldBig";
                        break;
                    case PlayerAttributeType.Diamond:
                        _spIcon.spriteName = "IconDrillBig";
                        break;
                    case PlayerAttributeType.Honor:
                        _spIcon.spriteName = "IconRongyuBig";
                        break;
                    case PlayerAttributeType.Exp:
                        _spIcon.spriteName = "IconExp";
                        break;
                }
                _lblAwardCount.text = Data.Number.ToString();
                break;
            case AwardType.DaoJv:
                t_item_templete item = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == Data.TypeID);
                // When no item template matches, the icon stays unchanged but the count is still
                // shown.
                if (item != null)
                {
                    _spIcon.spriteName = item.res_id;
                }
                _lblAwardCount.text = Data.Number.ToString();
                break;
            case AwardType.Tank:
                t_player_tank_templete playerTank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == Data.TypeID);
                if (playerTank != null)
                {
                    _spIcon.spriteName = playerTank.features;
                }
                // Tank awards show no count.
                _lblAwardCount.text = string.Empty;
                break;
        }
    }
}
