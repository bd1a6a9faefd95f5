using Net.Model;

/// <summary>
/// A skill prop (item_type SkillProp): extra uses of a tank skill. It always goes to the skill
/// slot and only works with the tank whose skill it feeds.
/// </summary>
public class PropSkillItem : PropBase
{
    /// <summary>
    /// The most skill props taken into a battle, the "skill_max_num_equip" game parameter.
    /// </summary>
    public override int MaxEquipNum
    {
        get
        {
            return GameSystem.Instance.ResourseManager.GetGameParamIntValue("skill_max_num_equip");
        }
    }

    public override bool isSkillProp()
    {
        return true;
    }

    /// <summary>
    /// Whether this prop feeds the skill of the currently equipped tank.
    /// </summary>
    public bool isCurTankSkillProp()
    {
        t_item_templete curTankSkillPropTemplete = GameSystem.Instance.PlayerInfo.PlayerPropInfo.GetCurTankSkillPropTemplete();
        return curTankSkillPropTemplete != null && curTankSkillPropTemplete.skill == GetPropTemplete().skill;
    }

    /// <summary>
    /// Asks the server to put this prop in the skill slot.
    /// </summary>
    public override void OnPropEquip()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.SendPropEquipment(PropID, (byte)PropPositionType.SkillPropction);
    }
}
