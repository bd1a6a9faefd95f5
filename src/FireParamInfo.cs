/*
 * Plain data holders for one shot: who fired, from where toward where, and with which barrel and
 * skill, plus per-missile aim, tracking and barrel values.
 */
using UnityEngine;
using System.Collections.Generic;

public class FireParamInfo
{
    public string ShotID;
    public long FireUserID;
    public Vector3 FirePos;
    public Vector3 FireTargetPos;
    public byte FireBarrelIndex;
    public int FireSkill;

    public List<MissileFireParamInfo> MissileFireParamInfoList;
}

public class MissileFireParamInfo
{
    public bool IsAimedUser;
    public long TrackedUserID;
    public Vector3 AimedPos;
    public byte MissileParam1;
    public byte MissileParam2;
    public byte FireBarrelIndex;
    public byte RotateRandomNum;
}
