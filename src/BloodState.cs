/*
 * Drives one overhead health bar for a battle participant. Player must be assigned before Init.
 * Init finds the child widgets by path, fills the name, platform and legion labels, picks green or
 * red art by team, and measures the tank mesh for the bar's height. Each UpdateBlood call then
 * re-projects the bar from the battle camera into the hub camera. UpdateHP, UpdateSpriteSkull and
 * the visibility methods each refresh one part, and visibility combines a stored flag with a
 * spectator check.
 */
using UnityEngine;

public class BloodState : MonoBehaviour {
    
    private UserBattleBaseInfo _player;
    
    private UISlider _slider;
    
    private UILabel _lblUserName;
    private UILabel _lblPlatName;

    private UILabel _lblLegionName;

    private UISprite _spriteNationalFlag;
    /// <summary>
    /// 角色血条
    /// </summary>
    private UISprite _spriteBlood;
    
    private UISprite _spriteBloodBG;
    
    private UISprite _spriteSkull;
    
    private UILabel _lblBloodValue;
    
    private Transform _transHuaman;

    private UITexture _textureExploitDuanIcon;

    private UITexture _textureExploitLevelIcon;

    private Transform _transBloodInfo;

    private System.Collections.Generic.List<int> _buffList;

    /// <summary>
    /// World-space y of the bar's anchor, replaced in Init by the measured tank height; the 8 only
    /// applies before Init.
    /// </summary>
    private float _tankHeight = 8f;

    private string _playerDefenseBossSpriteName = "BattleIconDefenseBoss";

    /// <summary>
    /// Last value passed to SetBloodBarVissible, kept so the spectator check can reapply it later.
    /// </summary>
    private bool _isBloodVissbile = false;

    public UserBattleBaseInfo Player
    {
        get
        {
            return _player;
        }
        set
        {
            _player = value;
        }
    }

    /// <summary>
    /// Every Find path below must exist under this transform, and Player with its FighterStatus and
    /// TransformTankMeshRender must be set, or Init throws.
    /// </summary>
    public void Init()
    {
        _buffList = new System.Collections.Generic.List<int>();
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
        _slider = transform.GetComponent<UISlider>();
        _transBloodInfo = transform.Find("BloodInfo");
        _lblUserName = transform.Find("BloodInfo/LabelPlayerName").GetComponent<UILabel>();
        _lblLegionName = transform.Find("BloodInfo/LabelJunTuanName").GetComponent<UILabel>();
        _lblPlatName = transform.Find("BloodInfo/LabelPlayerName/LabelPlatform").GetComponent<UILabel>();
        _spriteNationalFlag = transform.Find("BloodInfo/LabelPlayerName/spNationalFlag").GetComponent<UISprite>();
        _spriteBlood = transform.Find("BloodInfo/SpriteBlood").GetComponent<UISprite>();
        _spriteBloodBG = transform.GetComponent<UISprite>();
        _spriteSkull = transform.Find("BloodInfo/SpriteSkull").GetComponent<UISprite>();
        _transHuaman = _spriteSkull.transform;
        _textureExploitDuanIcon = transform.Find("BloodInfo/SpriteJunxiantubiao").GetComponent<UITexture>();
        _textureExploitLevelIcon = _textureExploitDuanIcon.transform.Find("Bg").GetComponent<UITexture>();

        // The level icon is a child of the duan icon, so hiding the parent keeps both out of view
        // even though the child is marked active.
        _textureExploitLevelIcon.gameObject.SetActive(true);
        _textureExploitDuanIcon.gameObject.SetActive(false);

        _lblBloodValue = transform.Find("BloodInfo/SpriteBlood/LabelBloodValue").GetComponent<UILabel>();
        _lblUserName.text = Player.FighterStatus.GetUserNickName();
        _lblLegionName.text = string.Empty;
        if (!string.IsNullOrEmpty(Player.FighterStatus.PlatformName))
        {
            _lblPlatName.text = string.Format("[{0}]", Player.FighterStatus.PlatformName);
        }
        else
        {
            _lblPlatName.text = string.Empty;
        }
        SetPlatformVisualble(_lblPlatName.gameObject, Player);
        UpdateHP(Player.FighterStatus.UserPropsInfo.CurrentHP);
        // Teammates get green labels and bar art; everyone else gets red.
        bool isFriend = Player.FighterStatus.IsSameTeam();
       
        if (isFriend)
        {
            _lblUserName.color = Color.green;
            _lblPlatName.color = Color.green;
            _spriteBlood.spriteName = "BattleOtherBloodGreen";
            _spriteBloodBG.spriteName = "BattleOtherBloodGreenBg";
        }
        else
        {
            _lblUserName.color = Color.red;
            _lblPlatName.color = Color.red;
            _spriteBlood.spriteName = "BattleOtherBloodRed";
            _spriteBloodBG.spriteName = "BattleOtherBloodRedBg";
        }
        SkinnedMeshRenderer meshRenderer = Player.TransformTankMeshRender.GetComponent<SkinnedMeshRenderer>();
        // Mesh bounds height times the mesh's own local y scale plus 3; bounds 4 high at scale 1.5
        // give 4*1.5+3 = 9.
        _tankHeight = meshRenderer.bounds.size.y * meshRenderer.transform.localScale.y + 3f;
        // During the newbie guide or battle teaching the bar is not placed here and waits for the
        // first UpdateBlood.
        if(!GameSystem.Instance.NewbieGuideManager.IsNewbieGuide && !GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            resetPosition(0);
        }
        updatePlayerLegionName();
        UpdateSpriteSkull();
    }
    
