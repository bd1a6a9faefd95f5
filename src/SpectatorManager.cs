/*
 * Keeps track of whether the local player is spectating and which living teammate the camera
 * follows. BeginSpectatorMode swaps the battle HUD for the spectator UI and picks a first target.
 * ChangeSpectatorPlayer moves on to the next living teammate in descending UserID order, points
 * the camera at them and refills the HUD. The death, exit, AI-join and relive handlers call it
 * when the followed player is lost or nobody is followed. The HP and IsSpectateUser methods send
 * HUD updates to the spectated player in spectator mode and to the current player otherwise.
 */
using System;
using UnityEngine;

public class SpectatorManager
{
    /// <summary>
    /// The setter changes only the flag. BeginSpectatorMode is the path that also switches the UI.
    /// </summary>
    private bool _isSpectatorMode = false;
    public bool IsSpectatorMode
    {
        get { return _isSpectatorMode; }
        set { _isSpectatorMode = value; }
    }

    /// <summary>
    /// Null when no teammate is being followed. Only ChangeSpectatorPlayer assigns it.
    /// </summary>
    private UserBattleBaseInfo _SpectatorPlayer;
    public UserBattleBaseInfo SpectatorPlayer
    {
        get { return _SpectatorPlayer; }
    }

    public void BeginSpectatorMode()
    {
        _isSpectatorMode = true;
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.SetBattleUIVisibile(false);
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.SetSpectatorUIVisible(true);

        // Re-entering the mode keeps an existing target instead of picking a new one.
        if (_SpectatorPlayer == null)
        {
            ChangeSpectatorPlayer();
        }
    }

    public void ChangeSpectatorPlayer()
    {
        // Candidates are other players on the same team who are alive. Sorting y against x gives
        // descending UserID order.
        var sameTeamPlayerList = GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.FindAll((OtherPlayerBattleController p) => { return p.FighterStatus.IsSameTeam() && p.FighterStatus.IsLive; });
        sameTeamPlayerList.SortByCustom(new Func<OtherPlayerBattleController, OtherPlayerBattleController, int>[]{
                    (x, y) =>  y.UserID.CompareTo(x.UserID) 
                    }
                );

        if (sameTeamPlayerList.Count > 0)
        {
            UserBattleBaseInfo nextUser = null;
            if (_SpectatorPlayer == null)//第一次进来，以排在第一个的队友为目标
            {
                nextUser = sameTeamPlayerList[0];
            }
            else//取当前观察玩家的下一个玩家
            {
                // Dead players are filtered out above, so a dead current target is not found and
                // the first candidate is used instead.
                OtherPlayerBattleController curUser = sameTeamPlayerList.Find((OtherPlayerBattleController p) => { return p.UserID == _SpectatorPlayer.UserID; });
                if (curUser != null)
                {
                    // Wraps around the list. With 3 candidates and the current one at index 2, the
                    // next index 3 becomes 0.
                    int nextIndex = sameTeamPlayerList.IndexOf(curUser) + 1;
                    if (nextIndex >= sameTeamPlayerList.Count)
                    {
                        nextIndex = 0;
                    }
                    nextUser = sameTeamPlayerList[nextIndex];
                }
                else//之前那个玩家已不在列表中，所以以排在第一个的队友为目标
                {
                    nextUser = sameTeamPlayerList[0];
                }
            }

            // With one candidate who is already followed, nothing is refreshed.
            if (nextUser != null && _SpectatorPlayer != nextUser)
            {
                _SpectatorPlayer = nextUser;

                // Points the local player's camera at the new target before the HUD is refilled
                // with that player's HP, name and tank.
                GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.BuildCamTarget(_SpectatorPlayer);
                //显示下一个Player信息
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ClearHPMessage();
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.InitHPMessage(_SpectatorPlayer.FighterStatus.UserPropsInfo.CurrentHP, _SpectatorPlayer.FighterStatus.UserPropsInfo.HPMax);
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerHPInfo(_SpectatorPlayer.FighterStatus.UserPropsInfo.CurrentHP, _SpectatorPlayer.FighterStatus.UserPropsInfo.HPMax);
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerName(_SpectatorPlayer.FighterStatus.GetUserNickName());
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerTankName(_SpectatorPlayer.FighterStatus.TankName);
                // Ladder info is updated only when the target appears in the matched team list.
                var targetUserTeamItem = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find((TeamMatchedUserItem p) => { return p.UserID == _SpectatorPlayer.UserID; });
                if (targetUserTeamItem != null)
                {
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerTiantiInfo(targetUserTeamItem.ExpoitTemplateID);
                }
            }
        }
        else
        {
            // With no living teammate, the target is cleared but the camera and HUD are left as
            // they were.
            _SpectatorPlayer = null;
        }

        // Every other player's blood state is refreshed in both branches, so the marks on the
        // previous and new target stay current.
        for (int i = 0; i < GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.Count; i++)
        {
            GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList[i].BloodState.UpdateSpectatorInfo();
        }
    }

