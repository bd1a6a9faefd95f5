/*
 * Fills a reward icon and count from a message item and keeps the shown count in _value, so
 * SetValue can add to it later. InitUI looks up the child widgets, hides the multiple label and
 * then reads the item.
 */
using UnityEngine;
using System;

public class AwardItem : MonoBehaviour
{
    public ShowMessageController.MessageItem Item;

    UISprite _spIcon;

    UILabel _lblCount;
    int _value;

    UILabel _lblMultifold;

    public void InitUI()
    {
        _spIcon = transform.Find("Icon").GetComponent<UISprite>();
        _lblCount = transform.Find("LabelCount").GetComponent<UILabel>();
        _lblMultifold = transform.Find("LblMultiple").GetComponent<UILabel>();
        _lblMultifold.gameObject.SetActive(false);
        InitData();
    }

    void InitData()
    {
        // Props and boxed items each choose a sprite by subtype. Unlisted subtypes keep the
        // existing sprite, and other award types leave the icon, the label and _value untouched.
        if (Item.AwardType == FighterAwardType.Props)
        {
            switch (Item.PropsType)
            {
                case FighterPropsType.OilCount:
                    _spIcon.spriteName = "IconYou";
                    break;
                case FighterPropsType.Coin:
                    _spIcon.spriteName = "IconGold";
                    break;
                case FighterPropsType.Diamond:
                    _spIcon.spriteName = "IconDrill";
                    break;
                case FighterPropsType.Honor:
                    _spIcon.spriteName = "IconRongyu";
                    break;
                case FighterPropsType.Experience:
                    _spIcon.spriteName = "IconExp";
                    break;
            }

            // Multiples above 10000 scale the amount by multiple/10000; for example, value 30 with
            // multiple 20000 shows 60. A multiple of 10000 or less shows the raw value.
            if (Item.FighterPropInfo.FighterPropMultiple > 10000)
            {
                _value = Convert.ToInt32(Item.FighterPropInfo.FighterPropValue) * (Item.FighterPropInfo.FighterPropMultiple / 10000);
                _lblCount.text = (Item.FighterPropInfo.FighterPropValue * (Item.FighterPropInfo.FighterPropMultiple / 10000)).ToString();
            }
            else
            {
                _value = Convert.ToInt32(Item.FighterPropInfo.FighterPropValue);
                _lblCount.text = Item.FighterPropInfo.FighterPropValue.ToString();
            }
        }
        else if (Item.AwardType == FighterAwardType.Item)
        {
            switch (Item.ItemType)
            {
                case FighterItemType.GoldBox:
                    _spIcon.spriteName = "GoldBox";
                    break;
                case FighterItemType.SliverBox:
                    _spIcon.spriteName = "SilverBox";
                    break;
            }

            _value = Convert.ToInt32(Item.ItemInfo.itemCount);
            _lblCount.text = Item.ItemInfo.itemCount.ToString();
        }
    }

    /// <summary>
    /// Adds a delta, which may be negative, to the stored count and redraws the label, so the
    /// result builds on whatever InitData set.
    /// </summary>
    public void SetValue(int i)
    {
        _value += i;
        _lblCount.text = _value.ToString();
    }

}
