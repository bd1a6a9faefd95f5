/*
 * Fills one day's cell in the login reward grid from its DailyAwardsModel: day label, award icon,
 * count and a state look. Init must run after Data is set. With Data null, only the child lookups
 * happen.
 */
using UnityEngine;

/// <summary>
/// 登陆领取.
/// </summary>
public class LoginRewardItemController : MonoBehaviour
{
    public DailyAwardsModel Data;
    private UILabel _lblDay;
    private UISprite _spIcon;
    private UILabel _lblCount;
    private Transform _tfOk;
    private Transform _tfFrame;

    /// <summary>
    /// 初始化.
    /// </summary>
    public void Init()
    {
        _lblDay = transform.Find("LabelDays").GetComponent<UILabel>();
        _spIcon = transform.Find("SpriteIcon").GetComponent<UISprite>();
        _lblCount = transform.Find("AwardsDes/LabelMoney").GetComponent<UILabel>();
        _tfOk = transform.Find("SpriteOK");
        _tfFrame = transform.Find("Frame");
        if (Data != null)
        {
            // The key is built from the day number, so WhichDay 3 gives "Label_Day3", which is
            // then translated.
            _lblDay.text = string.Format("Label_Day{0}", Data.WhichDay).Translate();
            string awardImgeName = string.Empty;
            // None, or any type not listed, leaves the sprite name empty.
            switch ((DailyAwardType)Data.AwardsType)
            {
                case DailyAwardType.None:
                    break;
                case DailyAwardType.Coin:
                    awardImgeName = "MallGold1";
                    break;
                case DailyAwardType.Diamond:
                    awardImgeName = "MallDrill1";
                    break;
            }
            _spIcon.spriteName = awardImgeName;
            // The sprite is resized to its native size after the name changes.
            _spIcon.MakePixelPerfect();
            _lblCount.text = Data.AwardsCount.ToString();

            switch (Data.AwardsStats)
            {
                case EnumAwardState.Received:
                    // A received reward dims the whole cell to half alpha and shows the check
                    // mark.
                    GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.5f);
                    _tfOk.gameObject.SetActive(true);
                    _tfFrame.gameObject.SetActive(false);
                    break;
                // CanReceive shows the highlight frame, NoReceive hides both markers, and other
                // states leave them as the prefab has them.
                case EnumAwardState.CanReceive:
                    _tfOk.gameObject.SetActive(false);
                    _tfFrame.gameObject.SetActive(true);
                    break;
                case EnumAwardState.NoReceive:
                    _tfOk.gameObject.SetActive(false);
                    _tfFrame.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
