/*
 * Shows achievement tips one at a time from a queue kept in the player info list.
 * PopupAchievementWindow appends a title and description and, when no cycle is running, starts
 * beginPopWindow. That coroutine shows the oldest entry, removes it, waits five seconds and
 * restarts itself until the list is empty. Init must run first, since it looks up the labels and
 * wires the close button and the fade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementTipController : MonoBehaviour
{
    UILabel _lblTitle;
    UILabel _lblDescription;
    UIButton _btnClose;
    TweenAlpha _comTweenAlpha;
    /// <summary>
    /// True while a display cycle runs, so a second popup call cannot start a parallel cycle; it is
    /// cleared only when the cycle finds the list empty.
    /// </summary>
    bool _isPopping = false;

    public void Init()
    {
        _lblTitle = transform.Find("Window/LabelTitle").GetComponent<UILabel>();
        _lblDescription = transform.Find("Window/LabelCondition").GetComponent<UILabel>();
        _btnClose = transform.Find("Window/BtnOK").GetComponent<UIButton>();
        _comTweenAlpha = transform.GetComponent<TweenAlpha>();
        // The fade ends at half opacity, and its finish handler below hides the window.
        _comTweenAlpha.to = 0.5f;

        EventDelegate.Set(_btnClose.onClick, () =>
        {
            // Restores full opacity so the next tip does not start half faded.
            transform.gameObject.GetComponent<UIPanel>().alpha = 1;
            transform.gameObject.SetActive(false);
        });

        EventDelegate.Set(_comTweenAlpha.onFinished, () =>
        {
            transform.gameObject.SetActive(false);
        });
    }

    public void PopupAchievementWindow(string title, string description)
    {
        GameSystem.Instance.PlayerInfo.AchievementTipInfoList.Add(new AchievementTipInfo { Title = title, Content = description });

        if (!_isPopping)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartCoroutine(beginPopWindow());
        }
    }

    IEnumerator beginPopWindow()
    {
        if (GameSystem.Instance.PlayerInfo.AchievementTipInfoList.Count > 0)
        {
            _isPopping = true;
            var popUpInfo = GameSystem.Instance.PlayerInfo.AchievementTipInfoList[0];

            gameObject.SetActive(true);
            transform.gameObject.GetComponent<UIPanel>().alpha = 1;
            transform.gameObject.GetComponent<TweenAlpha>().ResetToBeginning();
            transform.gameObject.GetComponent<TweenAlpha>().PlayForward();
            _lblTitle.text = popUpInfo.Title;
            _lblDescription.text = popUpInfo.Content;

            GameSystem.Instance.PlayerInfo.AchievementTipInfoList.RemoveAt(0);

            // The entry is already removed, so a tip added during this wait is shown on the next
            // pass.
            yield return new WaitForSeconds(5);

            GameSystem.Instance.GameBaseController.StartCoroutine(beginPopWindow());
        }
        else
        {
            _isPopping = false;
        }

        yield return new WaitForFixedUpdate();
    }
}

public class AchievementTipInfo
{
    public string Title { get; set; }
    public string Content { get; set; }
}
