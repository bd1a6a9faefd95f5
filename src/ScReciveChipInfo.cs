/*
 * Decodes the player's whole chip store and hands the command to the player's chip info through
 * InitChipStore_Load_list. It reads the store's maximum size, the number of records, then each
 * chip's stream fields. chipStoreModel is the chip holder shared by every chip message in this
 * group, and each message fills a different subset of its fields. Of the chip readers shown, only
 * ScReciveGetChips copies the template fields from t_chip_templete rows.
 */
using System.Collections.Generic;
using Net.Model;
public class ScReciveChipInfo : NetMessageCommand
{
    //0:代表获取碎片失败 1：代表获取碎片成功
    public int IsSuccess;
    /// <summary>
    /// Read only on success, and kept separate from _ChipStoreCount, the number of records that
    /// follow.
    /// </summary>
    public int _chipStoreMax;
    public int _ChipStoreCount;
    /// <summary>
    /// Null unless IsSuccess is 1.
    /// </summary>
    public List<chipStoreModel> _ChipStore;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = this.ReadInt();
        if (IsSuccess == 1)
        {
            _chipStoreMax = this.ReadInt();

            _ChipStoreCount = this.ReadInt();
            this._ChipStore = new List<chipStoreModel>();
            // Each record reads chipId, the isload and islock bytes, SeverID, ChipIndex and
            // CurentLevelExp. ScReciveGetChips uses the same order; the load and unload replies
            // use a different one.
            for (int i = 0; i < _ChipStoreCount; i++)
            {
                // Only the stream fields are set here; template fields such as Name and Level stay
                // null or 0.
                chipStoreModel model = new chipStoreModel();
                model.chipId = this.ReadInt();
                model.isload = this.ReadByte();
                model.islock = this.ReadByte();
                model.SeverID = this.ReadInt();
                model.ChipIndex = this.ReadInt();
                model.CurentLevelExp = this.ReadInt();
                this._ChipStore.Add(model);
            }
        }
    }

    #region INetMessageCommand 成员

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerchipInfo.InitChipStore_Load_list(this);
        return true;
    }

    #endregion
}


#region class
/// <summary>
/// 仓库数据模型
/// </summary>
public class chipStoreModel
{
    //默认值
    public int chipId;
    /// <summary>
    /// Byte flags read straight from the stream; the lock and unlock replies set only islock, not
    /// isload.
    /// </summary>
    public byte isload;
    public byte islock;
    //全局碎片表数据源
    private int chip_type;//int	碎片类型
    private int level;//int	碎片等级
    private int color;//int颜色
    private string value_type;//string	值类型
    private int rate_or_value;//int	百分比或者值
    private string value;//	string	碎片效果值
    private int need_exp;//int	升级需要经验
    private int give_exp;//int	提供经验
    private int coin;//bigint	碎片出售获得金钱
    private string name;//string	名字
    private string dis;//string	描述
    private string icon;//string	图标
    private int _maxLevel;
    //本地从服务器获取的数据
    private int chipIndex;
    private int _SeverID;
    private int _CurentLevelExp;
    private string dis_add;
    private bool addMaterial;// 仓库是否填充 true：为填充
    #region MyRegion
    /// <summary>
    /// The properties below are plain wrappers with no checks; a setter only stores the value.
    /// </summary>
    public int Chip_type
    {
        get
        {
            return chip_type;
        }

        set
        {
            chip_type = value;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }

        set
        {
            level = value;
        }
    }

    public int Color
    {
        get
        {
            return color;
        }

        set
        {
            color = value;
        }
    }

    public string Value_type
    {
        get
        {
            return value_type;
        }

        set
        {
            value_type = value;
        }
    }

    public int Rate_or_value
    {
        get
        {
            return rate_or_value;
        }

        set
        {
            rate_or_value = value;
        }
    }

    public string Value
    {
        get
        {
            return value;
        }

        set
        {
            this.value = value;
        }
    }

    public int Need_exp
    {
        get
        {
            return need_exp;
        }

        set
        {
            need_exp = value;
        }
    }

    public int Give_exp
    {
        get
        {
            return give_exp;
        }

        set
        {
            give_exp = value;
        }
    }

    public int Coin
    {
        get
        {
            return coin;
        }

        set
        {
            coin = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    }

    public string Dis
    {
        get
        {
            return dis;
        }

        set
        {
            dis = value;
        }
    }

    public string Icon
    {
        get
        {
            return icon;
        }

        set
        {
            icon = value;
        }
    }

    /// <summary>
    /// Set from the template's maxlevel in ScReciveGetChips.
    /// </summary>
    public int MaxLevel
    {
        get
        {
            return _maxLevel;
        }
        set
        {
            this._maxLevel = value;
        }
    }

    /// <summary>
    /// ChipIndex is read in the store, added-chip, load, unload and replace replies, but not in the
    /// lock or unlock replies.
    /// </summary>
    public int ChipIndex
    {
        get
        {
            return chipIndex;
        }

        set
        {
            chipIndex = value;
        }
    }

    /// <summary>
    /// ScReciveGetChips matches chipId against t_chip_templete ids, not SeverID.
    /// </summary>
    public int SeverID
    {
        get
        {
            return _SeverID;
        }

        set
        {
            _SeverID = value;
        }
    }
    /// <summary>
    /// Read only in the store list and added-chip replies; the load, unload, lock, unlock and
    /// replace replies leave it 0.
    /// </summary>
    public int CurentLevelExp
    {
        get
        {
            return _CurentLevelExp;
        }

        set
        {
            _CurentLevelExp = value;
        }
    }
    public string Dis_add
    {
        get
        {
            return dis_add;
        }

        set
        {
            dis_add = value;
        }
    }
#endregion

    public bool AddMaterial
    {
        get
        {
            return addMaterial;
        }

        set
        {
            addMaterial = value;
        }
    }
}
#endregion
