/*
 * Handles the server's messages about dropped items in the current level: system drops, pick-up
 * replies, use-item replies and removal of a drop. Each ReadData pulls fields from the message in
 * the exact order the server wrote them. Its Execut then hands those fields to the level's
 * DropController, so reordering any Read call shifts every field after it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 系统掉落道具
/// </summary>
public class ScSystemDropProp : NetMessageCommand {

    /// <summary>
    /// Set only when the type byte is prcht or dropBox; None and unknown codes leave it at its
    /// field default.
    /// </summary>
    private DropController.DropPropState state;
    private byte _dropType;
    private byte _dropNumber;
    private List<DropPropItemInfo> _dropPropItemList;

    public override void ReadData() {
        base.ReadData();
        _dropType = ReadByte();
        // The switch only picks the drop state; whatever the type, the item count and items are
        // still read next.
        switch ((DropController.DropPropState)_dropType) {
            case DropController.DropPropState.None:
                break;
            case DropController.DropPropState.prcht:
                state = DropController.DropPropState.prcht;
                break;
            case DropController.DropPropState.dropBox:
                state = DropController.DropPropState.dropBox;
                break;
            default:
                break;
        }
        // The count is a byte, so one message carries 0 to 255 items; 0 yields an empty list, not
        // null.
        _dropNumber = ReadByte();
        _dropPropItemList = new List<DropPropItemInfo>();
        for (int i = 0; i < _dropNumber; i++) {
            DropPropItemInfo itemInfo = new DropPropItemInfo();
            // Per-item layout: long drop id, int prop id, then float X and float Z ground
            // coordinates.
            itemInfo.DropID = ReadLong();
            itemInfo.DropPropID = ReadInt();
            itemInfo.DropX = ReadFloat();
            itemInfo.DropZ = ReadFloat();
            _dropPropItemList.Add(itemInfo);
        }
    }

    public override bool Execut() {
        // The list goes over as read, including when it is empty.
        GameSystem.Instance.CurGameLevelInfo.DropController.SystemDropProp(state, _dropPropItemList);
        return true;
    }

    public ScSystemDropProp() {
    }
}

/// <summary>
/// 拾取掉落道具订返回
/// </summary>
public class ScPickUPPropReturn : NetMessageCommand {

    private int _isSuccess;
    private int _dropPropID;
    private byte _dropPropNumber;
    private int _multipleNum;

    public override void ReadData() {
        base.ReadData();
        _isSuccess = ReadInt();
        // Only the value 1 means success; the other fields are then present, otherwise they keep
        // their defaults and Execut only logs.
        if (_isSuccess == 1) {
            _dropPropID = ReadInt();
            _dropPropNumber = ReadByte();
            _multipleNum = ReadInt();
        }
    }

    public override bool Execut() {
        if (_isSuccess == 1)
            GameSystem.Instance.CurGameLevelInfo.DropController.PickUPPropReturn(_dropPropID, _dropPropNumber, _multipleNum);
        else
            Logger.Log("拾取掉落道具失败！");
        return true;
    }

    public ScPickUPPropReturn() {
    }
}

/// <summary>
/// 使用道具返回包
/// </summary>
public class ScUseDropPropReturn : NetMessageCommand {

    public int IsSuccess;
    public int dropPropId;
    public byte dropPropNumber;

    public override void ReadData() {
        base.ReadData();
        IsSuccess = ReadInt();
        // As in the pick-up reply, the id and count follow only when the status is 1.
        if (IsSuccess == 1) {
            dropPropId = ReadInt();
            dropPropNumber = ReadByte();
        }
    }

    public override bool Execut() {
        if (IsSuccess == 1) {
            GameSystem.Instance.CurGameLevelInfo.DropController.UseDropPropReturn(dropPropId, dropPropNumber);
        }
        else
            Logger.Log("使用道具失败");
        return true;
    }

    public ScUseDropPropReturn() {
    }
}

/// <summary>
/// 服务器忘记玩家使用金币掉落道具
/// </summary>
public class ScDeleteDropProp : NetMessageCommand {

    public long dropID;

    public override void ReadData() {
        base.ReadData();
        dropID = ReadLong();
    }

    public override bool Execut() {
        // The drop is identified by the same long id sent in ScSystemDropProp items.
        GameSystem.Instance.CurGameLevelInfo.DropController.DeleteDropProp(dropID);
        return true;
    }

    public ScDeleteDropProp() {
    }
}
