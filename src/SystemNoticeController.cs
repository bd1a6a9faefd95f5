/*
 * Shows short system notices as a single scrolling label with a background. PlaySystemNotice
 * accepts notices only in the Lobby, Battle and Matching states, translates them, and keeps at
 * most five in a queue. If no playback is running, it starts a coroutine that takes the queued
 * notice that sorts first, scrolls it off to the left and then restarts itself for the next one.
 * When the queue is empty, the coroutine hides the label. Init must run first, because it finds
 * the label and background that both playback and clearing use.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SystemNoticeController : MonoBehaviour
{
    private UILabel _lblSystemNotice;
    private UISprite _textureBG;
    /// <summary>
    /// True from the moment a playback chain starts until it finds the queue empty; it stops
    /// PlaySystemNotice from starting a second chain.
    /// </summary>
    private bool isPlaying = false;
    private List<SystemNoticeInfo> _systemNoticeListInfo = new List<SystemNoticeInfo>();
    /// <summary>
    /// Scroll speed in local units per second, scaled by Time.deltaTime.
    /// </summary>
    private float _scrollSpeed = 100;

    #region 屬性

    public SystemLanguage UserSettingLanguage
    {
        get
        {
            return (SystemLanguage)GameSystem.Instance.ResourseManager.LanguageService.GetUserSettingLanguage().id;
        }
    }
    #endregion

    public void Init()
    {
        _lblSystemNotice = transform.Find("Panel/LblSystemNotice").GetComponent<UILabel>();
        _lblSystemNotice.text = string.Empty;
        _textureBG = transform.Find("Panel/TextureBG").GetComponent<UISprite>();
        _textureBG.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }

    public void PlaySystemNotice(List<SystemNoticeInfo> noticeList)
    {
        GameState gameState = GameSystem.Instance.CurrentGameState;
        if (gameState == GameState.Lobby || gameState == GameState.Battle || gameState == GameState.Matching)
        {
            for (int i = 0; i < noticeList.Count; i++)
            {
                SystemNoticeInfo info = noticeList[i];
                // Translation overwrites NoticeContent on the caller's object itself.
                info.NoticeContent = info.NoticeContent.Translate();
                if (_systemNoticeListInfo.Count < 5)
                {
                    _systemNoticeListInfo.Add(info);
                }
                else
                {
                    // When the queue is full, the last item in priority/time order is replaced by
                    // the new notice.
                    var objToRemove = _systemNoticeListInfo.OrderByCustom(
                        (x, y) => { return x.NoticePriority.CompareTo(y.NoticePriority);},
                        (x, y) => { return x.receivedTime.CompareTo(y.receivedTime); }).LastOrDefault();
                    if (objToRemove != null)
                    {

                        _systemNoticeListInfo.Remove(objToRemove);
                        _systemNoticeListInfo.Add(info);
                    }

                }
            }

            if (!isPlaying)
            {
                StartCoroutine(beginPlayNotice());
            }
        }
    }

	private IEnumerator beginPlayNotice()
	{
		if (_systemNoticeListInfo.Count > 0)
		{
            isPlaying = true;

            // The label starts at x = 400 and scrolls left until x < -(width + 400). For example,
            // a width of 600 gives a target of -1000, so it travels 1400 units, about 14 s at 100
            // per second.
            Vector3 lblLocalPos = new Vector3(400, 0, 0);
            _systemNoticeListInfo = _systemNoticeListInfo.SortByCustom(
                (x, y) => { return x.NoticePriority.CompareTo(y.NoticePriority); },
                (x, y) => { return x.receivedTime.CompareTo(y.receivedTime); });
            var currentNoticeInfo = _systemNoticeListInfo.FirstOrDefault();
            try
            {
                translateParmContent(currentNoticeInfo);
     
                _lblSystemNotice.transform.localPosition = lblLocalPos;
                // The notice is taken out of the queue before formatting, so one that throws while
                // formatting is still dropped. The catch logs it and the scroll still runs.
                _systemNoticeListInfo.Remove(currentNoticeInfo);
                // The parameters fill the {n} placeholders of the translated content in list
                // order.
                _lblSystemNotice.text = string.Format(currentNoticeInfo.NoticeContent, currentNoticeInfo.ParmInfoList.Select(p => p.parmContent).ToArray());
                _textureBG.gameObject.SetActive(true);
            }
            catch (Exception ex)
            {
                Logger.LogError("跑马灯错误：" + ex.Message);
                if (currentNoticeInfo != null) 
                {
                    Logger.LogError("跑马灯错误：" + currentNoticeInfo.NoticeContent);
                }
            }

            yield return new WaitForSeconds(0.2f);

            int lblWidth = _lblSystemNotice.width;
            float moveToPosX = (lblWidth + 400) * -1;
            while (true)
            {
                lblLocalPos.x -= _scrollSpeed * Time.deltaTime;
                yield return new WaitForEndOfFrame();
                _lblSystemNotice.transform.localPosition = lblLocalPos;

                if (lblLocalPos.x < moveToPosX) { break; }
            }
            // Each notice runs in a new coroutine, and isPlaying stays true across the chain.
            StartCoroutine(beginPlayNotice());
        }
        else
        {
            isPlaying = false;
            _lblSystemNotice.text = string.Empty;
            _textureBG.gameObject.SetActive(false);
        }

        yield return new WaitForFixedUpdate();
	}

    /// <summary>
    /// Translates in place only the parameters flagged isTranslate; the rest keep their raw text.
    /// </summary>
    private void translateParmContent(SystemNoticeInfo noticeInfo)
    {
        foreach (var parmInfo in noticeInfo.ParmInfoList)
        {
            if (parmInfo.isTranslate)
            {
                parmInfo.parmContent = parmInfo.parmContent.Translate();
            }
        }

    }

    public void ClearAllSystemNotice()
    {
        // Stops every coroutine on this behaviour, including a scroll in progress, so the next
        // PlaySystemNotice starts a fresh chain.
        StopAllCoroutines();

        _systemNoticeListInfo.Clear();
        isPlaying = false;
        _lblSystemNotice.text = string.Empty;
        _textureBG.gameObject.SetActive(false);
    }
}
