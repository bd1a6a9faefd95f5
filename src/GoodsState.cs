/// <summary>
/// ShopItemTemplate.goods_state: 0 on sale, 1 deleted, 2 expired, 3 sold out.
/// </summary>
public enum GoodsState
{
    Enable = 0
}
