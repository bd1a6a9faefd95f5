/*
 * Handles the two coin-exchange replies. The first is a status snapshot of remaining free and
 * diamond exchanges, the next free time and the coins exchanged, which goes to the player's
 * exchange-coin info. The second is the result of one exchange request, which goes to the exchange
 * UI controller only on success.
 */
using UnityEngine;

/// <summary>
/// 获取兑换金币信息
/// </summary>
public class ScGetExchangeCoinInfo : NetMessageCommand
{
    private int _remainExchangeCoinNumForFree;
    private int _remainExchangeCoinNumForDiamond;
    private long _nextFreeExchangeCoinTime;
    private int _exchangedCoinNum;

    public override void ReadData()
    {
        base.ReadData();

        _remainExchangeCoinNumForFree = ReadInt();
        _remainExchangeCoinNumForDiamond = ReadInt();
        _nextFreeExchangeCoinTime = ReadLong();
        _exchangedCoinNum = ReadInt();
    }

    public override bool Execut()
    {
        // The two remaining counts are passed diamond first, the reverse of the order they were
        // read.
        GameSystem.Instance.PlayerInfo.PlayerExchangeCoinInfo.OnReceiveExchangeCoinInfo(_remainExchangeCoinNumForDiamond, _remainExchangeCoinNumForFree, _exchangedCoinNum, _nextFreeExchangeCoinTime);
        return true;
    }
}

/// <summary>
/// 请求兑换金币结果
/// </summary>
public class ScExchangeCoin : NetMessageCommand
{
    private bool _result;
    private short _succeedExchangeNum;
    private int _exchangeCoinNum;
    private short _baoJiNum;
    private int _baoJiBeiShu;

    public override void ReadData()
    {
        base.ReadData();

        _result = ReadBool();
        if (_result)
        {
            _succeedExchangeNum = (short)ReadShort();
            _exchangeCoinNum = ReadInt();
            // More than one successful exchange brings a short count; a single one brings an int
            // multiplier instead. Only one of the two fields is set, and the other stays 0.
            if (_succeedExchangeNum > 1)
            {
                _baoJiNum = (short)ReadShort();
            }
            else
            {
                // The multiplier is sent scaled by 10000 and integer-divided, e.g. 25000 gives 2
                // and 9999 gives 0.
                _baoJiBeiShu = ReadInt()/10000;
            }
            
        }
    }

    public override bool Execut()
    {
        // A failed exchange forwards nothing.
        if (_result)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ExchangeCoinController.OnReceiveExchangeCoin(_succeedExchangeNum, _exchangeCoinNum, _baoJiNum, _baoJiBeiShu);
        }
        return true;
    }
}
