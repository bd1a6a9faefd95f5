/*
 * Decodes the player's VIP state and passes the whole message to PlayerInfo.
 */
using UnityEngine;

public class ScVipInfo : NetMessageCommand
{
	/// <summary>
	/// 0:没有    1：成功
	/// </summary>
	public int Success;
	
	public int VipTemplateId;
	
	public int VipScore;

	public ScVipInfo()
	{
	}
	public override void ReadData()
	{
		base.ReadData();
		Success = this.ReadInt ();
		// The template ID and score follow only on 1; otherwise both stay 0.
		if (Success == 1)
		{
			VipTemplateId = this.ReadInt();
			VipScore = this.ReadInt();
		}
		
	}
	public override bool Execut()
	{
		GameSystem.Instance.PlayerInfo.ReceiveVipInfo(this);
		return true;
	}
}
