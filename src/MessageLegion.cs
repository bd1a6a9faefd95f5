/*
 * Handles legion replies and pushes: create, search, paging, apply, action history, legion info,
 * member list, renaming, and icon or join-mode changes. Most start with a bool success flag and
 * carry a payload only when it is true. Each ReadData must match the server's field order exactly,
 * and the per-legion layout is repeated in search and paging. Execut sends the parsed data either
 * to a legion window controller or to PlayerLegionInfoModel. ReadLegionAction is static so that
 * another message can read the same action layout from its own stream.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 创建军团返回
/// </summary>
public class ScCreateLegion : NetMessageCommand
{
    private bool _isSucceed;//是否成功
    public override void ReadData()
    {
        base.ReadData();
        _isSucceed = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.CreateLegionController.OnCreateLegionComplate(_isSucceed);
        return true;
    }
}

/// <summary>
/// 搜索军团返回
/// </summary>
public class ScSearchLegion : NetMessageCommand
{
    /// <summary>
    /// Stays null when the search fails, and is forwarded as null with the false flag.
    /// </summary>
    private List<LegionInfoModel> legionInfoList;
    private bool isSucceed;//是否成功
    private int listCount;
    public override void ReadData()
    {
        base.ReadData();
        isSucceed = ReadBool();
        if (isSucceed)
        {
            legionInfoList = new List<LegionInfoModel>();
            // Per-legion layout: long id, icon, name, join-mode byte, notice, int ranking, long
            // honor, max members, current members.
            listCount = ReadInt();
            for (int i = 0; i < listCount; i++)
            {
                LegionInfoModel legionInfo = new LegionInfoModel();
                legionInfo.LegionID = ReadLong();
                legionInfo.LegionIcon = ReadString();
                legionInfo.LegionName = ReadString();
                legionInfo.LegionJoinMode = (LegionJoinMode)ReadByte();
                legionInfo.LegionNotice = ReadString();
                legionInfo.LegionGameRanking = ReadInt();
                legionInfo.LegionTotalHonor = ReadLong();
                legionInfo.LegionUserMaxCount = ReadShort();
                legionInfo.LegionUsersCount = ReadShort();
                legionInfoList.Add(legionInfo);
            }
        }
    }

    public override bool Execut()
    {
        // Unlike paging, the search result is forwarded even on failure, so the controller must
        // handle a null list.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.LegionSearchWindowController.OnSeachLegionComplate(isSucceed,legionInfoList);
        return true;
    }
}

/// <summary>
/// 翻页查找军团
/// </summary>
public class ScPagingLegion : NetMessageCommand
{
    private List<LegionInfoModel> _legionInfoList;
    private bool isSucceed;//是否成功
    public override void ReadData()
    {
        base.ReadData();
        isSucceed = ReadBool();
        if (isSucceed)
        {
            // Uses the same per-legion layout as ScSearchLegion; a change on one side must be made
            // on the other.
            int legionNum = ReadInt();
            _legionInfoList = new List<LegionInfoModel>();

            for (int i = 0; i < legionNum; i++)
            {
                LegionInfoModel legionInfoModel = new LegionInfoModel();

                legionInfoModel = new LegionInfoModel();
                legionInfoModel.LegionID = ReadLong();
                legionInfoModel.LegionIcon = ReadString();
                legionInfoModel.LegionName = ReadString();
                legionInfoModel.LegionJoinMode = (LegionJoinMode)ReadByte();
                legionInfoModel.LegionNotice = ReadString();
                legionInfoModel.LegionGameRanking = ReadInt();
                legionInfoModel.LegionTotalHonor = ReadLong();
                legionInfoModel.LegionUserMaxCount = ReadShort();
                legionInfoModel.LegionUsersCount = ReadShort();
                _legionInfoList.Add(legionInfoModel);
            }
        }
    }

    public override bool Execut()
    {
        // A failed page request forwards nothing.
        if (isSucceed)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.LegionSearchWindowController.OnPagingLegionComplete(_legionInfoList);
        }

        return true;
    }
}

/// <summary>
/// 申请加入军团返回
/// </summary>
public class ScApplyJoinLegion : NetMessageCommand
{
    private bool _isSucceed;
    public override void ReadData()
    {
        base.ReadData();
        _isSucceed = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.LegionSearchWindowController.OnApplyJoinLegionComplate(_isSucceed);
        return true;
    }
}

/// <summary>
/// 向服务器发送拉取军团历史列表
/// </summary>
public class ScGetLegionAction : NetMessageCommand
{
    private bool _isSuccess;//是否成功
    public List<LegionActionInfo> LegionAcionList;

    public override void ReadData()
    {
        base.ReadData();
        _isSuccess = ReadBool();

        if (_isSuccess)
        {
            // The count comes as a 16-bit value, cast to short and widened to int.
            int legionActionCount = (short)ReadShort();
            LegionAcionList = new List<LegionActionInfo>();

            for (int i = 0; i < legionActionCount; i++)
            {
                // Passing this makes the shared reader consume fields from this message's stream.
                LegionAcionList.Add(ReadLegionAction(this));
            }
        }
    }

    /// <summary>
    /// One legion action as the server writes it, here and in the ScNewLegionAcion push.
    /// </summary>
    public static LegionActionInfo ReadLegionAction(NetMessageCommand command)
    {
        // Fixed head: action id, time, mode byte, operator id and name; mode-specific fields
        // follow, then the target user.
        LegionActionInfo legionActionInfo = new LegionActionInfo();
        legionActionInfo.LegionAcitonID = command.ReadLong();
        legionActionInfo.LegionActionTime = command.ReadLong();
        legionActionInfo.LegionActionMode = (LegionActionMode)command.ReadByte();
        legionActionInfo.OperateUserID = command.ReadLong();
        legionActionInfo.OperateUserName = command.ReadString();
        // Only 升职 and 降职, 修改军团加入模式 and 修改军团名 carry extra fields; every other mode, unknown ones
        // included, reads nothing here.
        switch (legionActionInfo.LegionActionMode)
        {
            case LegionActionMode.None:
            case LegionActionMode.军团申请:
            case LegionActionMode.退出军团:
            case LegionActionMode.踢出军团:
            case LegionActionMode.批准申请:
            case LegionActionMode.拒绝申请:
            case LegionActionMode.加入军团:
                break;
            case LegionActionMode.升职:
            case LegionActionMode.降职:
                // Two job bytes, old before new; the join-mode and name cases below use the same
                // old-then-new order.
                legionActionInfo.OldJobType = (LegionJobType)command.ReadByte();
                legionActionInfo.NewJobType = (LegionJobType)command.ReadByte();
                break;
            case LegionActionMode.修改公告:
                break;
            case LegionActionMode.修改军团标志:
                break;
            case LegionActionMode.修改军团加入模式:
                legionActionInfo.OldJoinMode = (LegionJoinMode)command.ReadByte();
                legionActionInfo.NewJoinMode = (LegionJoinMode)command.ReadByte();
                break;
            case LegionActionMode.修改军团名:
                legionActionInfo.OldLegionName = command.ReadString();
                legionActionInfo.NewLegionName = command.ReadString();
                break;
            default:
                break;
        }
        // The target id is read for every mode, after any extras.
        legionActionInfo.OperatedUserID = command.ReadLong();

        // -1 means there is no target user; its name is then absent and OperatedUserName keeps its
        // default.
        if (legionActionInfo.OperatedUserID != -1)
        {
            legionActionInfo.OperatedUserName = command.ReadString();
        }
        return legionActionInfo;
    }

    public override bool Execut()
    {
        if (_isSuccess)
        {
            // Reached only on success, so the flag passed is always true.
            GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnReceiveLegionActionList(_isSuccess,LegionAcionList);
        }
        return true;
    }
}

/// <summary>
/// 加入军团成功，服务器下发军团信息
/// </summary>
public class ScLegionInfo : NetMessageCommand
{
    public LegionInfoModel LegionInfo;

    public override void ReadData()
    {
        base.ReadData();
        LegionInfo = new LegionInfoModel();
        // An id of -1 means the player has no legion; the rest is skipped and the model is
        // forwarded with only LegionID set.
        LegionInfo.LegionID = ReadLong();

        if (LegionInfo.LegionID != -1)
        {
            LegionInfo.LegionIcon = ReadString();
            LegionInfo.LegionName = ReadString();
            LegionInfo.LegionJoinMode = (LegionJoinMode)ReadByte();
            // Unlike the search layout, this one also carries the general's name and, at the end,
            // the player's own job type.
            LegionInfo.LegionGeneralName = ReadString();
            LegionInfo.LegionNotice = ReadString();
            LegionInfo.LegionGameRanking = ReadInt();
            LegionInfo.LegionTotalHonor = ReadLong();
            LegionInfo.LegionUserMaxCount = ReadShort();
            LegionInfo.LegionUsersCount = ReadShort();
            LegionInfo.LegionJobType = (LegionJobType)ReadByte();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnReceiveLegionInfo(LegionInfo);
        return true;
    }
}

/// <summary>
/// 获取军团用户列表返回
/// </summary>
public class ScGetLegionUserList : NetMessageCommand
{
    private bool _isSucceed;
    public List<LegionUserItemInfoModel> LegionUserList;
    private bool _isShowPlatformName;
    public override void ReadData()
    {
        base.ReadData();
        _isSucceed = ReadBool();
        if (_isSucceed)
        {
            // The platform-name flag comes before the count, and only on success.
            _isShowPlatformName = ReadBool();
            short LegionUserNum = (short)ReadShort();
            LegionUserList = new List<LegionUserItemInfoModel>();
            for (int i = 0; i < LegionUserNum; i++)
            {
                LegionUserItemInfoModel legionUserInfo = new LegionUserItemInfoModel();
                // Per-member order starts with the platform name: then online state, id, level,
                // nickname, job, honor, current tank.
                legionUserInfo.PlatformName = ReadString();
                legionUserInfo.OnlineState = (OnlineState)ReadByte();
                legionUserInfo.UserID = ReadLong();
                legionUserInfo.UserLevel = ReadInt();
                legionUserInfo.UserNickName = ReadString();
                legionUserInfo.LegionJobType = (LegionJobType)ReadByte();
                legionUserInfo.UserHonor = ReadLong();
                legionUserInfo.CurTankID = ReadInt();
                LegionUserList.Add(legionUserInfo);
            }
        }
    }

    public override bool Execut()
    {
        // Forwarded on failure too, with a null list and a false display flag.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.OnReceiveSelfLegionUserItemList(_isSucceed, _isShowPlatformName, LegionUserList);
        return true;
    }
}

/// <summary>
/// 军团长修改军团名返回（向军团长修改发送）
/// </summary>
public class ScModifyLegionName : NetMessageCommand
{
    private bool _isSucceed;
    public string LegionNewName;

    public override void ReadData()
    {
        base.ReadData();
        _isSucceed = ReadBool();
        if (_isSucceed)
        {
            // The new name is sent only on success; on failure null goes to the settings
            // controller.
            LegionNewName = ReadString();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.LegionSettingController.OnModifyLegionNameComplate(_isSucceed,LegionNewName);
        return true;
    }
}

/// <summary>
/// 军团长修改军团名返回（向军团其他玩家发送）
/// </summary>
public class ScModifyLegionNameToOtherUsers : NetMessageCommand
{
    private string _legionNewName;
    public override void ReadData()
    {
        base.ReadData();
        // A push to the other members: no success flag, just the new name, which updates the local
        // legion model.
        _legionNewName = ReadString();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnModifyLegionName(_legionNewName);
        return true;
    }
}

/// <summary>
/// 军团长修改军团标志和加入模式返回（向军团长发送）
/// </summary>
public class ScModifyLegionIcon : NetMessageCommand
{
    /// <summary>
    /// 是否成功
    /// </summary>
    private bool _isSucceed;

    /// <summary>
    /// 新标志
    /// </summary>
    private string _legionNewIcon;

    /// <summary>
    /// 新加入模式
    /// </summary>
    private LegionJoinMode _legionNewJoinMode;

    public override void ReadData()
    {
        base.ReadData();
        _isSucceed = ReadBool();
        if (_isSucceed)
        {
            // Icon and join mode are read only on success; otherwise they keep their defaults and
            // still go to the controller.
            _legionNewIcon = ReadString();
            _legionNewJoinMode = (LegionJoinMode)ReadByte();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.LegionSettingController.OnModifyLegionInfoComplate(_isSucceed, _legionNewIcon, _legionNewJoinMode);
        return true;
    }
}
