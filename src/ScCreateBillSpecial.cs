/*
 * Decodes a bill-creation reply whose bill ID is a string and which carries extra string
 * parameters, then passes them to the shop window, and the bill ID and item to purchase tracking.
 */
using UnityEngine;

public class ScCreateBillSpecial : NetMessageCommand
{
	private int _resultCode;
	
	private string _billID;
	
	private int _shopItemID;

    private int _platformType;

    private int _extraParmLength;

    private string [] _extraParms;
	
	public ScCreateBillSpecial ()
	{
	}

	public override void ReadData ()
	{
		_resultCode = ReadInt();
        if (_resultCode == 1)
        {
            // The platform type is consumed here so that the following fields line up.
            _platformType = ReadInt();
            _billID = ReadString();
            _shopItemID = ReadInt();
            // The count is a 4-byte int; on a result code other than 1 the array stays null, and
            // null is what the shop window receives.
            _extraParmLength = ReadInt();
            _extraParms = new string[_extraParmLength];
            for (int i = 0; i < _extraParmLength; i++)
            {
                _extraParms[i] = ReadString();
            }
        }
		base.ReadData ();
	}

	public override bool Execut ()
	{
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.OnCreateBillComplate(_resultCode, _billID, _shopItemID,_extraParms);
        GameSystem.Instance.TalkingDataInteraction.PurchaseInteraction.OnCreateBillComplete(_resultCode, _billID, _shopItemID);
        return true;
	}
}
