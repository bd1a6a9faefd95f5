/// <summary>
/// Plain value and source pair with no logic.
/// </summary>
public class FighterInfoModel
{
    public int Value { get; set; }
    public long SourceUID { get; set; }
}
