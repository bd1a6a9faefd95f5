/*
 * Decodes a fire event: muzzle and target positions as three floats each, barrel index, skill,
 * shot ID string and firer ID. A byte-counted list of missile entries follows, then the firer's
 * remaining free and paid skill counts. Execut passes the fire info and both counts to the battle
 * controller's OnUserFire.
 */
using System.Collections.Generic;
using NetWork;
using UnityEngine;

public class ScUserFire : NetMessageCommand
{
    public FireParamInfo FireParamInfo;
    private int _remainSkillFreeNum; //技能免费次数
    private int _remainSkillPayNum;   //技能付费次数

    public override void ReadData()
    {
        FireParamInfo = new FireParamInfo();
        FireParamInfo.FirePos = new Vector3();
        // Each position is read as x, then y, then z, matching the wire order.
        FireParamInfo.FirePos.x = ReadFloat();
        FireParamInfo.FirePos.y = ReadFloat();
        FireParamInfo.FirePos.z = ReadFloat();

        FireParamInfo.FireTargetPos = new Vector3();
        FireParamInfo.FireTargetPos.x = ReadFloat();
        FireParamInfo.FireTargetPos.y = ReadFloat();
        FireParamInfo.FireTargetPos.z = ReadFloat();

        FireParamInfo.FireBarrelIndex = ReadByte();

        FireParamInfo.FireSkill = ReadInt();
        FireParamInfo.ShotID = ReadString();
        FireParamInfo.FireUserID = ReadLong();

        //填入导弹数据
        FireParamInfo.MissileFireParamInfoList = new List<MissileFireParamInfo>();
        byte missileCount = ReadByte();
        for (int i = 0; i < missileCount; i++)
        {
            MissileFireParamInfo item = new MissileFireParamInfo();
            // The track byte decides what follows. A value of 1 means a tracked user ID (a long),
            // and any other value means an aimed position of three floats.
            var isTrack = ReadByte();
            item.IsAimedUser = isTrack == 1;
            if (item.IsAimedUser)
            {
                item.TrackedUserID = ReadLong();
            }
            else
            {
                item.AimedPos = new Vector3();
                item.AimedPos.x = ReadFloat();
                item.AimedPos.y = ReadFloat();
                item.AimedPos.z = ReadFloat();
            }
            // These four bytes follow whichever branch ran, always in this order.
            item.MissileParam1 = ReadByte();
            item.MissileParam2 = ReadByte();
            item.FireBarrelIndex = ReadByte();
            item.RotateRandomNum = ReadByte();

            FireParamInfo.MissileFireParamInfoList.Add(item);
        }
        // Both skill counts come after the whole missile list, so they are read only once every
        // missile has been consumed.
        _remainSkillFreeNum = ReadInt();
        _remainSkillPayNum = ReadInt();
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnUserFire(FireParamInfo, _remainSkillFreeNum, _remainSkillPayNum);
        return true;
    }

}
