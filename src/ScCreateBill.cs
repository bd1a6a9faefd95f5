/*
 * Decodes the server's reply to a bill-creation request and forwards the result code, bill ID and
 * shop item ID to the shop window and to purchase tracking.
 */
using UnityEngine;

public class ScCreateBill : NetMessageCommand
{
	private int _resultCode;
	
	private long _billID;
	
	private int _shopItemID;
	
	public ScCreateBill ()
	{
	}

	public override void ReadData ()
	{
		_resultCode = ReadInt();
        // The bill and item IDs follow only on code 1; any other code leaves them 0.
        if (_resultCode == 1)
        {
            _billID = ReadLong();
            _shopItemID = ReadInt();
        }
		base.ReadData ();
	}

	public override bool Execut ()
	{
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.OnCreateBillComplate(_resultCode, _billID, _shopItemID);
        GameSystem.Instance.TalkingDataInteraction.PurchaseInteraction.OnCreateBillComplete(_resultCode, _billID, _shopItemID);
        return true;
	}
}
