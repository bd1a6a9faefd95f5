/*
 * Shows the ladder match panel: a row of life balls for each team plus a team total of remaining
 * lives. UpdateTiantiUserLifeInfo merges incoming per-player death counts into a list kept for the
 * whole match. It then redraws every known player's ball and both totals. A ball's slot comes from
 * the player's rank by server index within their team. Its sprite comes from lives left, which is
 * the configured maximum minus deaths.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TiantiStatsUIController : BattleStatsUIBase
{
    private UILabel _lblModelTitle;
    private UISprite _spCountdown;

    private UILabel _lblOurLife;
    private UILabel _lblEnemyLife;

    private UIGrid _gdOurState;
    private UIGrid _gdEnemyState;

    /// <summary>
    /// Our team's ball sprites for one and two lives left.
    /// </summary>
    private string selfTeamLifeSpriteName_1 = "GreenBg1";
    private string selfTeamLifeSpriteName_2 = "GreenBg2";

    private string enemyTeamLifeSpriteName_1 = "RedBg2";
    private string enemyTeamDeathSpriteName_2 = "RedBg1";

    /// <summary>
    /// Sprite for a ball with no lives left, and InitUI starts every ball on it.
    /// </summary>
    private string deathSpriteName = "TianTiSaiTankBg";

    /// <summary>
    /// Each team's ball sprites, ordered by screen x in fillTiantiLife so that a list index maps to
    /// a fixed on-screen slot.
    /// </summary>
    private List<UISprite> _selfTeamTiantiLifeAll = new List<UISprite>();
    private List<UISprite> _enemyTeamTiantiLifeAll = new List<UISprite>();

    /// <summary>
    /// Entries are added but never removed, so players who stop appearing in updates keep their
    /// last death count.
    /// </summary>
    private List<DataItem<byte, byte, int>> _tiantiUserLifeInfoList = new List<DataItem<byte, byte, int>>();//此TeamID为实际TeamID,Item为serverIndex,Item2为已死亡特数量
    private int _tiantiUserMaxLife;//天梯赛玩家最大生命数（死亡次数）

    public override void InitUI()
    {
        base.InitUI();

        _lblModelTitle = transform.Find("LblModelTitle").GetComponent<UILabel>();
        LblCountdown = transform.Find("LblCountdown").GetComponent<UILabel>();
        _spCountdown = LblCountdown.transform.Find("SpCountdown").GetComponent<UISprite>();
        _lblOurLife = transform.Find("LadderStateUI/OurState/LblNumber").GetComponent<UILabel>();
        _lblEnemyLife = transform.Find("LadderStateUI/EnemyState/LblNumber").GetComponent<UILabel>();
        SpBattleEndTip = transform.Find("Bg/SpriteBattleEndWarning").GetComponent<UISprite>();
        SpBattleEndTip.gameObject.SetActive(false);
        _gdOurState = transform.Find("LadderStateUI/OurState/Grid").GetComponent<UIGrid>();
        _gdEnemyState = transform.Find("LadderStateUI/EnemyState/Grid").GetComponent<UIGrid>();

        _lblModelTitle.text = "Mode_TianTi".Translate();

        // Read once, and every remaining-life figure below is derived from it.
        _tiantiUserMaxLife = GameSystem.Instance.ResourseManager.GetGameParamIntValue("ladder_life_times");

        // Balls are collected before the loops below so that each one can be reset to the
        // zero-lives sprite.
        fillTiantiLife();
        _lblOurLife.text = "0";
        _lblEnemyLife.text = "0";

        for (int i = 0; i < _selfTeamTiantiLifeAll.Count; i++)
        {
            setTiantiLifeProgressSprite(i, false, 0);
        }

        for (int i = 0; i < _enemyTeamTiantiLifeAll.Count; i++)
        {
            setTiantiLifeProgressSprite(i, true, 0);
        }
    }

    private void fillTiantiLife()
    {
        foreach (Transform t in _gdOurState.transform)
        {
            _selfTeamTiantiLifeAll.Add(t.GetComponent<UISprite>());
        }

        // The comparer ranks larger x first, so our team's slot 0 is the rightmost ball. The enemy
        // list below puts the leftmost ball first.
        _selfTeamTiantiLifeAll.SortByCustom((x, y) => { return y.transform.position.x.CompareTo(x.transform.position.x); });

        foreach (Transform t in _gdEnemyState.transform)
        {
            _enemyTeamTiantiLifeAll.Add(t.GetComponent<UISprite>());
        }

        _enemyTeamTiantiLifeAll.SortByCustom((x, y) => { return x.transform.position.x.CompareTo(y.transform.position.x); });
    }

    private void setTiantiLifeProgressSprite(int index, bool isEnemy, int remainLifeCount)
    {
        List<UISprite> _progressSpriteAll;
        if (isEnemy)
        {
            _progressSpriteAll = _enemyTeamTiantiLifeAll;
        }
        else
        {
            _progressSpriteAll = _selfTeamTiantiLifeAll;
        }

        // An index past the ball count logs an error and changes nothing.
        if (_progressSpriteAll.Count > index)
        {
            string newSpriteName = _progressSpriteAll[index].spriteName;
            if (isEnemy)
            {
                // Only 0, 1 and 2 lives left map to sprites, and any other count keeps the ball's
                // current sprite. For example, a maximum of 3 with 1 death gives 2, which on our
                // side shows GreenBg2.
                switch (remainLifeCount)
                {
                    case 0:
                        newSpriteName = deathSpriteName;
                        break;
                    case 1:
                        newSpriteName = enemyTeamLifeSpriteName_1;
                        break;
                    case 2:
                        newSpriteName = enemyTeamDeathSpriteName_2;
                        break;
                }
            }
            else
            {
                switch (remainLifeCount)
                {
                    case 0:
                        newSpriteName = deathSpriteName;
                        break;
                    case 1:
                        newSpriteName = selfTeamLifeSpriteName_1;
                        break;
                    case 2:
                        newSpriteName = selfTeamLifeSpriteName_2;
                        break;
                }
            }

            _progressSpriteAll[index].spriteName = newSpriteName;
        }
        else
        {
            Logger.LogError("天梯赛，没找到玩家对应小球：isEnemy:" + isEnemy + ",index:" + index);
        }
    }

    public override void UpdateTiantiUserLifeInfo(List<DataItem<byte, byte, int>> tiantiUserLifeInfoList)
    {
        for (int i = 0; i < tiantiUserLifeInfoList.Count; i++)
        {
            DataItem<byte, byte, int> tiantiUserLife = tiantiUserLifeInfoList[i];
            // A player is matched by server index and team together. A new player's incoming
            // object itself is stored, while an existing entry only takes the new death count.
            DataItem<byte, byte, int> userLifeInfo = _tiantiUserLifeInfoList.Find(p => p.Item == tiantiUserLife.Item && p.Item1 == tiantiUserLife.Item1);
            if (userLifeInfo == null)
            {
                userLifeInfo = tiantiUserLife;
                _tiantiUserLifeInfoList.Add(userLifeInfo);
            }

            userLifeInfo.Item2 = tiantiUserLife.Item2;
        }

        updateTiantiUserLifeInfoUI();
    }

    private void updateTiantiUserLifeInfoUI()
    {
        //刷新玩家死亡状态
        for (int i = 0; i < _tiantiUserLifeInfoList.Count; i++)
        {
            DataItem<byte, byte, int> _tiantiUserLife = _tiantiUserLifeInfoList[i];
            // The slot is the player's rank among team entries known so far, so it can shift as
            // more teammates arrive. Redrawing every entry each time keeps the slots in step.
            int tiantiLifeProgressIndex = getTiantiLifeProgressIndex(_tiantiUserLife.Item1, _tiantiUserLife.Item);
            int remainCount = _tiantiUserMaxLife - _tiantiUserLife.Item2;
            if (GameSystem.Instance.CurGameLevelInfo.IsSameTeam(_tiantiUserLife.Item1))
            {
                setTiantiLifeProgressSprite(tiantiLifeProgressIndex, false, remainCount);
            }
            else
            {
                setTiantiLifeProgressSprite(tiantiLifeProgressIndex, true, remainCount);
            }
        }

        //刷新两队剩余生命数
        List<DataItem<byte, byte, int>> _selfTeamUserLifeInfoList = _tiantiUserLifeInfoList.FindAll(p => GameSystem.Instance.CurGameLevelInfo.IsSameTeam(p.Item1));
        List<DataItem<byte, byte, int>> _enemyTeamUserLifeInfoList = _tiantiUserLifeInfoList.FindAll(p => !GameSystem.Instance.CurGameLevelInfo.IsSameTeam(p.Item1));

        // For example, a maximum of 2 lives with three players at 1, 2 and 0 deaths gives 2×3−3 =
        // 3.
        int ourRemainLifeCount = _tiantiUserMaxLife * _selfTeamUserLifeInfoList.Count - getDeathCount(_selfTeamUserLifeInfoList);
        int enemyRemainLifeCount = _tiantiUserMaxLife * _enemyTeamUserLifeInfoList.Count - getDeathCount(_enemyTeamUserLifeInfoList);

        // Clamping with the value itself as the maximum only raises a negative total to zero.
        ourRemainLifeCount = Mathf.Clamp(ourRemainLifeCount, 0, ourRemainLifeCount);
        enemyRemainLifeCount = Mathf.Clamp(enemyRemainLifeCount, 0, enemyRemainLifeCount);

        _lblEnemyLife.text = enemyRemainLifeCount.ToString();
        _lblOurLife.text = ourRemainLifeCount.ToString();
    }

    private int getTiantiLifeProgressIndex(byte teamID, byte serverIndex)
    {
        int index = 0;
        List<DataItem<byte, byte, int>> teamList = _tiantiUserLifeInfoList.FindAll(p => p.Item1 == teamID);

        // For example, team entries with server indices 5, 2 and 7 sort to 2, 5, 7, so index 5
        // gets slot 1. An index not in the team gives -1.
        List<byte> indexList = teamList.SortByCustom((x, y) => { return x.Item.CompareTo(y.Item); }).Select(p => p.Item).ToList();//Item:serverIndex

        index = indexList.IndexOf(serverIndex);

        return index;
    }

    private int getDeathCount(List<DataItem<byte, byte, int>> dataItemList)
    {
        int deathCount = 0;
        for (int i = 0; i < dataItemList.Count; i++)
        {
            deathCount += dataItemList[i].Item2;
        }

        return deathCount;
    }
}
