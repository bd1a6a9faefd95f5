using Net.Model;

/// <summary>
/// Row layout: 14 fields in declaration order (2 ints, 5 strings, 7 floats). Numbers are big-endian
/// and strings carry a 2-byte length. Read and write order must stay identical.
/// </summary>
public class t_map_templeteDao : DataAccess<t_map_templete>
{
    public override t_map_templete ReadData()
    {
        t_map_templete t = new t_map_templete();
        t.id = ReadInt();
        t.map_name = ReadString();
        t.res = ReadString();
        t.battle_mode = ReadInt();
        t.map_thums = ReadString();
        t.mini_map_res = ReadString();
        t.BGSound = ReadString();
        t.map_width = ReadFloat();
        t.map_height = ReadFloat();
        t.top_left_posx = ReadFloat();
        t.top_left_posy = ReadFloat();
        t.flag_position_x = ReadFloat();
        t.flag_position_z = ReadFloat();
        t.radius = ReadFloat();
        return t;
    }

    public override void WriteData(t_map_templete t)
    {
        Write(t.id);
        Write(t.map_name);
        Write(t.res);
        Write(t.battle_mode);
        Write(t.map_thums);
        Write(t.mini_map_res);
        Write(t.BGSound);
        Write(t.map_width);
        Write(t.map_height);
        Write(t.top_left_posx);
        Write(t.top_left_posy);
        Write(t.flag_position_x);
        Write(t.flag_position_z);
        Write(t.radius);

        base.WriteData(t);
    }
}
