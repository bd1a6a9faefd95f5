/*
 * Draws a minimap: a map texture inside _playerContainer with icons for the local player, other
 * players, dropped items and a mode marker. InitMap must run first; it loads the map template for
 * the current MapID, resolves UI nodes, sets the texture and derives _mapHeight, then places the
 * flag or base marker. OnPlayerChanged and OnDropItemChanged create and destroy icons to match the
 * battle lists, while LateUpdate moves existing icons every battle frame. Every icon converts
 * world x/z to minimap pixels with the same formula, relative to the template's top-left corner
 * and size.
 */
using Net.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 小地图控制器
/// </summary>
public class MinimapController : MonoBehaviour
{
    private string _playerSelfSpriteName = "MinimapSelf";
    private string _playerTeammateSpriteName = "MinimapTeammate";
    private string _playerEnemySpriteName = "MinimapEnemy";
    private string _playerChourenSpriteName = "MinimapSkull";
    private string _playerDefenseBaseSpriteName = "BattleIconDefenseBasement";
    private string _flagSpriteName = "MinimapFlag";
    private string _dropItem = "MinimapBag";

    /// <summary>
    /// One icon per other player, keyed by UserID; only OnPlayerChanged adds or removes entries,
    /// and the position update skips players with no entry.
    /// </summary>
    private Dictionary<long, UISprite> _playerDict = new Dictionary<long, UISprite>();

    /// <summary>
    /// One icon transform per dropped item, keyed by dropID and kept in step by OnDropItemChanged.
    /// </summary>
    private Dictionary<long, Transform> _dropItemDict = new Dictionary<long, Transform>();


    /// <summary>
    /// The height is derived in initMap from the texture aspect ratio. A world point halfway across
    /// map_width lands at x = 100.
    /// </summary>
    private float _mapWidth = 200;//固定宽度，高度等比缩放，小地图宽度，单位像素
    private UISprite _spRadar;
    private Transform _playerContainer;
    private UIPanel _mapPanel;          //小地图滚动表
    private UISprite _spriteCircle;     //队友攻击标志
    private Transform _selfTransform;
    private t_map_templete _mapTemplate;
    /// <summary>
    /// Corners of the world area the map covers; bottom right uses top_left_posy minus map_height,
    /// so world z decreases going down the map.
    /// </summary>
    private Vector2 _map_top_left_point;
    private Vector2 _map_bottom_right_point;

    private float _mapHeight;

    /// <summary>
    /// Default colour of the support circle, captured from the sprite in initUI before anything
    /// changes it.
    /// </summary>
    private Color _playerPartenerCommandColor;
    private Color _defenseBaseCommandColor;

    /// <summary>
    /// LateUpdate runs after every Update, so icons read positions after the frame's movement;
    /// nothing moves outside the Battle state.
    /// </summary>
    private void LateUpdate()
    {
        if (GameSystem.Instance.CurrentGameState != GameState.Battle)
            return;
        updateMapItems();
    }

    private void updateMapItems()
    {
        updateOtherPlayerPosition();
        updateDropItemPosition();
        updateCurPlayerPostion();
    }

    public void InitMap()
    {
        // The template for the level's MapID supplies the world bounds, the marker position and
        // the texture name used by every coordinate conversion below.
        _mapTemplate = GameSystem.Instance.ResourseManager.BaseData.t_map_templete_List.Find(p => p.id == GameSystem.Instance.CurGameLevelInfo.MapID);
        initUI();
        // initMap needs _selfTransform and _playerContainer from initUI, and initBattleMode needs
        // the _mapHeight that initMap computes, so this order must be kept.
        initMap();
        initBattleMode();
    }

    private void initUI()
    {
        _spRadar = transform.Find("Panel/SpriteRadar").GetComponent<UISprite>();
        _spRadar.gameObject.SetActive(false);
        _playerContainer = transform.Find("Panel/PlayerContainer");
        _mapPanel = transform.Find("Panel").GetComponent<UIPanel>();
        _spriteCircle = transform.Find("Panel/PlayerContainer/SpriteCirle").GetComponent<UISprite>();
        _selfTransform = transform.Find("Panel/PlayerContainer/SpriteSelf");
        _playerPartenerCommandColor = _spriteCircle.color;
        _defenseBaseCommandColor = Color.red;
    }

