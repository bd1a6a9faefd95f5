/// <summary>
/// One reward line of a lightning battle: the icon sprite and the amount.
/// </summary>
public class RewardInfo
{
    public string RewardSpriteName { get; set; }

    public int RewardNum { get; set; }
}
