/*
 * Drives one entry in the tank selection list. InitData is called once TankModel is set. It finds
 * the name label and check-mark sprite and shows the translated tank name. When this tank is the
 * player's currently equipped one, it reports itself to TeamBaseController.TankItem_Click exactly
 * as a click would, so the equipped tank starts out chosen. Selected and UnSelected only show or
 * hide the check mark.
 */
using Net.Model;
using UnityEngine;


/// <summary>
/// 坦克选择列表中，单个坦克信息脚本
/// </summary>
public class TeamMatchTankItemInfo : MonoBehaviour
{
    private UILabel _lblTankName;
    private UISprite _spriteSelectBox;
	public bool IsSelected = false;
	public t_player_tank_templete TankModel;
    /// <summary>
    /// 点击一下的时候，坦克列表回调
    /// </summary>
    void OnClick()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.TankItem_Click(this);
    }
    /// <summary>
    /// 初始化坦克信息
    /// </summary>
	public void InitData()
    {
        _lblTankName                  = transform.FindChild("TankName").GetComponent<UILabel>();
        _spriteSelectBox   = transform.FindChild("SelectBox/SpriteSelectOk").GetComponent<UISprite>();
        _lblTankName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(TankModel.GetTankNameKey());
		// Runs after both lookups, so the controller is handed an entry whose widgets are already
		// set.
		isDefaultTank();
    }

    /// <summary>
    /// 设置默认坦克为选中状态
    /// </summary>
	private void isDefaultTank()
	{
		if(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId == TankModel.id)
		{
         	GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.TankItem_Click(this);
		}
	}
	/// <summary>
	/// 选中坦克
	/// </summary>
    public void Selected()
    {
        _spriteSelectBox.gameObject.SetActive(true);
    }
	/// <summary>
	/// 未选中坦克
	/// </summary>
    public void UnSelected()
    {
        _spriteSelectBox.gameObject.SetActive(false);
    }
}