    /// <summary>
    /// The platform tag is shown only when the local player's team-match entry has
    /// IsShowPlatformName equal to 1 and this bar's player is an Actor. Find returns null when the
    /// local player has no entry, which makes the flag read throw.
    /// </summary>
    private void SetPlatformVisualble(GameObject platformName, UserBattleBaseInfo playerInfo)
    {
        TeamMatchedUserItem userTeamMatch = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserID);
        if (userTeamMatch.IsShowPlatformName == 1)
        {
            if (playerInfo.FighterStatus.PlayerType == PlayerType.Actor)
            {
                platformName.SetActive(true);
            }
            else
            {
                platformName.SetActive(false);
            }
        }
        else
        {
            platformName.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the legion label with the legion name only for players who joined one; otherwise hides
    /// it.
    /// </summary>
    private void updatePlayerLegionName()
    {
        if(Player.FighterStatus.IsJoinLeigon())
        {
            _lblLegionName.transform.gameObject.SetActive(true);
            _lblLegionName.text = Player.FighterStatus.LegionName;
        }
        else
        {
            _lblLegionName.transform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// In GuardGlory mode the skull sprite is swapped for the defense-boss icon and shown only over
    /// a MonsterBoss. In other modes it marks the player who last killed the local player. With no
    /// local battle controller it is always hidden.
    /// </summary>
    public void UpdateSpriteSkull()
    {
        if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GuardGlory)
        {
            if (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController)
            {
                if (Player.PlayerType == PlayerType.MonsterBoss)
                {
                    _spriteSkull.gameObject.SetActive(true);
                    _spriteSkull.spriteName = _playerDefenseBossSpriteName;
                    if (Player.FighterStatus.IsJoinLeigon())
                    {
                        // Moved up to y 83 when the legion label is shown; nothing here moves it
                        // back down.
                        _spriteSkull.transform.localPosition = new Vector3(0, 83, 0);
                    }
                }
                else
                {
                    _spriteSkull.gameObject.SetActive(false);
                }
            }
            else
            {
                _spriteSkull.gameObject.SetActive(false);
            }
        }
        else
        {
            if (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController)
            {
                //当Controller拥有杀死玩家(显示头顶标记)的用户时
                if (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.FighterStatus.LastKiller == Player)
                {
                    _spriteSkull.gameObject.SetActive(true);
                    if (Player.FighterStatus.IsJoinLeigon())
                    {
                        _spriteSkull.transform.localPosition = new Vector3(0, 83, 0);
                    }
                }
                else
                {
                    _spriteSkull.gameObject.SetActive(false);
                }
            }
            else
            {
                _spriteSkull.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Outside the Battle state the bar keeps its last position and depths.
    /// </summary>
    public void UpdateBlood(int depth)
    {
        if (GameSystem.Instance.CurrentGameState == GameState.Battle)
        {
            resetPosition(depth);
        }
    }

    /// <summary>
    /// Projects a point at the tank's x and z, at absolute height _tankHeight, to screen
    /// coordinates with the battle camera. It then maps them back to world space through the hub
    /// camera so the UI widget lines up with the tank.
    /// </summary>
    private void resetPosition(int depth)
    {
        if (Player.UserRigidbody.gameObject != null)
        {
            Camera cam = GameSystem.Instance.CurGameLevelInfo.GetBattleSceneCam();
            if (cam)
            {
                //player f is front of camera
                Vector3 cameraFront = cam.transform.forward;
                // A positive dot product means the tank lies in front of the camera plane; behind
                // it, WorldToScreenPoint would give a mirrored position.
                if (Vector3.Dot(cameraFront, (Player.UserRigidbody.gameObject.transform.position - cam.transform.position).normalized) > 0)
                {
                    Vector3 playerTopPos = new Vector3(Player.UserRigidbody.transform.position.x, _tankHeight, Player.UserRigidbody.transform.position.z);
                    Vector3 pos = cam.WorldToScreenPoint(playerTopPos);
                    // The depth from WorldToScreenPoint is dropped so only screen x and y carry
                    // over to the hub camera.
                    pos = new Vector3(pos.x, pos.y, 0);

                    Vector3 cachePos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.CameraGameBattleHub.ScreenToWorldPoint(pos);
                    transform.position = cachePos;
                }
                else
                {
                    // Parks the bar far outside the view instead of deactivating it, so no widget
                    // state changes.
                    transform.position = new Vector3(100000f, 100000f, 0f);
                }
                
                // Layers the widgets around the given depth; for depth 10 the background is 9, the
                // bar and names are 10, the value is 11, the skull and duan icon are 12, and the
                // level icon is 13. These depths are set even when the bar is parked off screen.
                _lblUserName.depth = depth;
                _lblBloodValue.depth = depth + 1;
                _lblLegionName.depth = depth;
                _spriteBlood.depth = depth;
                _spriteBloodBG.depth = depth - 1;
                _spriteSkull.depth = depth + 2;
                _textureExploitDuanIcon.depth = depth + 2;
                _textureExploitLevelIcon.depth = depth + 3;
            }
        }
    }

    #region for BehaviorTree

    /// <summary>
    /// Fill is current over max HP; 250 of 1000 gives 0.25 and the text "250/1000".
    /// </summary>
    public void UpdateHP(float curHP)
    {
        _slider.value = curHP / Player.FighterStatus.UserPropsInfo.HPMax;
        _lblBloodValue.text = string.Format("{0}/{1}", curHP, Player.FighterStatus.UserPropsInfo.HPMax);
    }

    public void SetBloodBarVissible(bool isVisible)
    {
        _isBloodVissbile = isVisible;
        updateBloodBarVissible();
    }
    
    /// <summary>
    /// A user being spectated never shows the bar, whatever the stored flag says; otherwise the
    /// info child and background sprite follow the flag.
    /// </summary>
    private void updateBloodBarVissible()
    {
        if (GameSystem.Instance.CurGameLevelInfo.SpectatorManager.IsSpectateUser(Player))
        {
            _transBloodInfo.gameObject.SetActive(false);
            transform.GetComponent<UISprite>().enabled = false;
        }
        else
        {
            _transBloodInfo.gameObject.SetActive(_isBloodVissbile);
            transform.GetComponent<UISprite>().enabled = _isBloodVissbile;
        }
    }
   
    /// <summary>
    /// Re-runs the visibility check with the stored flag, so callers need not know the last value
    /// passed in.
    /// </summary>
    public void UpdateSpectatorInfo()
    {
        updateBloodBarVissible();
    }

    #endregion
}
