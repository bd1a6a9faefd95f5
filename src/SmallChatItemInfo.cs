/*
 * One row of a small chat preview. The owner sets Model, then calls InitData, which binds the
 * child labels and sprite by fixed names. buildChatContent then fills them: a colored channel tag,
 * the speaker's name, an optional VIP badge, an optional legion name and the message text. For
 * private messages, the name depends on whether the local player sent it. Last, the row's own
 * UITable repositions, and its callback puts the Right child at a fixed offset.
 */
using UnityEngine;

public class SmallChatItemInfo : MonoBehaviour
{
	/// <summary>
	/// Must be set before InitData, because buildChatContent reads it and its Sender without a null
	/// check.
	/// </summary>
	public ChatModel Model;

	private UILabel _chatType;

	private UISprite _playerVip;

	private UILabel _legionName;

	private UILabel _playerName;

	private UILabel _lblContent;

	private UILabel _lblPrivate;

	/// <summary>
	/// Public so the reposition callback can reach the Right child after the table has laid out the
	/// row.
	/// </summary>
	public Transform GameObjectRight;

	public void InitData()
	{
		_chatType = base.transform.Find("SpriteType").GetComponent<UILabel>();
		_lblPrivate = base.transform.Find("LabelPrivate").GetComponent<UILabel>();
		_playerVip = base.transform.Find("SpriteVip").GetComponent<UISprite>();
		_legionName = base.transform.Find("LabelLegio").GetComponent<UILabel>();
		_playerName = base.transform.Find("LabelName").GetComponent<UILabel>();
		_lblContent = base.transform.Find("LableContent").GetComponent<UILabel>();
		GameObjectRight = base.transform.Find("Right");
		buildChatContent();
	}

	private void buildChatContent()
	{
		// Hidden by default. Only the private branch where the local player sent the message shows
		// it.
		_lblPrivate.gameObject.SetActive(false);
		_playerName.text = string.Format("{0}：", Model.Sender.Name);
		// None hides the tag. Each listed channel sets its own label text and color and shows it.
		// Any other value leaves the tag as the prefab has it.
		switch (Model.Channel)
		{
		case ChatChannelType.None:
			_chatType.gameObject.SetActive(false);
			break;
		case ChatChannelType.World:
			_chatType.text = string.Format("[][][{0}[][]] ", "Label_World".Translate());
			_chatType.color = new Color(0.4f, 1f, 0f);
			_chatType.gameObject.SetActive(true);
			break;
		case ChatChannelType.Legion:
			_chatType.text = string.Format("[][][{0}[][]] ", "Label_Legion".Translate());
			_chatType.color = new Color(0.17254902f, 0.45490196f, 0.972549f);
			_chatType.gameObject.SetActive(true);
			break;
		case ChatChannelType.Team:
			_chatType.text = string.Format("[][][{0}[][]] ", "Label_ZuDui".Translate());
			_chatType.color = new Color(0.85490197f, 0.6117647f, 0.29803923f);
			_chatType.gameObject.SetActive(true);
			break;
		case ChatChannelType.Private:
			_chatType.text = string.Format("[][][{0}[][]] ", "Label_SiLiao".Translate());
			_chatType.color = new Color(0.81960785f, 0.39215687f, 0.84705883f);
			_chatType.gameObject.SetActive(true);
			// For the player's own private message, this shows the said-to label and the
			// receiver's name. For a received one, it shows the sender's name followed by a
			// localized suffix.
			if (Model.Sender.UID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
			{
				_lblPrivate.gameObject.SetActive(true);
				_lblPrivate.text = string.Format("{0} ", "Label_SaidTo".Translate());
				_playerName.text = string.Format("{0}：", Model.Receiver.Name);
			}
			else
			{
				_playerName.text = string.Format("{0}{1}：", Model.Sender.Name, "DuiNiShuo".Translate());
			}
			break;
		case ChatChannelType.Recruitment:
			_chatType.text = string.Format("[][][{0}[][]] ", "Recruitment".Translate());
			_chatType.color = new Color(1f, 0f, 0f);
			_chatType.gameObject.SetActive(true);
			break;
		}
		// The badge shows only when the sender's VipLevel is above 0 and no module entry marks VIP
		// as closed. The sprite name is "VIP" plus the level, so level 3 gives "VIP3".
		ModuleInfo moduleInfo = GameSystem.Instance.PlayerInfo.ModuleStateList.Find((ModuleInfo p) => p.Module == Module.VIP && p.State == ModuleState.Close);
		if (Model.Sender.VipLevel > 0 && moduleInfo == null)
		{
			_playerVip.gameObject.SetActive(true);
			_playerVip.spriteName = "VIP" + Model.Sender.VipLevel;
		}
		else
		{
			_playerVip.gameObject.SetActive(false);
		}
		// The legion label is shown with the sender's legion name only when the sender has a
		// legion.
		if (Model.Sender.HaveLegion)
		{
			_legionName.gameObject.SetActive(true);
			_legionName.text = string.Format("[][][{0}[][]] ", Model.Sender.LegionName);
		}
		else
		{
			_legionName.gameObject.SetActive(false);
		}
		_lblContent.text = Model.Content;
		// Needs a UITable on this row. The callback sets the Right child to the same offset that
		// the preview controllers apply again after their table repositions.
		base.gameObject.GetComponent<UITable>().BeginReposition2(delegate
		{
			GameObjectRight.localPosition = new Vector3(485f, -11f, 0f);
		});
	}
}
