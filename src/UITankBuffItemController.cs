/*
 * Shows one buff's translated description with a live seconds countdown, and reports back to the
 * tank buff panel once the server-synchronised end time passes. BeginShowBuff must be called
 * before OnUpdate, since it sets the label and template.
 */
using UnityEngine;
using Net.Model;
using System;
public class UITankBuffItemController : MonoBehaviour
{
    public t_buff_templete BuffTemplate;
    public long BuffSourceUID;
    private DateTime _buffEndTime;
    private UILabel _lblBuffText;
    private bool _isBuffEnd;
    private int _lastRemainSecconds;

    public void BeginShowBuff(long buffSourceUID, int buffTemplateID, DateTime buffEndTime)
    {
        BuffSourceUID = buffSourceUID;
        _lblBuffText = GetComponent<UILabel>();

        BuffTemplate = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == buffTemplateID);
        _buffEndTime = buffEndTime;
        // Seconds left are truncated and then raised by one, so 2.4 s left shows 3 and 0.2 s shows
        // 1.
        _lastRemainSecconds = (int)((_buffEndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalSeconds) + 1;
        updateRemainTimeText(_lastRemainSecconds);
    }

    private void updateRemainTimeText(int remainSecconds)
    {
        // The '#' placeholder in the description becomes the number wrapped in NGUI red colour
        // tags.
        string text = BuffTemplate.discription.Translate().Replace("#", "[FF0000]" + remainSecconds + "[-]");
        _lblBuffText.text = text;
    }

    public virtual void OnUpdate()
    {
        // While a guide flag is on, the countdown freezes and the item never expires; _isBuffEnd
        // makes the expiry fire only once.
        if (!GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching && !GameSystem.Instance.NewbieGuideManager.IsNewbieGuide && !_isBuffEnd)
        {
            if (_buffEndTime > GameSystem.Instance.SyncTimeManager.ServerTimeNow)
            {
                int remainSecconds = (int)((_buffEndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalSeconds) + 1;
                if (!string.IsNullOrEmpty(BuffTemplate.discription))
                {
                    // Rewrites the label only when the displayed second changes.
                    if (remainSecconds != _lastRemainSecconds)
                    {
                        updateRemainTimeText(remainSecconds);
                        _lastRemainSecconds = remainSecconds;
                    }
                }
                else
                {
                    _lblBuffText.text = string.Empty;
                }
            }
            else
            {
                _isBuffEnd = true;
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankBuffController.OnBuffTimeEnd(this);
                gameObject.SetActive(false);
            }
        }
    }

}
