/*
 * Handles rewards tied to delayed resource downloads for GetFlagMatch (the duoqi fields) and
 * GuardGlory (the defense fields). ScOnGetDelayDownloadRewardInfo reads a counted list of mode
 * entries, keeping for each of those two modes a received flag and a reward amount, and reports
 * both modes to DelayDownloadResourceManager. ScDelayDownload reads a single mode entry and
 * reports that mode as received, with a reward of 0, only when its state byte is 2. Both classes
 * read their own fields before calling base.ReadData.
 */
using NetWork;

public class ScOnGetDelayDownloadRewardInfo : NetMessageCommand
{
    private int _resultCode;
    private bool _isReceivedDuoqiDownloadReward;
    private bool _isReceivedDefenseDownloadReward;
    private int _duoqiDownloadReward;
    private int _defenseDownloadReward;

    public override void ReadData()
    {
        _resultCode = ReadInt();
        if (_resultCode == 1)
        {
            // Each entry is an int mode, an int play mode type, a state byte and an int reward. A
            // repeated mode overwrites the earlier values.
            int length = ReadInt();
            for (int i = 0; i < length; i++)
            {
                var matchMode = (MatchMode)ReadInt();
                var playModeType = (PlayModeType)ReadInt();
                byte state = ReadByte();
                if (matchMode == MatchMode.GetFlagMatch)
                {
                    // A state of 2 means the reward was received; any other state means it was
                    // not.
                    _isReceivedDuoqiDownloadReward = (state == 2);
                    _duoqiDownloadReward = ReadInt();
                }
                else if (matchMode == MatchMode.GuardGlory)
                {
                    _isReceivedDefenseDownloadReward = (state == 2);
                    _defenseDownloadReward = ReadInt();
                }
                else
                {
                    // An unsupported mode still has its reward int consumed, so the next entry
                    // starts in the right place. The entry is then logged and discarded.
                    int reward = ReadInt();
                    Logger.LogError("ScOnGetDelayDownloadRewardInfo:不支持的延迟下载类型，" + matchMode + playModeType +
                                    " " + reward);
                }
            }
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        // Both managers are told on success, even when one mode never appeared in the list. That
        // mode is then reported with reward 0 and not received.
        if (_resultCode == 1)
        {
            GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.
                OnGetDelayDownloadDefenseRewardInfo(_defenseDownloadReward, _isReceivedDefenseDownloadReward);
            GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.
                OnGetDelayDownloadDuoqiRewardInfo(_duoqiDownloadReward, _isReceivedDuoqiDownloadReward);
        }
        return true;
    }
}


public class ScDelayDownload : NetMessageCommand
{
    private int _resultCode;
    private MatchMode _matchMode;
    private PlayModeType _playModeType;
    private bool _isReceived;

    public override void ReadData()
    {
        _resultCode = ReadInt();
        if (_resultCode == 1)
        {
            _matchMode = (MatchMode)ReadInt();
            _playModeType = (PlayModeType)ReadInt();
            _isReceived = (ReadByte() == 2);   //2:obtention de la récompense
        }
        base.ReadData();
    }

    public override bool Execut()
    {
        // Nothing happens unless the reply succeeded and the state was 2. Modes other than
        // GetFlagMatch and GuardGlory are ignored.
        if (_resultCode == 1 && _isReceived)
        {
            if (_matchMode == MatchMode.GetFlagMatch)
            {
                GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.
                   OnGetDelayDownloadDuoqiRewardInfo(0, _isReceived);
            }
            else if (_matchMode == MatchMode.GuardGlory)
            {
                GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.
                   OnGetDelayDownloadDefenseRewardInfo(0, _isReceived);
            }
        }
        return true;
    }
}
