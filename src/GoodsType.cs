/// <summary>
/// ShopItemTemplate.goods_type of the goods the diamond tab lists. Money (diamonds bought for real
/// money) is 2 as ShopTabType.Diamond; gift packs take the 1 that ShopTabType leaves free (month
/// cards are 3).
/// </summary>
public enum GoodsType
{
    Gift = 1,
    Money = 2
}