    //玩家死亡的处理
    public void OnUserDeath(UserBattleBaseInfo deathUser)
    {
        // A new target is chosen only when the followed player dies during spectating.
        if (IsSpectatorMode)
        {
            if (_SpectatorPlayer == deathUser)
            {
                ChangeSpectatorPlayer();
            }
        }
    }

    //玩家扣血之后对HUD的处理
    public void ShowHPMessage(UserBattleBaseInfo user, int result, byte type)
    {
        // In spectator mode, hit messages show only for the followed player. Otherwise they show
        // only for the local player.
        if (IsSpectatorMode)
        {
            if (_SpectatorPlayer == user)
            {
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowHPMessage(result, type);
            }
        }
        else
        { 
            if (user.FighterStatus.IsCurrentPlayer)
            {
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowHPMessage(result,type);
            }
        }
    }

    public void OnUserForceExitGame(UserBattleBaseInfo exitPlayer)
    {
        if (IsSpectatorMode)
        {
            if (_SpectatorPlayer == exitPlayer)
            {
                ChangeSpectatorPlayer();
            }
        }
    }

    public void OnAIJoinBattle(UserBattleBaseInfo AIPlayer)
    {
        // An AI teammate joining fills the target only if none is being followed.
        if (IsSpectatorMode)
        {
            //同一队AI，则当前没有目标时切换目标
            if (AIPlayer.FighterStatus.IsSameTeam() && _SpectatorPlayer == null)
            {
                ChangeSpectatorPlayer();
            }
        }
    }

    //玩家复活时，则切换为跟踪对象
    public void OnUserRelive(UserBattleBaseInfo reliveUser)
    {
        if (IsSpectatorMode)
        {
            //同一队玩家，则当前没有目标时切换目标
            if (reliveUser.FighterStatus.IsSameTeam() && _SpectatorPlayer == null)
            {
                ChangeSpectatorPlayer();
            }
        }
        else 
        {
            // Outside spectator mode, the local player's pending HP messages are cleared when they
            // come back to life.
            if (reliveUser.FighterStatus.IsCurrentPlayer)
            {
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ClearHPMessage();
            }
        }
    }

    public void OnUserHPChanged(UserBattleBaseInfo hpChangedPlayer)
    {
        if (IsSpectatorMode)
        {
            // Only HP changes of the followed player reach the HUD.
            if (this._SpectatorPlayer == hpChangedPlayer)
            {
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerHPInfo(hpChangedPlayer.FighterStatus.UserPropsInfo.CurrentHP, hpChangedPlayer.FighterStatus.UserPropsInfo.HPMax);
            }
        }
    }

    //判断操作是否是针对主控制Player的
    public bool IsSpectateUser(UserBattleBaseInfo user)
    {
        // True for the followed player in spectator mode and for the local player otherwise.
        bool result = false;
        if (IsSpectatorMode)
        {
            if (_SpectatorPlayer == user)
            {
                result = true;
            }
        }
        else 
        {
            if (user.FighterStatus.IsCurrentPlayer)
            {
                result = true;
            }
        }
        return result;
    }
}
