/*
 * Provides shared game helpers that other code calls one at a time. Most methods map an enum or
 * number to a display string by switching to a translation key and calling Translate, returning an
 * empty string for None or unlisted values. Layer helpers build Unity LayerMask bit sets from
 * names or GameLayer values. Platform helpers read Application.platform, and the Android default
 * quality also reads total memory through GameSystem.Instance. getRightDescriptionText fills #...#
 * placeholders in skill text from a skill row and from the skill and buff tables in
 * GameSystem.Instance.ResourseManager.BaseData. The only state is two platform values cached on
 * first read, and no method needs another to be called first.
 */
using System;
using System.Text;
using System.Timers;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Security;
using Net.Model;

public class CommonService
{
    /// <summary>
    /// Cache for the DeviceOSType property. A value of zero means it has not been worked out yet,
    /// and it is filled on the first read.
    /// </summary>
    DeviceOSType _deviceOSType;
    /// <summary>
    /// Cache for the PlatformString property. Null or empty means it has not been worked out yet.
    /// </summary>
    string _platformString;
    /// <summary>
    /// Does no setup. Both cached fields start at their defaults and are filled lazily by their
    /// properties.
    /// </summary>
    public CommonService()
    {
    }
    /// <summary>
    /// 是否是坦克移动碰撞盒Layer
    /// </summary>
    public bool IsTankMoveColliderLayer(int layer)
    {
        bool result = false;
        // The Player layer is treated the same as TankMoveColliderActor, and every other layer
        // gives false.
        if (layer == (int) GameLayer.TankMoveColliderActor || layer == (int) GameLayer.Player)
        {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// 是否是空气墙
    /// </summary>
    public bool IsAirWallLayer(int layer)
    {
        bool result = false;
        if (layer == (int)GameLayer.AirWall)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// 根据设置状态获得游戏质量等级
    /// </summary>
    public GameQualityLevel GetGameQualityLevel(GameQualityState qualityState)
    {
        // Fantastic is the fallback, so None and any unlisted state also give Fantastic, the same
        // as High.
        GameQualityLevel result = GameQualityLevel.Fantastic;
        switch (qualityState)
        {
            case GameQualityState.None:
                break;
            case GameQualityState.Low:
                result = GameQualityLevel.Fast;
                break;
            case GameQualityState.In:
                result = GameQualityLevel.Good;
                break;
            case GameQualityState.High:
                result = GameQualityLevel.Fantastic;
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// 获得设备默认画质
    /// </summary>
    public GameQualityState GetDeviceDefaultGameQuality()
    {
        GameQualityState result = GameQualityState.High;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                // The GetTotalMemK result is divided by 1024 to get megabytes, and integer
                // division truncates. For example, 1,572,864 K gives 1536 MB, which lands in the
                // In band.
                long totalMemInMb = GameSystem.Instance.ExternalInteractionController.ExternalCaller.GetTotalMemK() / 1024;
                // A reading of zero is treated as a failed memory query: it is logged and mapped
                // to the lowest setting.
                if (totalMemInMb != 0)
                {
                    // The bands are: under 1024 MB gives Low, 1024 up to 2047 MB gives In, and
                    // 2048 MB or more gives High. For example, 3,145,728 K is 3072 MB and gives
                    // High.
                    if (totalMemInMb < 1024)
                    {
                        result = GameQualityState.Low;
                    }
                    else if (totalMemInMb >= 1024 && totalMemInMb < 2048)
                    {
                        result = GameQualityState.In;
                    }
                    else
                    {
                        result = GameQualityState.High;
                    }
                }
                else
                {
                    Logger.Log("解析内存失败！");
                    result = GameQualityState.Low;
                }
                break;
            // iOS keeps the initial High without any memory check.
            case RuntimePlatform.IPhonePlayer:
                break;
            default:
                // Every other platform, editors and desktop players included, gets High.
                result = GameQualityState.High;
                break;
        }
        return result;
    }
    /// <summary>
    /// Prefers the platform id from ServerSelectController. Only when that is null or empty does it
    /// fall back to Unity's deviceUniqueIdentifier, so the same device can return different ids
    /// depending on whether a platform id has been set.
    /// </summary>
    public string GetUserUniqueID()
    {
        string result = string.Empty;
        if (string.IsNullOrEmpty(ServerSelectController.PlatformID))
        {
            result = SystemInfo.deviceUniqueIdentifier;
        }
        else
        {
            result = ServerSelectController.PlatformID;
        }
        return result;
    }

    /// <summary>
    /// Returns translated text for an online state. None and unlisted values give an empty string.
    /// </summary>
    public string GetOnlineStateText(OnlineState onlineState)
    {
        string result = string.Empty;
        switch (onlineState)
        {
            case OnlineState.None:
                break;
            case OnlineState.Offline:
                result = "State_Offline".Translate();
                break;
            case OnlineState.OnLine:
                result = "State_OnLine".Translate();
                break;
            case OnlineState.Battle:
                result = "State_Battle".Translate();
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// 根据ID获得公会职位
    /// </summary>
    public string GetLegionJobTypeText(LegionJobType legionJobType)
    {
        // Uses the same JobType_ keys as GetRightLegionJobDesByLocalize and GetLegionRightText.
        // GetLegionRight matches text against these keys, so a key changed here alone would stop
        // it recognizing that text.
        string result = string.Empty;
        switch (legionJobType)
        {
            case LegionJobType.None:
                break;
            case LegionJobType.普通成员:
                result = "JobType_PuTong".Translate();
                break;
            case LegionJobType.高阶成员:
                result = "JobType_GaoJie".Translate();
                break;
            case LegionJobType.参谋长:
                result = "JobType_CanMou".Translate();
                break;
            case LegionJobType.副团长:
                result = "JobType_FuTuanZhang".Translate();
                break;
            case LegionJobType.军团长:
                result = "JobType_JunTuanZhang".Translate();
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// The five rights other than 踢出军团 reuse the JobType_ keys that label LegionJobType values,
    /// while 踢出军团 uses TiChuLegion. None and unlisted rights give an empty string.
    /// </summary>
    public string GetLegionRightText(LegionRight legionRight)
    {
        string result = string.Empty;

        switch (legionRight)
        {
            case LegionRight.None:
                break;
            case LegionRight.设置为军团长:
                result = "JobType_JunTuanZhang".Translate();
                break;
            case LegionRight.设置为副团长:
                result = "JobType_FuTuanZhang".Translate();
                break;
            case LegionRight.设置为参谋长:
                result = "JobType_CanMou".Translate();
                break;
            case LegionRight.设置为高阶成员:
                result = "JobType_GaoJie".Translate();
                break;
            case LegionRight.设置为普通成员:
                result = "JobType_PuTong".Translate();
                break;
            case LegionRight.踢出军团:
                result = "TiChuLegion".Translate();
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// Inverse of GetLegionRightText: it compares the text against each translated key in turn, so
    /// it only matches text produced under the current language. The first match wins and anything
    /// else gives None. For example, passing the result of GetLegionRightText(LegionRight.设置为参谋长)
    /// returns 设置为参谋长.
    /// </summary>
    public LegionRight GetLegionRight(string legionOperText)
    {
        LegionRight result = LegionRight.None;

        if (legionOperText == "JobType_JunTuanZhang".Translate())
        {
            result = LegionRight.设置为军团长;
        }
        else if (legionOperText == "JobType_FuTuanZhang".Translate())
        {
            result = LegionRight.设置为副团长;
        }
        else if (legionOperText == "JobType_CanMou".Translate())
        {
            result = LegionRight.设置为参谋长;
        }
        else if (legionOperText == "JobType_GaoJie".Translate())
        {
            result = LegionRight.设置为高阶成员;
        }
        else if (legionOperText == "JobType_PuTong".Translate())
        {
            result = LegionRight.设置为普通成员;
        }
        else if (legionOperText == "TiChuLegion".Translate())
        {
            result = LegionRight.踢出军团;
        }

        return result;
    }
    /// <summary>
    /// Turns a right into the job it assigns. 踢出军团, None and unlisted rights all give
    /// LegionJobType.None, so this result alone can't tell a kick from no job change.
    /// </summary>
    public LegionJobType GetLegionJob(LegionRight legionRight)
    {
        LegionJobType result = LegionJobType.None;
        switch (legionRight)
        {
            case LegionRight.None:
                break;
            case LegionRight.设置为普通成员:
                result = LegionJobType.普通成员;
                break;
            case LegionRight.设置为高阶成员:
                result = LegionJobType.高阶成员;
                break;
            case LegionRight.设置为参谋长:
                result = LegionJobType.参谋长;
                break;
            case LegionRight.设置为副团长:
                result = LegionJobType.副团长;
                break;
            case LegionRight.设置为军团长:
                result = LegionJobType.军团长;
                break;
            case LegionRight.踢出军团:
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// 获得加入公会方式字符串
    /// </summary>
    public string GetLegionJoinModeText(LegionJoinMode legionJoinMode)
    {
        // None and unlisted join modes give an empty string.
        string result = string.Empty;
        switch (legionJoinMode)
        {
            case LegionJoinMode.None:
                break;
            case LegionJoinMode.All:
                result = "JoinMode_All".Translate();
                break;
            case LegionJoinMode.NeedVerify:
                result = "JoinMode_NeedVerify".Translate();
                break;
            case LegionJoinMode.Forbidden:
                result = "JoinMode_Forbidden".Translate();
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// 获得设备类型
    /// </summary>
    public DeviceOSType DeviceOSType
    {
        get
        {
            // The switch runs only while the cached value is zero, so once a nonzero type is
            // stored the platform is not queried again.
            if (_deviceOSType == 0)
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        _deviceOSType = DeviceOSType.Android;
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        _deviceOSType = DeviceOSType.IOS;
                        break;
                    // The OSX editor, Windows player, Windows web player and Windows editor all
                    // count as PC. OSX standalone builds and any other platform fall through to
                    // Unknown.
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsWebPlayer:
                    case RuntimePlatform.WindowsEditor:
                        _deviceOSType = DeviceOSType.PC;
                        break;
                    default:
                        _deviceOSType = DeviceOSType.Unknown;
                        break;
                }
            }
            return _deviceOSType;
        }
    }
    /// <summary>
    /// 获取平台string
    /// </summary>
    public string PlatformString
    {
        get
        {
            // Every branch stores a non-empty string, so with the null-or-empty test the switch
            // runs only on the first read.
            if (string.IsNullOrEmpty(_platformString))
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        _platformString = "Android";
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        _platformString = "IPhone";
                        break;
                    case RuntimePlatform.OSXEditor:
                    case RuntimePlatform.WindowsPlayer:
                    case RuntimePlatform.WindowsWebPlayer:
                    case RuntimePlatform.WindowsEditor:
                        // Within the desktop group, running inside the editor gives PCTest and a
                        // built player gives PC. OSX standalone builds are not in this group, so
                        // they get the enum name from the default branch.
                        if (Application.isEditor == true)
                        {
                            _platformString = "PCTest";
                        }
                        else
                        {
                            _platformString = "PC";
                        }
                        break;
                    default:
                        _platformString = Application.platform.ToString();
                        break;
                }
            }
            return _platformString;
        }
    }
    /// <summary>
    /// 是否是地形
    /// </summary>
    public bool IsTerrain(Transform transform)
    {
        bool result = false;
        // Delegates to IsTerrainLayer through GameSystem.Instance.CommonService rather than this
        // instance, passing the layer of the transform's game object.
        if (GameSystem.Instance.CommonService.IsTerrainLayer(transform.gameObject.layer) == true)
        {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// 计算三角形面积
    /// </summary>
    public float GetTriangleArea(Vector3 point1, Vector3 point2, Vector3 point3)
    {
        float result = 0;
        // Uses Heron's formula: from the three side lengths and the semi-perimeter s, the area is
        // sqrt(s(s-a)(s-b)(s-c)). For example, points (0,0,0), (3,0,0) and (0,4,0) give sides 3, 5
        // and 4, s = 6, and area sqrt(6*3*1*2) = 6.
        float a = Vector3.Distance(point1, point2);
        float b = Vector3.Distance(point1, point3);
        float c = Vector3.Distance(point2, point3);
        float s = (a + b + c) / 2;
        result = Mathf.Sqrt(s * (s - a) * (s - b) * (s - c));

        return result;
    }
    /// <summary>
    /// 根据剩余时间获得字符串
    /// </summary>
    public string GetRemainTimeString(TimeSpan timeSpan)
    {
        // These are TimeSpan components, not totals. Hours runs 0–23 and Minutes and Seconds run
        // 0–59, so each branch shows at most the two largest units. In a negative span every
        // component is negative.
        int day = timeSpan.Days;
        int hour = timeSpan.Hours;
        int minuteL = timeSpan.Minutes;
        int second = timeSpan.Seconds;
        int millSecond = timeSpan.Milliseconds;
        string timeStr = string.Empty;
        // For example, 1 day 0 hours 30 minutes shows only the day: the hour is added only when it
        // is nonzero, and minutes are never added in this branch.
        if (day >= 1)
        {
            timeStr = string.Format("label_Day".Translate(), day);
            if (hour != 0)
            {
                timeStr += string.Format("label_Hour".Translate(), hour);
            }
        }
        else if (hour >= 1)
        {
            // For example, 2 h 5 min 30 s shows hours and minutes, and the seconds are dropped.
            timeStr = string.Format("label_Hour".Translate(), hour);
            if (minuteL != 0)
            {
                timeStr += string.Format("Label_Minute".Translate(), minuteL);
            }
        }
        else if (minuteL >= 1)
        {
            timeStr = string.Format("Label_Minute".Translate(), minuteL);
            if (second != 0)
            {
                timeStr += string.Format("Label_Second".Translate(), second);
            }
        }
        else if (second > 0)
        {
            // Under a minute, the seconds are rounded up when any milliseconds remain, so 4 s 200
            // ms shows 5, not 4.
            timeStr = string.Format("Label_Second".Translate(), second);
            if (millSecond != 0)
            {
                timeStr = string.Format("Label_Second".Translate(), second+1);
            }
        }
        else if (millSecond > 0)
        {
            // Only milliseconds remain, so second is 0 and this shows 1. A span such as 300 ms
            // therefore never shows 0.
            timeStr = string.Format("Label_Second".Translate(), second + 1);
        }
        else
        {
            // Reached for an exact zero span, which shows 0. Negative spans also land here, and
            // their Seconds value is shown as it is, so minus 5 s shows -5.
            timeStr = string.Format("Label_Second".Translate(), second);
        }

        return timeStr;
    }
    /// <summary>
    /// 获得LayerMask
    /// </summary>
    public LayerMask GetLayers(List<string> layerNames)
    {
        // An empty list gives mask 0. Each name becomes one bit, 1 << layer index, so layers 8 and
        // 9 give 256 | 512 = 768. Assigning on the first pass gives the same result as ORing,
        // since the start value is 0.
        LayerMask result = 0;
        for (int i = 0; i < layerNames.Count; i++)
        {
            if (i == 0)
            {
                // NameToLayer returns -1 for an unknown name. C# masks int shift counts to five
                // bits, so 1 << -1 sets bit 31 rather than throwing.
                result = 1 << LayerMask.NameToLayer(layerNames[i]);
            }
            else
            {
                result |= 1 << LayerMask.NameToLayer(layerNames[i]);
            }
        }
        return result;
    }
    /// <summary>
    /// 是否是地形层
    /// </summary>
    public bool IsTerrainLayer(int layer)
    {
        // A plain equality test against Terrain; IsTerrain relies on it.
        return layer == (int)GameLayer.Terrain;
    }
    /// <summary>
    /// 获得LayerMask
    /// </summary>
    public LayerMask GetLayers(params GameLayer[] layers)
    {
        // Builds bits the same way as the string overload, using GameLayer values as layer
        // indices. With no arguments it returns 0, which matches no layer.
        LayerMask result = 0;
        for (int i = 0; i < layers.Length; i++)
        {
            if (i == 0)
            {
                result = 1 << (int)layers[i];
            }
            else
            {
                result |= 1 << (int)layers[i];
            }
        }
        return result;
    }
    /// <summary>
    /// 获得除之外的LayerMask
    /// </summary>
    public LayerMask GetLayersWithout(params GameLayer[] withoutLayers)
    {
        // -1 has every bit set and serves as the marker for "nothing added yet". If every
        // GameLayer value is excluded, the marker is never replaced, so the method then returns a
        // mask of all layers rather than none.
        LayerMask result = -1;

        // Only layers that are GameLayer members can appear in the result, so a Unity layer with
        // no enum member is left out even when not excluded. For example, if GameLayer held only
        // 0, 8 and 9 and 9 were excluded, the result would be 1 | 256 = 257.
        Array arr = Enum.GetValues(typeof(GameLayer));
        foreach (object item in arr)
        {
            GameLayer gl = (GameLayer)(int)item;
            // Contains scans withoutLayers linearly for each enum value, and duplicates in
            // withoutLayers have no extra effect.
            if (withoutLayers.Contains(gl) == false)
            {
                if (result == -1)
                {
                    result = 1 << (int)gl;
                }
                else
                {
                    result |= 1 << (int)gl;
                }
            }
        }

        return result;
    }
    /// <summary>
    /// 替换字符串中的换行为单行
    /// </summary>
    public string ReplaceToSingleLine(string str)
    {
        // CRLF must be removed before LF, because the reverse order would leave a stray carriage
        // return from each CRLF. Breaks are removed rather than turned into spaces, so "a\nb"
        // becomes "ab", and a lone "\r" is kept.
        string multiLine = str.Replace("\r\n", string.Empty);
        multiLine = multiLine.Replace("\n", string.Empty);
        return multiLine;
    }
    /// <summary>
    /// 连杀信息字符串
    /// </summary>
    public string GetContinuousKillingString(int continuousKillingCount)
    {
        string result = string.Empty;
        // The cap applies before the switch, so a streak of 15 shows the tenkill text.
        if (continuousKillingCount > 10)
        {
            continuousKillingCount = 10;
        }
        switch (continuousKillingCount)
        {
            // -1 selects the revange key. Zero and any negative other than -1 give an empty
            // string.
            case -1:
                result = "revange".Translate();
                break;
            case 1:
                result = "firstkill".Translate();
                break;
            case 2:
                result = "doublekill".Translate();
                break;
            case 3:
                result = "triblekill".Translate();
                break;
            case 4:
                result = "fourkill".Translate();
                break;
            case 5:
                result = "fivekill".Translate();
                break;
            case 6:
                result = "sixkill".Translate();
                break;
            case 7:
                result = "sevenkill".Translate();
                break;
            case 8:
                result = "eightkill".Translate();
                break;
            case 9:
                result = "ninekill".Translate();
                break;
            case 10:
                result = "tenkill".Translate();
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// 首杀信息字符串
    /// </summary>
    public string GetFirstBloodString()
    {
        string result = "firstblood".Translate();
        return result;
    }
    /// <summary>
    /// 获得文字长度
    /// </summary>
    public int GetTextLength(string text)
    {
        int result = 0;
        // Each character whose Encoding.Default bytes number more than one adds 2, and every other
        // character adds 1. The result therefore depends on the default encoding; with a UTF-8
        // default, "ab中" gives 1 + 1 + 2 = 4. A null text throws because Length is read.
        for (int i = 0; i < text.Length; i++)
        {
            byte[] bts = Encoding.Default.GetBytes(text.Substring(i, 1));
            if (bts.Length > 1)
            {
                result += 2;
            }
            else
            {
                result += 1;
            }
        }
        return result;
    }
    /// <summary>
    /// 取得正确的描述文字
    /// </summary>
    public string getRightDescriptionText(string descriptionWordText, t_tank_skill_templete skillTemplete)
    {
        // Each known placeholder is replaced only when it is present, and unknown ones are left
        // untouched. The inserted values are numbers and contain no '#', so one replacement can't
        // create or break another placeholder.
        if (descriptionWordText.Contains("#skill_attack_num#"))
        {
            descriptionWordText = descriptionWordText.Replace("#skill_attack_num#", skillTemplete.skill_attack_num.ToString());
        }
        //变化值
        if (descriptionWordText.Contains("#nextSkill_attack_num#"))
        {
            // The next-level row is found by the same name and level + 1, and when none exists the
            // ?? falls back to skillTemplete, so the shown change becomes skillTemplete's value
            // minus the table's current-level value (0 when they match). The current-level row is
            // looked up in the table again, so it must exist there.
            descriptionWordText = descriptionWordText.Replace("#nextSkill_attack_num#", ((GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level + 1)) ?? skillTemplete).skill_attack_num - GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level)).skill_attack_num).ToString());
        }
        if (descriptionWordText.Contains("#skill_attacknum_destination#"))
        {
            descriptionWordText = descriptionWordText.Replace("#skill_attacknum_destination#", skillTemplete.skill_attacknum_destination.ToString());
        }
        if (descriptionWordText.Contains("#skill_use_condition_value#"))
        {
            // The value is stored in hundredths, so 250 shows as 2.5.
            descriptionWordText = descriptionWordText.Replace("#skill_use_condition_value#", ((float)skillTemplete.skill_use_condition_value / 100).ToString());
        }

        if (descriptionWordText.Contains("#skill_damage#"))
        {
            // For damage_type 2 the damage is divided by 100, so 1500 shows as 15. Any other type
            // shows the raw number.
            if (skillTemplete.damage_type == 2)
            {
                descriptionWordText = descriptionWordText.Replace("#skill_damage#", ((float)skillTemplete.skill_damage / 100).ToString());
            }
            else
            {
                descriptionWordText = descriptionWordText.Replace("#skill_damage#", skillTemplete.skill_damage.ToString());
            }
        }
        //变化值
        if (descriptionWordText.Contains("#nextSkill_damage#"))
        {
            // Uses the same next-minus-current lookup as nextSkill_attack_num, on skill_damage and
            // without the damage_type scaling.
            descriptionWordText = descriptionWordText.Replace("#nextSkill_damage#", ((GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level + 1)) ?? skillTemplete).skill_damage - GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level)).skill_damage).ToString());
        }

        if (descriptionWordText.Contains("#skill_time#"))
        {
            descriptionWordText = descriptionWordText.Replace("#skill_time#", skillTemplete.skill_time.ToString());
        }
        if (descriptionWordText.Contains("#skill_CD#"))
        {
            // The cooldown is divided by 1000, so 5000 shows as 5. If skill_CD is an integer type
            // the division truncates, and 2500 would show as 2.
            descriptionWordText = descriptionWordText.Replace("#skill_CD#", (skillTemplete.skill_CD / 1000).ToString());
        }
        //变化值
        if (descriptionWordText.Contains("#nextSkill_CD#"))
        {
            // Uses the same next-minus-current lookup, dividing the difference by 1000 after the
            // subtraction.
            descriptionWordText = descriptionWordText.Replace("#nextSkill_CD#", (((GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level + 1)) ?? skillTemplete).skill_CD - GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level)).skill_CD) / 1000).ToString());
        }

        if (descriptionWordText.Contains("#skill_radius#"))
        {
            descriptionWordText = descriptionWordText.Replace("#skill_radius#", skillTemplete.skill_radius.ToString());
        }
        if (descriptionWordText.Contains("#skill_use_times#"))
        {
            descriptionWordText = descriptionWordText.Replace("#skill_use_times#", skillTemplete.skill_ues_times.ToString());
        }
        //变化值
        if (descriptionWordText.Contains("#nextSkill_use_times#"))
        {
            // Unlike the other change placeholders, with no next level this shows the current use
            // count itself rather than a difference.
            if (GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Exists(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level + 1)))
            {
                descriptionWordText = descriptionWordText.Replace("#nextSkill_use_times#", (GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level + 1)).skill_ues_times - GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level)).skill_ues_times).ToString());
            }
            else
            {
                descriptionWordText = descriptionWordText.Replace("#nextSkill_use_times#", GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level)).skill_ues_times.ToString());
            }
        }
        if (string.IsNullOrEmpty(skillTemplete.buff_id) == false)
        {
            // Trim acts on the whole list, not on each piece, so "101, 102" yields " 102".
            // int.Parse still accepts that, but the untrimmed piece also forms the placeholder
            // key, "# 102.buff_rate#".
            List<string> buffIDArr = skillTemplete.buff_id.Trim().Split(',').ToList();
            foreach (string item in buffIDArr)
            {
                // Empty pieces from doubled or trailing commas are skipped.
                if (string.IsNullOrEmpty(item) == false)
                {
                    string buffID = item;
                    // int.Parse runs inside the predicate for each buff row checked, so a
                    // non-numeric piece throws FormatException on the first row compared.
                    t_buff_templete buffTemplete = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == int.Parse(buffID));
                    string nextBuffIDStr = string.Empty;
                    int nextBuffID = 0;
                    // The next-level buff id is the one at this buff's place in the next skill
                    // level's buff_id list. If there is no next level, or no id at that place, it
                    // stays 0.
                    if (GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Exists(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level + 1)) == true)
                    {
                        nextBuffIDStr = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => (p.name == skillTemplete.name && p.skill_level == skillTemplete.skill_level + 1)).buff_id;
                        {
                            if (string.IsNullOrEmpty(nextBuffIDStr) == false)
                            {
                                // IndexOf returns the first position of this text, so an id
                                // repeated in buff_id always maps to the position of its first
                                // occurrence. For example, with current "101,102" and next
                                // "201,202", id 102 is at index 1 and nextBuffID becomes 202.
                                nextBuffID = int.Parse(nextBuffIDStr.Trim().Split(',').ElementAtOrDefault(buffIDArr.IndexOf(item)) ?? "0");
                            }
                        }
                    }
                    // An id missing from the buff table is skipped, and its placeholders stay in
                    // the text.
                    if (buffTemplete != null)
                    {
                        if (descriptionWordText.Contains("#" + buffID + ".buff_rate#"))
                        {
                            // buff_rate is stored in hundredths, so 3500 shows as 35.
                            descriptionWordText = descriptionWordText.Replace("#" + buffID + ".buff_rate#", (buffTemplete.buff_rate / 100.0f).ToString());
                        }
                        if (descriptionWordText.Contains("#" + buffID + ".buff_value#"))
                        {
                            // value_type 1 shows the absolute raw value, and value_type 2 shows
                            // the absolute value divided by 100, so -1200 shows as 12. Any other
                            // value_type leaves the placeholder in place.
                            if (buffTemplete.value_type == 1)
                            {
                                descriptionWordText = descriptionWordText.Replace("#" + buffID + ".buff_value#", Mathf.Abs(buffTemplete.buff_value).ToString());
                            }
                            else if (buffTemplete.value_type == 2)
                            {
                                descriptionWordText = descriptionWordText.Replace("#" + buffID + ".buff_value#", (Mathf.Abs(buffTemplete.buff_value) / 100.0f).ToString());
                            }
                        }
                        //变化值
                        if (descriptionWordText.Contains("#" + nextBuffID + ".nextBuff_value#"))
                        {
                            // This placeholder is keyed by the next level's buff id, not the
                            // current one. It shows the absolute difference between that buff's
                            // value and this buff's value, scaled like buff_value, so 800 to 1000
                            // with type 2 shows 2.
                            if (buffTemplete.value_type == 1)
                            {
                                descriptionWordText = descriptionWordText.Replace("#" + nextBuffID + ".nextBuff_value#", Mathf.Abs(GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == nextBuffID).buff_value - buffTemplete.buff_value).ToString());
                            }
                            else if (buffTemplete.value_type == 2)
                            {
                                descriptionWordText = descriptionWordText.Replace("#" + nextBuffID + ".nextBuff_value#", (Mathf.Abs(GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == nextBuffID).buff_value - buffTemplete.buff_value) / 100.0f).ToString());
                            }
                        }
                        // The hp placeholder follows the same value_type rule as buff_value and
                        // reads the same buff_value field.
                        if (descriptionWordText.Contains("#" + buffID + ".hp#"))
                        {
                            if (buffTemplete.value_type == 1)
                            {
                                descriptionWordText = descriptionWordText.Replace("#" + buffID + ".hp#", Mathf.Abs(buffTemplete.buff_value).ToString());
                            }
                            else if (buffTemplete.value_type == 2)
                            {
                                descriptionWordText = descriptionWordText.Replace("#" + buffID + ".hp#", (Mathf.Abs(buffTemplete.buff_value) / 100.0f).ToString());
                            }
                        }
                        //变化值
                        if (descriptionWordText.Contains("#" + nextBuffID + ".nextbuff_time"))
                        {
                            // Shows the absolute difference in buff_time divided by 1000, so 3000
                            // to 5000 shows 2.
                            descriptionWordText = descriptionWordText.Replace("#" + nextBuffID + ".nextbuff_time#", (Mathf.Abs((GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == nextBuffID).buff_time - buffTemplete.buff_time) / 1000.0f)).ToString());
                        }
                        if (descriptionWordText.Contains("#" + buffID + ".buff_time#"))
                        {
                            // buff_time is divided by 1000 as a float, so 2500 shows as 2.5.
                            descriptionWordText = descriptionWordText.Replace("#" + buffID + ".buff_time#", Mathf.Abs(buffTemplete.buff_time / 1000.0f).ToString());
                        }
                        if (descriptionWordText.Contains("#" + buffID + ".buff_interval#"))
                        {
                            // buff_interval is divided by 100, not by 1000 like buff_time, so 50
                            // shows as 0.5.
                            descriptionWordText = descriptionWordText.Replace("#" + buffID + ".buff_interval#", (buffTemplete.buff_interval / 100.0f).ToString());
                        }
                    }
                }
            }
        }
        return descriptionWordText;
    }
    /// <summary>
    /// 获得坦克类型字符串
    /// </summary>
    public string GetRightTankType(TankType tankType)
    {
        // None and unlisted tank types give an empty string.
        string rightTankTypeStr = string.Empty;
        switch (tankType)
        {
            case TankType.None:
                break;
            case TankType.LightTank:
                rightTankTypeStr = "tank_type_1".Translate();
                break;
            case TankType.MediumSizedTank:
                rightTankTypeStr = "tank_type_2".Translate();
                break;
            case TankType.HeavyTank:
                rightTankTypeStr = "tank_type_3".Translate();
                break;
            case TankType.MissileTank:
                rightTankTypeStr = "tank_type_4".Translate();
                break;
            default:
                break;
        }
        return rightTankTypeStr;
    }

    /// <summary>
    /// 获得技能描述字符串
    /// </summary>
    public string GetTechCellName(TechItemType techItemType)
    {
        // Returns translated names for tech item types. None and unlisted values give an empty
        // string.
        string result = string.Empty;
        switch (techItemType)
        {
            case TechItemType.None:
                break;
            case TechItemType.Shield:
                result = "Label_HuDun".Translate();
                break;
            case TechItemType.Accelerate:
                result = "Label_JiaSuQi".Translate();
                break;
            case TechItemType.Rocket:
                result = "Label_FeiDan".Translate();
                break;
            case TechItemType.Fix:
                result = "Label_WeiXiu".Translate();
                break;
            default:
                break;
        }
        return result;

    }

    /// <summary>
    /// 获得技能解锁描述字符串
    /// </summary>
    public string GetTechCellUnlockFieldString(TechItemType techItemType)
    {
        // Accelerate has no unlock text and returns empty, as do None and unlisted values.
        string result = string.Empty;
        switch (techItemType)
        {
            case TechItemType.None:
                break;
            case TechItemType.Shield:
                result = "UnlockShieldField".Translate();
                break;
            case TechItemType.Accelerate:
                break;
            case TechItemType.Rocket:
                result = "UnlockRocketField".Translate();
                break;
            case TechItemType.Fix:
                result = "UnlockFixField".Translate();
                break;
            default:
                break;
        }
        return result;

    }

    /// <summary>
    /// 获得技能CD(毫秒)
    /// </summary>
    public float GetSkillCDMillise(float rpm, int skillCD)
    {
        float result = 0;
        // For example, rpm 300 with skillCD 1 gives 33.33, which becomes 33, and rpm 100 with
        // skillCD 3 gives 300. The cast truncates toward zero, so fractions are dropped, not
        // rounded.
        result = 10000f / rpm * skillCD;
        result = (int)result;    //变成整数帧数
        return result;
    }

    /// <summary>
    /// 获得比赛模式描述
    /// </summary>
    public string GetRightMatchModelTitleDes(int matchModeID)
    {
        string result = string.Empty;
        // Looks up the play mode row by id. A missing id, a None or unknown pvType, or a model
        // type not listed for that side all give an empty string.
        t_playmodel_templete playModeTemplete = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.id == matchModeID);
        if (playModeTemplete != null)
        {
            switch ((PlayModeType)playModeTemplete.pvType)
            {
                case PlayModeType.None:
                    break;
                case PlayModeType.PVEPlayMode:
                    // The PVE side covers GetFlagMatch, ZaoYuMatch, ShanDianMatch and GuardGlory.
                    // The PVP side covers GetFlagMatch, ZaoYuMatch, TianTiMatch and HunZhanMatch,
                    // so the same model type can get different keys, or none, depending on pvType.
                    switch ((MatchMode)playModeTemplete.modelType)
                    {
                        case MatchMode.GetFlagMatch:
                            result = "Title_PVE_flag".Translate();
                            break;
                        case MatchMode.ZaoYuMatch:
                            result = "Title_PVE_team".Translate();
                            break;
                        case MatchMode.ShanDianMatch:
                            result = "Title_PVE_lightning".Translate();
                            break;
                        case MatchMode.GuardGlory:
                            result = "Title_PVE_glory".Translate();
                            break;
                    }
                    break;
                case PlayModeType.PVPPlayMode:
                    switch ((MatchMode)playModeTemplete.modelType)
                    {
                        case MatchMode.GetFlagMatch:
                            result = "Title_PVP_flag".Translate();
                            break;
                        case MatchMode.ZaoYuMatch:
                            result = "Title_PVP_team".Translate();
                            break;
                        case MatchMode.TianTiMatch:
                            result = "Title_PVP_ladder".Translate();
                            break;
                        case MatchMode.HunZhanMatch:
                            result = "Title_PVP_single".Translate();
                            break;
                    }
                    break;
                default:
                    break;
            }
        }
        return result;
    }

    /// <summary>
    /// 获得难度等级描述
    /// </summary>
    public string GetRightDifficultyLevelDes(PVEDifficultyLevel difficultylevel)
    {
        // None and unlisted difficulty levels give an empty string.
        string result = string.Empty;
        switch (difficultylevel)
        {
            case PVEDifficultyLevel.None:
                break;
            case PVEDifficultyLevel.Simple:
                result = "Simple".Translate();
                break;
            case PVEDifficultyLevel.Middle:
                result = "Middle".Translate();
                break;
            case PVEDifficultyLevel.Advanced:
                result = "Advanced".Translate();
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// 获取军团职位描述
    /// </summary>
    public string GetRightLegionJobDesByLocalize(LegionJobType jobType)
    {
        // Gives the same key for each job type as GetLegionJobTypeText, so a change to one has to
        // be mirrored in the other.
        string result = string.Empty;
        switch (jobType)
        {
            case LegionJobType.None:
                break;
            case LegionJobType.普通成员:
                result = "JobType_PuTong".Translate();
                break;
            case LegionJobType.高阶成员:
                result = "JobType_GaoJie".Translate();
                break;
            case LegionJobType.参谋长:
                result = "JobType_CanMou".Translate();
                break;
            case LegionJobType.副团长:
                result = "JobType_FuTuanZhang".Translate();
                break;
            case LegionJobType.军团长:
                result = "JobType_JunTuanZhang".Translate();
                break;
            default:
                break;
        }
        return result;
    }

    public string GetRightPropertyName(int Property)
    {
        // Returns fixed literal text rather than a translation key, so the result does not follow
        // the language setting. The int is compared with PlayerAttributeType values, and unknown
        // values give an empty string.
        string rightPropertyName = string.Empty;
        switch (Property)
        {
            case (int)PlayerAttributeType.Oil:
                rightPropertyName = "燃油";
                break;
            case (int)PlayerAttributeType.Coin:
                rightPropertyName = "金币";
                break;
            case (int)PlayerAttributeType.Diamond:
                rightPropertyName = "钻石";
                break;
            case (int)PlayerAttributeType.Exp:
                rightPropertyName = "经验";
                break;
            case (int)PlayerAttributeType.Honor:
                rightPropertyName = "荣誉";
                break;
            default:
                break;
        }
        return rightPropertyName;
    }

    public string GetRightPropertyRes(int Property)
    {
        // Returns icon resource names for the same five attributes that GetRightPropertyName
        // handles. An unknown value gives an empty string.
        string rightPropertyName = string.Empty;
        switch (Property)
        {
            case (int)PlayerAttributeType.Oil:
                rightPropertyName = "IconYouIcon";
                break;
            case (int)PlayerAttributeType.Coin:
                rightPropertyName = "IconGoldBig";
                break;
            case (int)PlayerAttributeType.Diamond:
                rightPropertyName = "IconDrillBig";
                break;
            case (int)PlayerAttributeType.Exp:
                rightPropertyName = "IconExp";
                break;
            case (int)PlayerAttributeType.Honor:
                rightPropertyName = "IconRongyuBig";
                break;
            default:
                break;
        }
        return rightPropertyName;
    }
}
