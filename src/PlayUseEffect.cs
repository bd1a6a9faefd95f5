/*
 * Decodes a player-uses-effect notice, a long user ID followed by an int skill ID, into a
 * PlayerUseEffectInfo. Execut hands that object to the battle controller's OnPlayerUseEffect.
 */
using NetWork;

public class ScPlayUseEffect : NetMessageCommand
{
    private PlayerUseEffectInfo _playerUserEffectInfo; 
    public override void ReadData()
    {
        // A fresh info object is built on every read, so each message passes its own instance.
        _playerUserEffectInfo = new PlayerUseEffectInfo();
        _playerUserEffectInfo.UserID = ReadLong();
        _playerUserEffectInfo.SkillID = ReadInt();
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnPlayerUseEffect(_playerUserEffectInfo);
        return true;
    }
}

public class PlayerUseEffectInfo
{
    public long UserID; 
    public int SkillID;
}
