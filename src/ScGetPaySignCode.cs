/*
 * Decodes a payment signature with its bill ID, shop item ID and time string, and forwards all
 * four to the external caller.
 */
using UnityEngine;

public class ScGetPaySignCode : NetMessageCommand
{
	private long _billID;
	private int _shopItemID;
	private string _time;
	private string _signCode = string.Empty;

	public ScGetPaySignCode ()
	{
	}

	public override void ReadData ()
	{
		_signCode = ReadString ();
		_billID = ReadLong ();
		_shopItemID = ReadInt ();
		_time = ReadString ();
		base.ReadData ();
	}

	public override bool Execut ()
	{
		// Relies on the controller's caller being an ExternalCaller, since the as-cast gives null
		// for any other type.
		ExternalCaller caller = GameSystem.Instance.ExternalInteractionController.ExternalCaller as ExternalCaller;
		caller.OnGetPaySignCode (_signCode, _billID, _shopItemID, _time);
		return true;
	}
}
