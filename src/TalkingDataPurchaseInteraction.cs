/*
 * Reports purchases to TalkingData. When a bill is created successfully, it sends a charge request
 * priced from the shop template. When a bill completes, it sends a charge success plus a shop-item
 * event. The overload that takes a long bill id only converts it to a string.
 */
using UnityEngine;
using Net.Model;

public class TalkingDataPurchaseInteraction {


    public void OnCreateBillComplete(int resultID, long BillID, int shopItemID) {
        OnCreateBillComplete(resultID, BillID.ToString(), shopItemID);
    }

    public void OnCreateBillComplete(int resultID, string BillID, int shopItemID) {
        // Result 1 means the bill was created; any other result is sent as a recharge-failed event
        // carrying the result id. A shop item id with no template sends nothing.
        if (resultID == 1) {
            var billTemp = GameSystem.Instance.ResourseManager.BaseData.t_shop_templete_List.Find(p => p.id == shopItemID);
            if (billTemp != null) {
                Extensions.Try(this, () => {
                    TDGAVirtualCurrency.OnChargeRequest(BillID,
                        shopItemID.ToString(),
                        billTemp.goods_price,
                        "CNY",
                        billTemp.goods_num,
                        "None");
                });
            }
        }
        else {
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.RechargeFailed, TalkDataEventOperation.ResultID, resultID.ToString());
        }

    }

    public void OnCompleteBill(long BillID, int shopItemID) {
        Extensions.Try(this, () => {
            TDGAVirtualCurrency.OnChargeSuccess(BillID.ToString());
        });
        var billTemp = GameSystem.Instance.ResourseManager.BaseData.t_shop_templete_List.Find(p => p.id == shopItemID);
        if (billTemp != null) {
            // The six values form three pairs: ShopItem_ID with the item id,
            // ShopItem_BuyDiamondsNum with goods_price, and a third pair keyed by the item id
            // itself with the price as its value.
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.BuyShopItem, TalkDataEventOperation.ShopItem_ID, shopItemID.ToString(), TalkDataEventOperation.ShopItem_BuyDiamondsNum, billTemp.goods_price, shopItemID.ToString(), billTemp.goods_price);
        }
    }
}
