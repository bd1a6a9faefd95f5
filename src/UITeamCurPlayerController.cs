/// <summary>
/// Sets up the leader badge and ready background for the current player's team slot. Init is called
/// after TeamUserItem is set; it finds both widgets and runs initData. The badge is shown only for
/// a leader. The ready background is hidden when the member is NotReady or is the leader;
/// otherwise, including when the item is null, it keeps its prefab state.
/// </summary>
public class UITeamCurPlayerController : UnityEngine.MonoBehaviour
{
    private TeamUserItem _teamUserItem;
    private UISprite _spriteRoomLeaderBG;
    private TweenScale _tweenReadyBG;

    public TeamUserItem TeamUserItem
    {
        get { return _teamUserItem; }
        set { _teamUserItem = value; }
    }

    public void Init()
    {
        _spriteRoomLeaderBG = transform.Find("BG/CurRoomLeaderBG").GetComponent<UISprite>();
        _tweenReadyBG = transform.Find("BG/ReadyBG").GetComponent<TweenScale>();
        initData();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void initData()
    {
        if (this.TeamUserItem != null)
        {
            _spriteRoomLeaderBG.gameObject.SetActive(this.TeamUserItem.IsTeamLeader);
        }
        else
        {
            _spriteRoomLeaderBG.gameObject.SetActive(false);
        }
        if(this.TeamUserItem != null)
        {
            if (this.TeamUserItem.State == UserTeamState.NotReady)
            {
                _tweenReadyBG.gameObject.SetActive(false);
            }
        }
        // A leader never shows the ready background, even when in a ready state.
        if (this.TeamUserItem != null && this.TeamUserItem.IsTeamLeader)
        {
            _tweenReadyBG.gameObject.SetActive(false);
        }
    }
}
