/*
 * Shows the player's military rank on a lobby widget and opens the ladder page when it is clicked.
 * InitUI finds the child elements and wires the click, and it must run before either update method
 * because both use the fields it fills. UpdateExplointInfo looks up the rank template for the
 * player's current template id and sets the title and two icons, which load asynchronously. It
 * then calls UpdatePromotionState, which shows the reminder sprite only while the ladder upgrade
 * state is CanActive.
 */
using Net.Model;
using UnityEngine;


public class MilitaryController : MonoBehaviour
{
    private UITexture _spMilitaryDuanWeiIcon;
    private UITexture _spMilitaryLevelIcon;
    private UILabel _lblMilitary;
    private UISprite _spReminder;

    /// <summary>
    /// Caches the rank icon from this object's own UITexture and finds the level icon and title
    /// among its children. The reminder starts hidden and is shown later only by
    /// UpdatePromotionState.
    /// </summary>
    public void InitUI()
    {
        _spMilitaryDuanWeiIcon = GetComponent<UITexture>();
        _spMilitaryLevelIcon = _spMilitaryDuanWeiIcon.transform.Find("SpLevel").GetComponent<UITexture>();
        _spMilitaryLevelIcon.gameObject.SetActive(true);

        _lblMilitary = transform.Find("LblTitle").GetComponent<UILabel>();
        _lblMilitary.gameObject.SetActive(true);

        _spReminder = transform.Find("SpReminder").GetComponent<UISprite>();
        _spReminder.gameObject.SetActive(false);

        UIEventListener.Get(_spMilitaryDuanWeiIcon.gameObject).onClick = showLadderInformation;

        UpdateExplointInfo();
    }

    private void loadMilitaryIcon(string imgName, UITexture targetTexture)
    {
        // The load is asynchronous, so the texture is assigned later in the callback. The bool
        // reports success. On failure the old texture stays and an error is logged.
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(imgName, null, (b,obj) =>
        {
            if (b)
            {
                Texture2D t2d = obj as Texture2D;
                targetTexture.mainTexture = t2d;
            }
            else
            {
            	Logger.LogError("load resource duan wei icon failed:" + imgName);
            }
        }, true);
    }
    /// <summary>
    /// 更新军衔信息
    /// </summary>
    public void UpdateExplointInfo()
    {
        t_exploit_templete exploitTemplete = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Find(p => p.id == GameSystem.Instance.PlayerInfo.JunGongTemplateID);
        // If no template matches the player's id, the label and icons keep their previous content,
        // but the reminder state is still refreshed.
        if (exploitTemplete != null)
        {
            _lblMilitary.text = Extensions.Translate(exploitTemplete.level_name);
            loadMilitaryIcon(exploitTemplete.icon_duan, _spMilitaryDuanWeiIcon);
            loadMilitaryIcon(exploitTemplete.icon_level, _spMilitaryLevelIcon);
        }
        UpdatePromotionState();
    }

    public void UpdatePromotionState()
    {
        _spReminder.gameObject.SetActive(GameSystem.Instance.PlayerInfo.LadderUpgradeState == PromotionMode.CanActive);
    }

    private void showLadderInformation(GameObject go)
    {
        // Shows the loading overlay and selects the Ladder tab before sending the request, so the
        // tab is already chosen when the ladder data comes back for the player's UID.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PlayerInformation.SetTabType(PlayerInfoTabType.Ladder);
        GameSystem.Instance.NetworkProxy.SendShowLadderInfo(GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
    }
}
