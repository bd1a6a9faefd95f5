/// <summary>
/// TypeID of a Property award for each currency, the PlayerAttributeType numbers the awards
/// windows pick the icon by.
/// </summary>
public enum AwardDefine
{
    Oil = (int)PlayerAttributeType.Oil,
    Money = (int)PlayerAttributeType.Coin,
    Diamond = (int)PlayerAttributeType.Diamond
}
