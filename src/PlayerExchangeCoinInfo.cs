/*
 * Caches the player's daily coin-exchange status from the server and works out the diamond cost of
 * the next exchange. OnReceiveExchangeCoinInfo stores the counts, marks the data as loaded,
 * derives the cooldown state and end time, then fires OnExchangeCoinInfoChange.
 * GetDiamondsToExchangeCoin reads ExchangedCoinNum, so its result follows the last reply received.
 */
using System;

/// <summary>
/// 兑换金币信息
/// </summary>
public class PlayerExchangeCoinInfo
{
    /// <summary>
    /// 兑换金币信息
    /// </summary>
    public Action OnExchangeCoinInfoChange;

    /// <summary>
    /// Stays false until the first reply is handled.
    /// </summary>
    private bool _isLoadExchangeCoinInfo;
    private int _remainExchangeCoinNumForDiamond;
    private int _remainExchangeCoinNumForFree;
    private int _exchangedCoinNum;
    private bool _isCDToExchangeCoin;
    /// <summary>
    /// Meaningful only while _isCDToExchangeCoin is true; otherwise it keeps its previous value.
    /// </summary>
    private DateTime _nextFreeExchangeCoinTime;

    /// <summary>
    /// 加载兑换金币信息
    /// </summary>
    public bool IsLoadExchangeCoinInfo
    {
        get { return _isLoadExchangeCoinInfo; }
    }

    /// <summary>
    /// 玩家当天宝石兑换金币次数
    /// </summary>
    public int RemainExchangeCoinNumForDiamond
    {
        get { return _remainExchangeCoinNumForDiamond; }
    }



    /// <summary>
    /// 玩家当天免费兑换金币次数
    /// </summary>
    public int RemainExchangeCoinNumForFree
    {
        get { return _remainExchangeCoinNumForFree; }
    }

    /// <summary>
    /// 玩家今天已兑换金币次数
    /// </summary>
    public int ExchangedCoinNum
    {
        get { return _exchangedCoinNum; }
    }



    /// <summary>
    /// 玩家是否在免费兑换金币cd
    /// </summary>
    public bool IsCDToExchangeCoin
    {
        get { return _isCDToExchangeCoin; }
        set { _isCDToExchangeCoin = value; }
    }

    /// <summary>
    /// 玩家可免费兑换金币cd结束时间
    /// </summary>
    public DateTime NextFreeExchangeCoinTime
    {
        get { return _nextFreeExchangeCoinTime; }
        set { _nextFreeExchangeCoinTime = value; }
    }

    /// <summary>
    /// 兑换金币信息处理响应
    /// </summary>
    /// <param name="remainExchangeCoinNumForDiamond">玩家当天宝石兑换金币次数</param>
    /// <param name="remainExchangeCoinNumForFree">玩家当天免费兑换金币次数</param>
    /// <param name="exchangedCoinNum">玩家今天已兑换金币次数</param>
    /// <param name="nextFreeExchangeCoinTime">玩家可免费兑换金币cd结束时间</param>
    public void OnReceiveExchangeCoinInfo(int remainExchangeCoinNumForDiamond, int remainExchangeCoinNumForFree, int exchangedCoinNum, long nextFreeExchangeCoinTime)
    {
        _isLoadExchangeCoinInfo = true;
        _remainExchangeCoinNumForDiamond = remainExchangeCoinNumForDiamond;
        _remainExchangeCoinNumForFree = remainExchangeCoinNumForFree;

        _exchangedCoinNum = exchangedCoinNum;

        // A server value of -1 means no cooldown. Any other value is converted from milliseconds
        // to the cooldown end time.
        _isCDToExchangeCoin = (nextFreeExchangeCoinTime != -1);
        if (_isCDToExchangeCoin)
        {
            _nextFreeExchangeCoinTime = nextFreeExchangeCoinTime.MillisecondsToDateTime();
        }

        // Skipped when no listener is attached.
        if (OnExchangeCoinInfoChange != null)
        {
            OnExchangeCoinInfoChange.Execute();
        }
    }

    /// <summary>
    /// 获取本次兑换需要的钻石数量
    /// </summary>
    /// <returns></returns>
    public int GetDiamondsToExchangeCoin()
    {

        int diamondsToExchangeCoin = 0; //本次兑换的钻石花费

        //工作流：
        //1.读取本次兑换金币的次数
        //2.根据t_game_parameter表兑换公式，读取本次需要消耗的钻石量

        string[] arrDiamondToExchangeNum = GameSystem.Instance.ResourseManager.GetGameParamStringValue("DiamondToExchangeNum").Split('|');

        // Each '|'-separated entry reads "first,end,diamonds". Example: with "1,5,10|6,10,20" and
        // ExchangedCoinNum at 5, the next exchange is number 6, so the cost is 20.
        for (int i = 0; i < arrDiamondToExchangeNum.Length; i++)
        {//轮询每种兑换比
            string[] exchangeFormula = arrDiamondToExchangeNum[i].Split(',');
            int firstTimesExchange = int.Parse(exchangeFormula[0]);
            int endTimesExchange = int.Parse(exchangeFormula[1]);
            int diaminds = int.Parse(exchangeFormula[2]);
            // Inclusive range test on the upcoming exchange number. If no entry matches, the cost
            // stays 0.
            if (ExchangedCoinNum + 1 >= firstTimesExchange && ExchangedCoinNum + 1 <= endTimesExchange)
            {//若本次兑换次数在t_game_parameter表读取的某种公式范围内，则取钻石量并break循环
                diamondsToExchangeCoin = diaminds;
                break;
            }
            
        }

        return diamondsToExchangeCoin;

    }




}
