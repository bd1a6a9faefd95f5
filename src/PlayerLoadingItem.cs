/*
 * Shows one matched player's row on the loading screen: level, name, platform tag, tank name, rank
 * frame and progress bar. InitData fills the row from TeamMatchUser, which must be set before it
 * is called. For real players, SetLoadingValue or LoadingComplate set the progress from outside.
 * For monsters, each OnUpdate call fakes progress over a time taken from the user id, stepping
 * through percentages from a game param, and marks the user complete once it reaches 100.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;
using System;

public class PlayerLoadingItem : MonoBehaviour
{
    private UILabel _lblLevel;
    private UILabel _lblName;
    private UISprite _spNationalFlag;
    private UILabel _lblPlatform;
    private UILabel _lblTankName;
    private UIProgressBar _loadingProgress;
    private UISprite _spDuanWeiBox;

    private List<int> _monsterBattleProgressItemList;
    /// <summary>
    /// Parsed on first access from a comma-separated game param of percent values and then cached;
    /// an entry that is not a number makes int.Parse throw.
    /// </summary>
    public List<int> MonsterBattleProgressItemList
    {
        get
        { 
            if (_monsterBattleProgressItemList == null)
            {
                _monsterBattleProgressItemList = new List<int>();
                string itemListStr = GameSystem.Instance.ResourseManager.GetGameParamStringValue("MonsterBattleProgressItemList");
                string[] itemArray = itemListStr.Split(',');

                for (int i = 0; i < itemArray.Length; i++)
                {
                    _monsterBattleProgressItemList.Add(int.Parse(itemArray[i]));
                }
            }
            return _monsterBattleProgressItemList;
        }
    }

    // runtime service data
    public TeamMatchedUserItem TeamMatchUser { get; set; }
    private DateTime _loadingStartTime = DateTime.Now;
    /// <summary>
    /// Seconds a monster row takes to fill its bar, set in InitData.
    /// </summary>
    private float _curAINeedLoadingSecconds;


    public void InitData()
    {
       // The local player's own row gets a different background sprite.
       if ( GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID == TeamMatchUser.UserID)
        {
            this.gameObject.GetComponent<UISprite>().spriteName = "BarBg9";
        }


        _lblLevel = transform.Find("LabelLevel").GetComponent<UILabel>();
        _lblName = transform.Find("LabelName").GetComponent<UILabel>();
        _lblPlatform = _lblName.transform.Find("LabelPlatform").GetComponent<UILabel>();
        _spNationalFlag = _lblName.transform.Find("NationalFlag").GetComponent<UISprite>();
        _lblTankName = transform.Find("LabelTankName").GetComponent<UILabel>();
        _loadingProgress = transform.Find("ProgressBar").GetComponent<UIProgressBar>();
        _spDuanWeiBox = transform.Find("SpDuanWeiBox").GetComponent<UISprite>();
        _spDuanWeiBox.gameObject.SetActive(false);

        _lblLevel.text = "LV." + TeamMatchUser.UserLevel;
        _lblName.text = TeamMatchUser.UserNickName.Translate();
        _lblPlatform.text = string.Format("[{0}]", TeamMatchUser.StrPlatformName );
        SetPlatformVisualble(_lblPlatform.gameObject);
        t_tank_base_templete tankBaseTemplete = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.id == TeamMatchUser.TankResTemplateID);
        if (tankBaseTemplete != null)
        {
            _lblTankName.text = tankBaseTemplete.name.Translate();
        }

        _loadingProgress.value = 0f;

        // if it's monster,we need set it automatication
        if (TeamMatchUser.PlayerType == PlayerType.Monster )
        {
            TeamMatchUser.LoadingState = PlayerLoadingState.Loading;
            _loadingStartTime = DateTime.Now;
            // These defaults are replaced by the game params on the next lines.
            float minMonsterLoadingTime = 8;
            float maxMonsterLoadingTime = 12;
            minMonsterLoadingTime = GameSystem.Instance.ResourseManager.GetGameParamFloatValue("MonsterBattleLoadingMinSecconds");
            maxMonsterLoadingTime = GameSystem.Instance.ResourseManager.GetGameParamFloatValue("MonsterBattleLoadingMaxSecconds");
            // Spreads monster times using the last digit of the user id: digit * 3 mod 10 maps 0
            // to 9 onto 0 to 9, so the same id always gets the same time. E.g. id 17 gives 21 mod
            // 10 = 1, so with params 8 and 12 the time is 8 + 4 * 0.1 = 8.4 s.
            float random = Mathf.Abs(TeamMatchUser.UserID % 10) * 3 % 10;
            _curAINeedLoadingSecconds = minMonsterLoadingTime + (maxMonsterLoadingTime - minMonsterLoadingTime) * (random / 10f);
            // Monster rows never show the platform tag, whatever SetPlatformVisualble decided.
            _lblPlatform.gameObject.SetActive(false);
        }

        // The rank frame stays hidden unless the template id is positive and a matching exploit
        // template exists.
        if (TeamMatchUser.ExpoitTemplateID > 0)
        {
            t_exploit_templete expoit = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Find(p=>p.id == TeamMatchUser.ExpoitTemplateID);
            if (expoit != null)
            {
                _spDuanWeiBox.gameObject.SetActive(true);
                _spDuanWeiBox.spriteName = "LoadingBg_" + expoit.duan_grade;
            }
        }
    }

    /// <summary>
    /// The tag shows only when the local player's match entry has IsShowPlatformName equal to 1 and
    /// the shown user is an Actor in the current level.
    /// </summary>
    private void SetPlatformVisualble(GameObject platformName)
    {
        TeamMatchedUserItem selfUser = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);
        if (selfUser.IsShowPlatformName == 1 &&
            GameSystem.Instance.CurGameLevelInfo.GetFighter(TeamMatchUser.UserID).PlayerType == PlayerType.Actor)
        {
            platformName.SetActive(true);
        }
        else
        {
            platformName.SetActive(false);
        }
    }

    public void OnUpdate()
    {
        if (TeamMatchUser.PlayerType == PlayerType.Monster)
        {
            // In VirtualNewMatch the monster bar shows full at once, and its loading state is left
            // unchanged.
            if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.VirtualNewMatch)
            {
                _loadingProgress.value = 1;
                return;
            }

            if (TeamMatchUser.LoadingState == PlayerLoadingState.Loading)
            {
                float curSecconds = (float)(DateTime.Now - _loadingStartTime).TotalSeconds;
                float progressSmpleValue = curSecconds / _curAINeedLoadingSecconds;
                progressSmpleValue = Mathf.Clamp(progressSmpleValue, 0, 1);
                // Scales the elapsed fraction across the list; e.g. with 5 entries and 60% of the
                // time gone, the index is 2 and the bar shows entry 2 / 100. Only the full time
                // reaches the last entry.
                int itemIndex = (int)(progressSmpleValue * (MonsterBattleProgressItemList.Count - 1));
                float progressValue = MonsterBattleProgressItemList[itemIndex] / 100f;
                progressValue = Mathf.Clamp( progressValue, 0, 1);
                _loadingProgress.value = progressValue;
                // The state becomes LoadComplate only when the mapped entry is 100 or more.
                if (progressValue >= 1)
                {
                    TeamMatchUser.LoadingState = PlayerLoadingState.LoadComplate;
                }
            }
        }
    }


    public void SetLoadingValue( float v )
    {
        _loadingProgress.value = v;
    }

    public void LoadingComplate(byte loadingSpeed)
    {
        // The reported byte is a percentage, so 100 fills the bar.
        _loadingProgress.value = loadingSpeed / 100f;
    }
}
