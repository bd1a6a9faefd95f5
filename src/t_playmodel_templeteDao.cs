using Net.Model;

/// <summary>
/// Row layout: 14 fields in declaration order (7 ints, 7 strings). Numbers are big-endian and
/// strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_playmodel_templeteDao : DataAccess<t_playmodel_templete>
{
    public override t_playmodel_templete ReadData()
    {
        t_playmodel_templete t = new t_playmodel_templete();
        t.id = ReadInt();
        t.title = ReadString();
        t.description = ReadString();
        t.destination = ReadString();
        t.rule_description = ReadString();
        t.modelType = ReadInt();
        t.pvType = ReadInt();
        t.isShow = ReadInt();
        t.orderByNum = ReadInt();
        t.level_need = ReadInt();
        t.oil_need = ReadInt();
        t.need_item = ReadString();
        t.reward_type = ReadString();
        t.res = ReadString();
        return t;
    }

    public override void WriteData(t_playmodel_templete t)
    {
        Write(t.id);
        Write(t.title);
        Write(t.description);
        Write(t.destination);
        Write(t.rule_description);
        Write(t.modelType);
        Write(t.pvType);
        Write(t.isShow);
        Write(t.orderByNum);
        Write(t.level_need);
        Write(t.oil_need);
        Write(t.need_item);
        Write(t.reward_type);
        Write(t.res);

        base.WriteData(t);
    }
}
