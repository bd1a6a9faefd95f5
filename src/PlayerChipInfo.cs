/*
 * Keeps the player's chips on the client: the chip store list, eight equipped slots, and the main
 * chip with its five material slots used during an upgrade. Server replies are applied by matching
 * SeverID against ChipStore entries. Display fields are copied from the t_chip_templete_List row
 * whose id equals the chip's chipId. After a change to equipping, LoadedChip is rebuilt from store
 * entries with isload 2 and a ChipIndex other than -1, and the lobby chip UI is told to refresh.
 * The remaining methods build filtered template lists, slot counts and display strings from the
 * same template table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Net.Model;

/// <summary>
/// 卡片数据
/// </summary>
public class PlayerChipInfo {

    private int _chipFrameOpenCount;
    private int chipStoreMax; //背包最大容量
    private bool chipAutoAddFlag = false;
    /// <summary>
    /// Replaced by the game parameter on every read of ChipMaxLimit, so a value given through the
    /// setter lasts only until the next get.
    /// </summary>
    private int chipMaxLimit; //背包上限
    /// <summary>
    /// Slot array indexed by ChipIndex; a null slot is empty. It is rebuilt wholesale by
    /// UpdateChipStore and ReplaceChip, and edited slot by slot by UnloadChip.
    /// </summary>
    private chipStoreModel[] _loadedChip; //已经装备的芯片
    private List<chipStoreModel> _chipStore; //芯片收藏仓库
    /// <summary>
    /// Read by AutoAddChip to keep the main chip out of the material candidates, so it must be set
    /// before that call.
    /// </summary>
    private chipStoreModel _MainChip; //进行强化 素材选择的主芯片
    /// <summary>
    /// Five material slots once created lazily; a null entry is an empty slot that AutoAddChip may
    /// fill.
    /// </summary>
    private chipStoreModel[] chipLevelUpFrameArr; //进行强化 素材选择的素材芯片


    public int ChipFrameOpenCount {
        get { return _chipFrameOpenCount; }
        set { _chipFrameOpenCount = value; }
    }

    /// <summary>
    /// //是否可以自动添加 
    /// </summary>
    public bool ChipAutoAddFlag {
        get { return chipAutoAddFlag; }
        set { chipAutoAddFlag = value; }
    }

    /// <summary>
    /// 芯片库 最大数量
    /// </summary>
    public int ChipStoreMax {
        get { return chipStoreMax; }
        set { chipStoreMax = value; }
    }

    /// <summary>
    /// 芯片库 上限
    /// </summary>
    public int ChipMaxLimit {
        // Assigns the field and returns it in one expression, so every read fetches the
        // "chip_store_max_end" parameter again.
        get { return chipMaxLimit = GameSystem.Instance.ResourseManager.GetGameParamIntValue("chip_store_max_end"); }
        set { chipMaxLimit = value; }
    }

    /// <summary>
    /// 已装备的芯片
    /// </summary>
    public chipStoreModel[] LoadedChip {
        get {
            if (_loadedChip == null) {
                // Eight slots; server ChipIndex values are used directly as indices elsewhere, so
                // they must fall in 0..7.
                _loadedChip = new chipStoreModel[8];
            }
            return _loadedChip;
        }
        set { _loadedChip = value; }
    }

    /// <summary>
    /// 收缴的芯片 
    /// </summary>
    public List<chipStoreModel> ChipStore {
        get {
            if (_chipStore == null) {
                _chipStore = new List<chipStoreModel>();

            }
            return _chipStore;
        }
        set { _chipStore = value; }
    }

    /// <summary>
    /// 芯片强化时主芯片
    /// </summary>
    public chipStoreModel MainChip {
        get { return _MainChip; }
        set { _MainChip = value; }
    }

    /// <summary>
    /// 芯片强化时的素材
    /// </summary>
    public chipStoreModel[] ChipLevelUpFrameArr {
        get {
            if (chipLevelUpFrameArr == null) {
                // Created with five slots, which matches the fixed count of 5 cleared by
                // UpdateAddMaterialState.
                chipLevelUpFrameArr = new chipStoreModel[5];
            }

            return chipLevelUpFrameArr;
        }
        set { chipLevelUpFrameArr = value; }
    }

    /// <summary>
    /// 请求完C_W_2328之后初始化得到的数据
    /// </summary>
    public void initData() {

        // Fills template-derived fields on every stored chip. An entry whose chipId has no
        // template row keeps whatever fields it already had.
        for (int i = 0; i < ChipStore.Count; i++) {
            var find_chip = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == ChipStore[i].chipId);
            if (find_chip != null) {
                ChipStore[i].Chip_type = find_chip.chip_type;
                ChipStore[i].Name = find_chip.name;
                ChipStore[i].Level = find_chip.level;
                ChipStore[i].Color = find_chip.color;
                ChipStore[i].Value_type = find_chip.value_type;
                ChipStore[i].Rate_or_value = find_chip.rate_or_value;
                ChipStore[i].Value = find_chip.value;
                ChipStore[i].Need_exp = find_chip.need_exp;
                ChipStore[i].Give_exp = find_chip.give_exp;
                ChipStore[i].Coin = find_chip.coin;
                ChipStore[i].Dis = find_chip.dis;
                ChipStore[i].Icon = find_chip.icon;
                ChipStore[i].MaxLevel = find_chip.maxlevel;
                ChipStore[i].Dis_add = find_chip.dis_add;
            }
        }

        //最后装配完之所有的芯片之后进行排序 未装配的在前 装配的在后 相同优先级比较等级 等级不同比较颜色
        ChipStoreOrder();
    }

    /// <summary>
    /// 对已装备的芯片 进行排序
    /// </summary>
    public void ChipLoadOrder() {
        // One key only: slots compared by ascending ChipIndex.
        LoadedChip.SortByCustom(new Func<chipStoreModel, chipStoreModel, int>[]
                                        {
                                          (x,y)=>(x.ChipIndex.CompareTo(y.ChipIndex)),
                                        });

    }

    /// <summary>
    /// 芯片收藏仓库的排序
    /// </summary>
    public void ChipStoreOrder() {

        // Works on _chipStore directly, so the list must already exist through ChipStore or its
        // setter. The first three comparers compare y with x, which is descending order: higher
        // isload, then Color, then Level. The last compares x with y, ascending chipId.
        _chipStore.SortByCustom(new Func<chipStoreModel, chipStoreModel, int>[]{
               (x,y)=>(y.isload.CompareTo(x.isload)),
               (x,y)=>(y.Color.CompareTo(x.Color)),
               (x,y)=>(y.Level.CompareTo(x.Level)),
               (x,y)=>(x.chipId.CompareTo(y.chipId)),
        });


    }

    /// <summary>
    /// 芯片库 筛选 颜色品级过滤
    /// </summary>
    /// <param name="pingji"></param>
    /// <param name="isAll"></param>
    /// <returns></returns>
    public List<t_chip_templete> FilterChipByColor(Pingji pingji, bool isAll) {
        // Pingji is compared with template color through its integer value, so the enum numbering
        // has to match the table's color numbers.
        int color_color = (int)pingji;
        List<t_chip_templete> result_list = new List<t_chip_templete>();
        for (int i = 0; i < GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Length; i++) {
            // Only templates at level 0 are considered; isAll skips the color test entirely.
            if (GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List[i].level == 0) {
                if (isAll) { //查看全部                
                    result_list.Add(GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List[i]);

                } else {
                    if (GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List[i].color == color_color) {
                        result_list.Add(GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List[i]);
                    }
                }
            }
        }
        //进行排序
        result_list.SortByCustom(new Func<t_chip_templete, t_chip_templete, int>[]{
            (x,y)=>(y.color.CompareTo(x.color)),
            (x,y)=>(x.id.CompareTo(y.id)),
        });
        // Sorted with color descending, then id ascending.
        return result_list;
    }

    public int GetCanChipInstalCount() {
        // Open slots minus equipped chips, plus one. Example: level 23 gives 4 open slots; with 2
        // equipped the result is 3.
        return this.GetOpenCount() - this.LoadedChipCount() + 1;
    }
    /// <summary>
    /// 获取已开放的卡片数量
    /// </summary>
    /// <returns></returns>
    public int GetOpenCount() {
        // Integer division by 5, capped at 7: level 12 gives 2, level 40 gives 8 which is capped
        // to 7, and any level below 5 gives 0.
        return GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level / 5 >= 7 ? 7 : GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level / 5;
    }

    /// <summary>
    /// 已装备的卡片数量
    /// </summary>
    /// <returns></returns>
    public int LoadedChipCount() {
        int count = 0;
        // Counts non-null slots; a slot is empty when it holds null.
        for (int i = 0; i < LoadedChip.Length; i++) {
            if (LoadedChip[i] != null) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// 获取芯片品级底板字符串
    /// </summary>
    /// <param name="pingji"> </param>
    /// <returns></returns>
    public string GetNameByPingji(Pingji pingji) {
        string result_name;
        // Maps a grade to a background sprite name; any value not listed falls back to the same
        // name as white.
        switch (pingji) {
            case Pingji.white:
                result_name = "ChipBGBai";
                break;
            case Pingji.green:
                result_name = "ChipBGGreen";
                break;
            case Pingji.blue:
                result_name = "ChipBGBlue";
                break;
            case Pingji.purple:
                result_name = "ChipBGViolet";
                break;
            case Pingji.organge:
                result_name = "ChipBGCheng";
                break;
            case Pingji.red:
                result_name = "ChipBGRed";
                break;
            default:
                result_name = "ChipBGBai";
                break;

        }
        return result_name;
    }

    /// <summary>
    /// 初始化芯片仓库数据
    /// </summary>
    /// <param name="chip"></param>
    public void InitChipStore_Load_list(ScReciveChipInfo chip) {
        // Only the first _ChipStoreCount entries of the reply are read. Each is enriched from its
        // template, placed in LoadedChip if equipped, and appended to ChipStore. ChipStore is not
        // cleared beforehand and is not sorted here.
        this.ChipStoreMax = chip._chipStoreMax;

        for (int i = 0; i < chip._ChipStoreCount; i++) {
            // Unlike initData there is no null check on the lookup, so every chipId in the reply
            // needs a matching template row.
            var find_chip = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == chip._ChipStore[i].chipId);
            chip._ChipStore[i].Chip_type = find_chip.chip_type;
            chip._ChipStore[i].Name = find_chip.name;
            chip._ChipStore[i].Level = find_chip.level;
            chip._ChipStore[i].Color = find_chip.color;
            chip._ChipStore[i].Value_type = find_chip.value_type;
            chip._ChipStore[i].Rate_or_value = find_chip.rate_or_value;
            chip._ChipStore[i].Value = find_chip.value;
            chip._ChipStore[i].Need_exp = find_chip.need_exp;
            chip._ChipStore[i].Give_exp = find_chip.give_exp;
            chip._ChipStore[i].Coin = find_chip.coin;
            chip._ChipStore[i].Dis = find_chip.dis;
            chip._ChipStore[i].Icon = find_chip.icon;
            chip._ChipStore[i].MaxLevel = find_chip.maxlevel;
            chip._ChipStore[i].Dis_add = find_chip.dis_add;

            // isload 2 with a real ChipIndex marks an equipped chip; -1 means no slot, and the
            // index is used as-is.
            if (chip._ChipStore[i].isload == 2 && chip._ChipStore[i].ChipIndex != -1) {
                LoadedChip[chip._ChipStore[i].ChipIndex] = chip._ChipStore[i];
            }
            ChipStore.Add(chip._ChipStore[i]);
        }
    }


    /// <summary>
    /// 更换当前芯片
    /// </summary>
    /// <param name="chip"></param>
    public void UpdateChipStore(chipStoreModel chip) {
        // Copies identity, slot and flags onto every store entry with the same SeverID.
        // Template-derived fields such as Name and Level are left as they were.
        for (int i = 0; i < ChipStore.Count; i++) {
            if (ChipStore[i].SeverID == chip.SeverID) {
                ChipStore[i].chipId = chip.chipId;
                ChipStore[i].ChipIndex = chip.ChipIndex;
                ChipStore[i].SeverID = chip.SeverID;
                ChipStore[i].isload = chip.isload;
                ChipStore[i].islock = chip.islock;
            }
        }
        //清空芯片的装载
        _loadedChip = new chipStoreModel[8];
        //重新赋值
        for (int i = 0; i < ChipStore.Count; i++) {
            if (ChipStore[i].isload == 2 && ChipStore[i].ChipIndex != -1)//如果是装载的芯片type= 2
            {
                LoadedChip[ChipStore[i].ChipIndex] = ChipStore[i];
            }
        }
        // The UI refresh follows the state update so that the container reads the rebuilt slots.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.InitChipContainer();
    }

    /// <summary>
    /// 卸载芯片
    /// </summary>
    /// <param name="chip"></param>
    public void UnloadChip(chipStoreModel chip) {
        for (int i = 0; i < ChipStore.Count; i++) {
            if (ChipStore[i].SeverID == chip.SeverID) {
                ChipStore[i].chipId = chip.chipId;
                ChipStore[i].ChipIndex = chip.ChipIndex;
                ChipStore[i].SeverID = chip.SeverID;
                ChipStore[i].isload = chip.isload;
                ChipStore[i].islock = chip.islock;
            }
        }

        // Instead of a rebuild, only slots holding this SeverID are nulled; the other slots keep
        // their chips.
        for (int i = 0; i < LoadedChip.Length; i++) {
            if (LoadedChip[i] != null && LoadedChip[i].SeverID == chip.SeverID) {
                LoadedChip[i] = null;

            }
        }
        GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.InitChipContainer();
    }

    /// <summary>
    ///锁住芯片
    /// </summary>
    /// <param name="chip"></param>
    public void LockChip(chipStoreModel chip) {
        // Only islock is copied; slot and load state are left alone.
        for (int i = 0; i < ChipStore.Count; i++) {
            if (ChipStore[i].SeverID == chip.SeverID) {
                ChipStore[i].islock = chip.islock;
            }
        }
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.RefreshLockItem();
    }

    /// <summary>
    /// 解锁芯片
    /// </summary>
    /// <param name="chip"></param>
    public void UnLockChip(chipStoreModel chip) {
        for (int i = 0; i < ChipStore.Count; i++) {
            // Matches through the global PlayerchipInfo store but writes to this instance's
            // ChipStore, so index i lines up only when both refer to the same object.
            if (GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipStore[i].SeverID == chip.SeverID) {
                ChipStore[i].islock = chip.islock;
            }
        }
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.RefreshLockItem();
    }


    /// <summary>
    /// 替换芯片
    /// </summary>
    /// <param name="scchipInfo"></param>
    public void ReplaceChip(ScReciveReplaceChip scchipInfo) {
        // Handles each of the first changeChipCount replaced chips. The matching store entry takes
        // the server's flags and slot, and all template fields are then refreshed from the new
        // chipId.
        for (int i = 0; i < scchipInfo.changeChipCount; i++) {
            for (int j = 0; j < ChipStore.Count; j++) {
                if (scchipInfo._replaceChipList[i].SeverID == ChipStore[j].SeverID) {
                    chipStoreModel scChip = scchipInfo._replaceChipList[i];
                    ChipStore[j].chipId = scChip.chipId;
                    ChipStore[j].isload = scChip.isload;
                    ChipStore[j].islock = scChip.islock;
                    ChipStore[j].SeverID = scChip.SeverID;
                    ChipStore[j].ChipIndex = scChip.ChipIndex;
                    // No null check, so the new chipId must exist in the template table.
                    var find_chip = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == scChip.chipId);
                    ChipStore[j].Chip_type = find_chip.chip_type;
                    ChipStore[j].Name = find_chip.name;
                    ChipStore[j].Level = find_chip.level;
                    ChipStore[j].Color = find_chip.color;
                    ChipStore[j].Value_type = find_chip.value_type;
                    ChipStore[j].Rate_or_value = find_chip.rate_or_value;
                    ChipStore[j].Value = find_chip.value;
                    ChipStore[j].Need_exp = find_chip.need_exp;
                    ChipStore[j].Give_exp = find_chip.give_exp;
                    ChipStore[j].Coin = find_chip.coin;
                    ChipStore[j].Dis = find_chip.dis;
                    ChipStore[j].Icon = find_chip.icon;
                    ChipStore[j].MaxLevel = find_chip.maxlevel;
                    ChipStore[j].Dis_add = find_chip.dis_add;

                }
            }
        }

        //重置数据

        //清空芯片的装载
        _loadedChip = new chipStoreModel[8];
        //重新赋值
        for (int i = 0; i < ChipStore.Count; i++) {
            if (ChipStore[i].isload == 2 && ChipStore[i].ChipIndex != -1)//如果是装载的芯片type= 2
            {
                LoadedChip[ChipStore[i].ChipIndex] = ChipStore[i];
            }
        }

        //重新排序
        ChipStoreOrder();

        GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.InitChipContainer();
    }

    /// <summary>
    /// 芯片升级 返回数据修改
    /// </summary>
    /// <param name="scChipUpgrade"></param>
    public void ChipUpgrade(ScReciveChipUpgrade scChipUpgrade) {

        // Nothing changes unless IsSuccess is 1.
        if (scChipUpgrade.IsSuccess == 1) {
            // The template for the upgraded chipId is looked up once and reused for the matching
            // entry.
            var find_chip = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == scChipUpgrade.MainChipChipId);

            for (int i = 0; i < _chipStore.Count; i++) {
                if (_chipStore[i].SeverID == scChipUpgrade.MainChipSeverId) {
                    _chipStore[i].chipId = scChipUpgrade.MainChipChipId;
                    // CurentLevelExp takes the leftover exp reported by the server after the
                    // upgrade.
                    _chipStore[i].CurentLevelExp = scChipUpgrade.MainChipExpShengYu;

                    _chipStore[i].Chip_type = find_chip.chip_type;
                    _chipStore[i].Name = find_chip.name;
                    _chipStore[i].Level = find_chip.level;
                    _chipStore[i].Color = find_chip.color;
                    _chipStore[i].Value_type = find_chip.value_type;
                    _chipStore[i].Rate_or_value = find_chip.rate_or_value;
                    _chipStore[i].Value = find_chip.value;
                    _chipStore[i].Need_exp = find_chip.need_exp;
                    _chipStore[i].Give_exp = find_chip.give_exp;
                    _chipStore[i].Coin = find_chip.coin;
                    _chipStore[i].Dis = find_chip.dis;
                    _chipStore[i].Icon = find_chip.icon;
                    _chipStore[i].MaxLevel = find_chip.maxlevel;
                    _chipStore[i].Dis_add = find_chip.dis_add;

                }
            }

            // Removes the consumed material chips from the store by SeverID.
            for (int i = 0; i < scChipUpgrade.expandedSeverIdArr.Length; i++) {
                for (int j = 0; j < _chipStore.Count; j++) {
                    if (_chipStore[j].SeverID == scChipUpgrade.expandedSeverIdArr[i])//消耗掉的素材SeverID
                    {
                        _chipStore.Remove(_chipStore[j]);

                    }
                }
            }

            // The success handler runs before the main chip effect is played.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.LevelUpSecceed();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.PlayMainChipEffect();
        }
    }


    /// <summary>
    /// 获取芯片价值
    /// </summary>
    /// <param name="chipType"></param>
    /// <param name="chipLevel"></param>
    /// <returns></returns>
    public string GetValuebyValueType(int chipType, int chipLevel) {
        // Uses the first template with this chip type and level, and parses its value_type string
        // as an int to pick a case. When rate_or_value is 1, most types show the trimmed raw
        // value. Otherwise several types show value divided by 100 with a percent sign: "250"
        // becomes "2.5%".
        var find_chip = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.chip_type == chipType && p.level == chipLevel);
        string tempStr = string.Empty;
        if (find_chip != null) {
            switch (int.Parse(find_chip.value_type)) {
                case (int)ChipType.DragonNumUp://造成的伤害提升
                    if (find_chip.rate_or_value == 1) {
                        tempStr = find_chip.value.Trim();
                    } else {
                        tempStr = string.Empty;
                    }
                    break;

                case (int)ChipType.ToxiApplyValue://毒性累计值
                    if (find_chip.rate_or_value == 1) {
                        tempStr = find_chip.value.Trim();
                    } else {
                        tempStr = string.Empty;
                    }
                    break;

                case (int)ChipType.PunchRadiusDown://氪金弹射击范围缩小
                    if (find_chip.rate_or_value == 1) {
                        tempStr = string.Empty;
                    } else {
                        tempStr = ((float.Parse(find_chip.value.Trim())) / 100f).ToString() + "%";
                    }

                    break;

                case (int)ChipType.RifleSpeedFast://移动速度提升,开火速度提升
                    if (find_chip.rate_or_value == 1) {
                        // Formula value × 3.6 / 100 × 3, rounded to one decimal. Example: value
                        // "50" gives 180, then 1.8, then 5.4, shown as "5.4".
                        tempStr = ((float)Math.Round((float.Parse(find_chip.value) * 3.6f / 100f * 3f), 1)).ToString();
                    } else {
                        tempStr = string.Empty;
                    }
                    break;

                case (int)ChipType.BossDamageUp://对 BOSS 的伤害提升
                    if (find_chip.rate_or_value == 1) {
                        tempStr = find_chip.value.Trim();
                    } else {
                        tempStr = string.Empty;
                    }
                    break;

                // When rate_or_value is not 1, the string stays empty from its initial value.
                case (int)ChipType.FreeRescur://被击中免费复活
                    if (find_chip.rate_or_value == 1) {
                        tempStr = find_chip.value.Trim();
                    } else {

                    }
                    break;

                case (int)ChipType.DragonDamageUp://宝箱怪的伤害上升
                    if (find_chip.rate_or_value == 1) {
                        tempStr = find_chip.value.Trim();
                    } else {
                        tempStr = string.Empty;
                    }
                    break;

                case (int)ChipType.DragonXiayu://敌人死亡时有几率掉金币
                    if (find_chip.rate_or_value == 1) {
                        tempStr = find_chip.value.Trim();
                    } else {
                        tempStr = string.Empty;
                    }
                    break;

                case (int)ChipType.LiliangHuifu://战车会不断恢复散装的力量（保留多余的力量值） 
                    if (find_chip.rate_or_value == 1) {
                        tempStr = string.Empty;
                    } else {
                        tempStr = (float.Parse(find_chip.value.Trim()) / 100f).ToString() + "%";
                    }
                    break;

                case (int)ChipType.JewelryHuifu://关卡结算时 可回收宝石会全部结算为金币
                    if (find_chip.rate_or_value == 1) {
                        tempStr = string.Empty;
                    } else {
                        tempStr = (float.Parse(find_chip.value.Trim()) / 100f).ToString() + "%";
                    }
                    break;

                case (int)ChipType.SkyEnemySpeedDown://敌方飞行单位速度下降
                    if (find_chip.rate_or_value == 1) {
                        tempStr = string.Empty;
                    } else {
                        tempStr = (float.Parse(find_chip.value.Trim()) / 100f).ToString() + "%";
                    }
                    break;

                case (int)ChipType.MapCurrRateAdd://宝石类型等比例提升
                    if (find_chip.rate_or_value == 1) {
                        tempStr = find_chip.value.Trim();
                    } else {
                        tempStr = string.Empty;
                    }
                    break;

                case (int)ChipType.DimiPunch://地面有地雷 首次血量受伤有一定伤害减免
                    if (find_chip.rate_or_value == 1) {
                        tempStr = string.Empty;
                    } else {
                        tempStr = (float.Parse(find_chip.value.Trim()) / 100f).ToString() + "%";
                    }
                    break;

                case (int)ChipType.HuifuBuff://若上次关卡为失败 在进行战斗的时候 战车初始血量会增加
                    if (find_chip.rate_or_value == 1) {
                        tempStr = string.Empty;
                    } else {
                        tempStr = (float.Parse(find_chip.value.Trim()) / 100f).ToString() + "%";
                    }
                    break;

                case (int)ChipType.TankAtkSpeedUp://坦克射击速度提升
                    if (find_chip.rate_or_value == 1) {
                        // Divides by 1000 with no percent sign: "1500" becomes "1.5".
                        tempStr = (float.Parse(find_chip.value.Trim()) / 1000f).ToString();
                    } else {
                        tempStr = string.Empty;
                    }
                    break;
                // Unknown value types return an empty string, as does a missing template.
                default:
                    break;
            }
        }
        return tempStr;
    }

    /// <summary>
    /// Sets the capacity to the given count rather than adding to it.
    /// </summary>
    public void ChipLibraryExpand(int chipLibraryCount) {
        ChipStoreMax = chipLibraryCount;
        // The store UI is refreshed only when its controller exists.
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler != null) {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.ReflushStoreMax();
        }

        //若消耗宝石扩充芯片仓库 则 发送TD数据统计
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.ChipBagExpend,
            TalkDataEventOperation.ChipBagExpendCount, chipLibraryCount,
            TalkDataEventOperation.IsSucceed, true);
    }

    /// <summary>
    /// 扩充芯片倉庫成功后增加的芯片信息
    /// </summary>
    public void AddChipsInLibrary(ScReciveGetChips scReciveChipsInfo) {
        // Null entries in the reply are skipped. The store is re-sorted so new chips take their
        // ordered positions.
        for (int i = 0; i < scReciveChipsInfo.addChipList.Count; i++) {
            if (scReciveChipsInfo.addChipList[i] != null) {
                ChipStore.Add(scReciveChipsInfo.addChipList[i]);
            }
        }
        ChipStoreOrder();
    }

    /// <summary>
    /// 获取当前芯片然后的 提升的值 ps下一阶 - 当前阶
    /// </summary>
    /// <param name="Level"></param>
    /// <param name="chiptype"></param>
    /// <returns></returns>
    public int GetValueByLevel_chiptype(int Level, int chiptype) {
        // Scans every template. When several rows match level and type, the last one wins; with no
        // match the result is 0. int.Parse requires the value to be an integer string.
        int retutnValue = 0;
        for (int i = 0; i < GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Length; i++) {
            if (GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List[i].level == Level &&
                GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List[i].chip_type == chiptype) {
                retutnValue = int.Parse(GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List[i].value);
            }
        }
        return retutnValue;
    }


    /// <summary>
    /// 芯片 相邻 升级 相差值
    /// </summary>
    /// <param name="Level"></param>
    /// <param name="chiptype"></param>
    /// <returns></returns>
    public int IncreaseValueBylastLevel(int Level, int chiptype) {
        // Next level's value minus this level's. Example: level 2 holds 30 and level 3 holds 45,
        // giving 15. At the top level, where Level + 1 has no row, the result is 0 minus the
        // current value.
        return GetValueByLevel_chiptype(Level + 1, chiptype) - GetValueByLevel_chiptype(Level, chiptype);
    }

    /// <summary>
    /// Uses the same unit rules as GetValuebyValueType, but takes value_type and a number directly
    /// and formats without checking rate_or_value.
    /// </summary>
    public string GetEveryLevelAddValue(int value_type, float value) {

        string tempStr = string.Empty;
        switch (value_type) {
            case (int)ChipType.DragonNumUp://造成的伤害提升
            case (int)ChipType.ToxiApplyValue://毒性累计值
            case (int)ChipType.RifleSpeedFast://移动速度提升,开火速度提升
            case (int)ChipType.BossDamageUp://对 BOSS 的伤害提升
            case (int)ChipType.DragonDamageUp://宝箱怪的伤害上升
            case (int)ChipType.FreeRescur://被击中免费复活
            case (int)ChipType.DragonXiayu://敌人死亡时有几率掉金币
            case (int)ChipType.MapCurrRateAdd://宝石类型等比例提升
                tempStr = value.ToString();
                break;

            case (int)ChipType.PunchRadiusDown://氪金弹射击范围缩小
                // Example: 150 becomes "1.5%".
                tempStr = ((value) / 100f).ToString() + "%";
                break;

            case (int)ChipType.LiliangHuifu://战车会不断恢复散装的力量（保留多余的力量值） 
                tempStr = ((value) / 100f).ToString() + "%";
                break;

            case (int)ChipType.JewelryHuifu://关卡结算时 可回收宝石会全部结算为金币
                tempStr = ((value) / 100f).ToString() + "%";
                break;

            case (int)ChipType.SkyEnemySpeedDown://敌方飞行单位速度下降
                tempStr = ((value) / 100f).ToString() + "%";
                break;

            case (int)ChipType.DimiPunch://地面有地雷 首次血量受伤有一定伤害减免
                tempStr = ((value) / 100f).ToString() + "%";
                break;

            case (int)ChipType.HuifuBuff://若上次关卡为失败 在进行战斗的时候 战车初始血量会增加
                tempStr = ((value) / 100f).ToString() + "%";
                break;

            case (int)ChipType.TankAtkSpeedUp://坦克射击速度提升
                // Example: 1500 becomes "1.5".
                tempStr = ((value) / 1000f).ToString();
                break;

            default:
                break;


        }
        return tempStr;
    }

    /// <summary>
    /// 自动添加芯片
    /// </summary>
    public void AutoAddChip() {

        // Candidates must not already be materials, must have isload 1 and islock 1, and must not
        // be MainChip; MainChip is dereferenced, so it must be set. They are ordered by ascending
        // Color, then chipId, so lower colors are offered first.
        List<chipStoreModel> list_not_add;

        //把已装备 和已锁定 都
        IEnumerable<chipStoreModel> items = from chip in this.ChipStore
                                            where !chip.AddMaterial && chip.isload == 1 && chip.islock == 1
                                            && chip.SeverID != MainChip.SeverID
                                            select chip;
        list_not_add = items.ToList();
        list_not_add = (from list in list_not_add
                        orderby list.Color, list.chipId
                        select list).ToList();

        // With five or more candidates, each empty slot i takes candidate i, indexed by slot
        // position. Filled slots leave their candidate unused.
        if (list_not_add.Count >= 5) {
            for (int i = 0; i < ChipLevelUpFrameArr.Length; i++) {
                if (ChipLevelUpFrameArr[i] == null) {
                    ChipLevelUpFrameArr[i] = list_not_add[i];
                    list_not_add[i].AddMaterial = true;
                }
            }
            this.ChipAutoAddFlag = false;
        } else if (list_not_add.Count == 0) {

            // With no candidates, a dialog is shown and ChipAutoAddFlag is set back to true.
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(Extensions.Translate("CHIP_UPGRADE_NO_CHIP_CONSUME"), DialogButtons.OK, null, true);
            this.ChipAutoAddFlag = true;
        } else {
            int k = 0;
            // The loop stops when the slots run out or the candidates do. Example: 3 candidates
            // with slot 0 filled go to slots 1, 2 and 3.
            for (int i = 0; i < ChipLevelUpFrameArr.Length && k < list_not_add.Count; i++) {
                // With fewer than 5 candidates, only the empty slots are filled, in order.
                if (ChipLevelUpFrameArr[i] == null) {
                    ChipLevelUpFrameArr[i] = list_not_add[k];
                    list_not_add[k].AddMaterial = true;
                    k++;
                }
            }
            this.ChipAutoAddFlag = false;
        }
    }

    /// <summary>
    /// 芯片强化成功后，更新芯片强化素材状态
    /// </summary>
    public void UpdateAddMaterialState() {
        // Runs after an upgrade. Every chip's material flag is cleared so all chips can be picked
        // again.
        for (int i = 0; i < ChipStore.Count; i++) {
            ChipStore[i].AddMaterial = false;
        }

        // Empties exactly five slots, which matches the length ChipLevelUpFrameArr gets when
        // created lazily.
        for (int j = 0; j < 5; j++) {
            ChipLevelUpFrameArr[j] = null;
        }

        // Turning the flag back on allows auto-adding for the next upgrade.
        this.ChipAutoAddFlag = true;
    }

    /// <summary>
    /// Counts the empty material slots.
    /// </summary>
    public int GetNullLeveUp() {
        int num = 0;
        for (int i = 0; i < ChipLevelUpFrameArr.Length; i++) {
            if (ChipLevelUpFrameArr[i] == null) {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// 获取选中芯片已开放强化框数量
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    public int GetFrameOpenCountByLevel(int level) {
        // No cap: levels 0–4 give 1, level 12 gives 3, level 25 gives 6.
        return level / 5 + 1;
    }
}