    private UnityEngine.Object getPlayerItem()
    {
        // The same prefab is cloned for player, drop and mode icons; only the sprite name set
        // afterwards differs.
        return transform.GetGameParam("MinimapPlayer");
    }

    public void OnPlayerChanged()
    {
        // Icons are not rebuilt once the battle has an exit mode set.
        if (GameSystem.Instance.CurGameLevelInfo.BattleOverMode == ScApplyExitGame.GameExitMode.None)
        {
            UnityEngine.Object player = getPlayerItem();

            foreach (var item in GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList)
            {
                UISprite sp = null;
                if (!_playerDict.ContainsKey(item.UserID))
                {
                    // New players get an icon at the map origin; updateOtherPlayerPosition sets
                    // their real position on the next battle frame.
                    GameObject go = UnityEngine.Object.Instantiate(player) as GameObject;
                    go.transform.parent = _playerContainer;
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    sp = go.transform.GetComponent<UISprite>(); ;
                    _playerDict.Add(item.UserID, sp);
                }
                else
                {
                    sp = _playerDict[item.UserID];
                }

                //如果是酋仁设为骷髅头
                if (_chourenUserID == item.UserID)
                {
                    sp.spriteName = _playerChourenSpriteName;
                }
                ////如果是BOSS 设为骷髅头
                else if (item.PlayerType == PlayerType.MonsterBoss)
                {
                    sp.spriteName = _playerChourenSpriteName;
                }
                ////如果是自己队友设置为绿色
                else if (item.FighterStatus.IsSameTeam())
                {
                    sp.spriteName = _playerTeammateSpriteName;
                }//否则设为红色
                else
                {
                    sp.spriteName = _playerEnemySpriteName;
                }
            }

            // 清除掉地图不在战场中的玩家
           
            var curMapUserIdList = _playerDict.Keys.ToList();
            // Keys are copied to a list first because removing from a Dictionary while enumerating
            // its Keys throws.
            for (int i = 0; i < curMapUserIdList.Count; i++)
            {
                if (!GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.Exists(p => p.UserID == curMapUserIdList[i]))
                {
                    UnityEngine.Object.Destroy(_playerDict[curMapUserIdList[i]].gameObject);
                    _playerDict.Remove(curMapUserIdList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors OnPlayerChanged for dropped items: icons are created for new dropIDs and destroyed
    /// for dropIDs no longer in DropPropItemList.
    /// </summary>
    public void OnDropItemChanged()
    {
        if (GameSystem.Instance.CurGameLevelInfo.BattleOverMode == ScApplyExitGame.GameExitMode.None)
        {
            UnityEngine.Object player = getPlayerItem();

            for (int i = 0; i < GameSystem.Instance.CurGameLevelInfo.DropController.DropPropItemList.Count; i++)
            {
                DropPropItem item = GameSystem.Instance.CurGameLevelInfo.DropController.DropPropItemList[i];
                if (!_dropItemDict.ContainsKey(item.dropID))
                {
                    GameObject go = UnityEngine.Object.Instantiate(player) as GameObject;
                    go.transform.parent = _playerContainer;

                    //根据实际地图位置换算缩小比例

                    var posX = item.transform.position.x - _mapTemplate.top_left_posx;
                    var posZ = item.transform.position.z - _mapTemplate.top_left_posy;

                    //以实际地图的位置算出相对于top_left_posy，top_left_posx的距离

                    float x = posX / _mapTemplate.map_width * _mapWidth;
                    float y = posZ / _mapTemplate.map_height * _mapHeight;

                    go.transform.localPosition = new Vector3(x, y, 0);

                    go.transform.localScale = Vector3.one;
                    go.GetComponent<UISprite>().spriteName = _dropItem;
                    _dropItemDict.Add(item.dropID, go.transform);

                }
            }

            //取出keys

            var mapDropList = _dropItemDict.Select(p => p.Key).ToList();

            //判断地图层中存在的掉落物是否已经消失，不存在则进行删除
            for (int i = 0; i < mapDropList.Count; i++)
            {
                long mapDropId = mapDropList[i];
                if (!GameSystem.Instance.CurGameLevelInfo.DropController.DropPropItemList.Exists(p => p.dropID == mapDropId))
                {
                    UnityEngine.Object.Destroy(_dropItemDict[mapDropId].gameObject);
                    _dropItemDict.Remove(mapDropId);
                }
            }

        }
    }

    /// <summary>
    /// Moves only players that already have an icon. Positions come from
    /// PlayerContainer.localPosition, whereas drops use transform.position in world space.
    /// </summary>
    private void updateOtherPlayerPosition()
    {

        for (int i = 0; i < GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.Count; i++)
        {
            var item = GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList[i];
            if (_playerDict.ContainsKey(item.UserID))
            {
                UISprite sp = _playerDict[item.UserID];

                var posX = item.PlayerContainer.localPosition.x - _mapTemplate.top_left_posx;
                var posZ = item.PlayerContainer.localPosition.z - _mapTemplate.top_left_posy;
                //以实际地图的位置算出相对于top_left_posy，top_left_posx的距离

                float x = posX / _mapTemplate.map_width * _mapWidth;
                float y = posZ / _mapTemplate.map_height * _mapHeight;

                sp.transform.localPosition = new Vector3(x, y, 0);
            }
        }
    }

    private void updateDropItemPosition()
    {

        for (int i = 0; i < GameSystem.Instance.CurGameLevelInfo.DropController.DropPropItemList.Count; i++)
        {
            var item = GameSystem.Instance.CurGameLevelInfo.DropController.DropPropItemList[i];
            if (_dropItemDict.ContainsKey(item.dropID))
            {
                var value = _dropItemDict[item.dropID];

                var posX = item.transform.position.x - _mapTemplate.top_left_posx;
                var posZ = item.transform.position.z - _mapTemplate.top_left_posy;
                //以实际地图的位置算出相对于top_left_posy，top_left_posx的距离

                float x = posX / _mapTemplate.map_width * _mapWidth;
                float y = posZ / _mapTemplate.map_height * _mapHeight;

                value.transform.localPosition = new Vector3(x, y, 0);
            }
        }
    }

    /// <summary>
    /// Skipped while the level is not controllable, so the self icon keeps its last position and
    /// rotation.
    /// </summary>
    private void updateCurPlayerPostion()
    {

        if (GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {

            Vector3 r = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.rotation.eulerAngles;
            // Turret yaw about world Y becomes a rotation about the UI Z axis. It is negated
            // because a positive Y yaw turns clockwise seen from above, while a positive Z
            // rotation turns the sprite counter-clockwise on screen.
            _selfTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, -r.y));
            var posX = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.localPosition.x - _mapTemplate.top_left_posx;
            var posZ = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.localPosition.z - _mapTemplate.top_left_posy;

            //以实际地图的位置算出相对于top_left_posy，top_left_posx的距离

            float x = posX / _mapTemplate.map_width * _mapWidth;
            float y = posZ / _mapTemplate.map_height * _mapHeight;
            _selfTransform.localPosition = new Vector3(x, y, 0);
        }
    }

    private void initMap()
    {
        _map_top_left_point = new Vector2(_mapTemplate.top_left_posx, _mapTemplate.top_left_posy);
        _map_bottom_right_point = new Vector2(_mapTemplate.top_left_posx + _mapTemplate.map_width, _mapTemplate.top_left_posy - _mapTemplate.map_height);

        _selfTransform.localScale = Vector3.one;
        UISprite spself = _selfTransform.GetComponent<UISprite>();
        // A depth of 1 makes NGUI draw the self icon above widgets in the panel with a lower
        // depth.
        spself.depth = 1;
        spself.spriteName = _playerSelfSpriteName;

        ResourseItemInfo info2 = GameSystem.Instance.ResourseManager.WWWResourceManager.GetResourseItemByName(_mapTemplate.mini_map_res);
        // The map image is the main asset of the bundle the resource manager holds under the
        // template's mini_map_res name.
        Texture2D t2 = info2.AssetBundle.mainAsset as Texture2D;
        _playerContainer.GetComponent<UITexture>().mainTexture = t2;
        // Height keeps the texture aspect ratio: a 512 x 256 texture gives 256 / 512 * 200 = 100
        // pixels.
        _mapHeight = (float)t2.height / (float)t2.width * _mapWidth;
    }

    /// <summary>
    /// 隐藏队伍成员显示
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="isVisible"></param>
    public void SetPlayerVisible(long uid, bool isVisible)
    {
        // UIDs without an icon are ignored.
        if (!_playerDict.ContainsKey(uid))
        {
            return;
        }
        _playerDict[uid].gameObject.SetActive(isVisible);
    }

    /// <summary>
    /// 设置标记地图是否可点击
    /// </summary>
    /// <param name="isMapEnable"></param>
    public void SetMapEnable(bool isMapEnable)
    {
        // Radar sprite and map content are mutually exclusive: disabling the map shows the radar
        // in its place.
        _spRadar.gameObject.SetActive(!isMapEnable);
        _playerContainer.gameObject.SetActive(isMapEnable);
        if (isMapEnable)
        {
            // Positions are refreshed at once so shown icons are current even outside the Battle
            // state, where LateUpdate does nothing.
            updateMapItems();
        }
    }

    private long _chourenUserID;
    public long ChouenUserID
    {
        get
        {

            return _chourenUserID;

        }
    }

    /// <summary>
    /// 设置酋仁
    /// </summary>
    /// <param name="userID"></param>
    public void SetChouRen(long userID)
    {
        // Re-running OnPlayerChanged reapplies every sprite name, so the chosen player gets the
        // skull immediately and a previously chosen one reverts in the same pass.
        _chourenUserID = userID;
        OnPlayerChanged();
    }

    private UISprite _spriteFlag;
    private void initBattleMode()
    {
        UnityEngine.Object player = getPlayerItem();
        // GetFlagMatch and GuardGlory share one marker at the template's flag position and differ
        // only in sprite; other modes add nothing, and no shown method moves the marker
        // afterwards.
        switch (GameSystem.Instance.CurGameLevelInfo.MatchMode)
        {
            case MatchMode.None:
                break;
            case MatchMode.GetFlagMatch:
            case MatchMode.GuardGlory:
                GameObject go = UnityEngine.Object.Instantiate(player) as GameObject;
                go.transform.parent = _playerContainer;

                //根据实际地图位置换算缩小比例

                var posX = _mapTemplate.flag_position_x - _mapTemplate.top_left_posx;
                var posZ = _mapTemplate.flag_position_z - _mapTemplate.top_left_posy;

                //以实际地图的位置算出相对于top_left_posy，top_left_posx的距离

                float x = posX / _mapTemplate.map_width * _mapWidth;
                float y = posZ / _mapTemplate.map_height * _mapHeight;

                go.transform.localPosition = new Vector3(x, y, 0);

                go.transform.localScale = Vector3.one;
                _spriteFlag = go.GetComponent<UISprite>();
                if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GetFlagMatch)
                {
                    _spriteFlag.spriteName = _flagSpriteName;
                }else if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GuardGlory)
                {
                    _spriteFlag.spriteName = _playerDefenseBaseSpriteName;
                }

                break;

        }
    }

    /// <summary>
    /// 显示队友是否需要支援
    /// </summary>
    /// <param name="uid"></param>
    /// <param name="showState"></param>
    public void ShowPartnerCommandMsg(long uid, bool showState)
    {
        // Falls back to the map origin and the default colour when uid is neither an icon, the
        // local player, nor the GuardGlory defense base.
        Vector3 pos = Vector3.zero;
        Color color = _playerPartenerCommandColor;
        if (_playerDict.ContainsKey(uid))
        {
            UISprite sp = _playerDict[uid];
            pos = sp.transform.localPosition;
        }           
        else if(uid == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
        {
            pos = _selfTransform.localPosition;
        }
        else//其他非玩家
        {
            bool isBase = false;
            if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GuardGlory && GameSystem.Instance.CurGameLevelInfo.BattleController.DefenseBaseBattleController && GameSystem.Instance.CurGameLevelInfo.BattleController.DefenseBaseBattleController.UserID == uid)
            {
                isBase = true;
                // The base uses the marker placed by initBattleMode, so this relies on _spriteFlag
                // having been created there.
                pos = _spriteFlag.transform.localPosition;
            }
            if (isBase)
            {
                color = _defenseBaseCommandColor;
            }
        }

        // One shared circle: a request for another uid moves it there, and hiding for any uid
        // hides it.
        _spriteCircle.transform.localPosition = pos;
        _spriteCircle.gameObject.SetActive(showState);
        _spriteCircle.color = color;
    }
}
