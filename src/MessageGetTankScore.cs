/*
 * Reads two tank-score replies. One is a list of tank scores keyed by a long id, shown by the
 * battle controller. The other is the current player's score for one tank template, shown as an OK
 * dialog with the tank's localized name.
 */
using System.Collections.Generic;

using Net.Model;

/// <summary>
/// 查看玩家坦克积分返回
/// </summary>
public class ScSeeTankScore : NetMessageCommand {

    public ushort listCount;
    public Dictionary<long, int> tankScoreDic = new Dictionary<long, int>();

    public override void ReadData() {
        base.ReadData();
        listCount = ReadShort();

        if (listCount > 0) {
            for (int i = 0; i < listCount;i++) {
                // C# evaluates the arguments left to right, so the long key is read before the int
                // score; a repeated key makes Dictionary.Add throw.
                tankScoreDic.Add(ReadLong(), ReadInt());
            }
        }
    }

    public override bool Execut() {
        // An empty list is logged instead of shown.
        if (listCount > 0)
            GameSystem.Instance.CurGameLevelInfo.BattleController.ShowScore(tankScoreDic);
        else
            Logger.Log("显示坦克积分失败！");
        return true;
    }
}

/// <summary>
/// 获取当前玩家坦克积分
/// </summary>
public class ScGetCurPlayerTankScore : NetMessageCommand {

    public int TankTemplateID;
    public int TankScore;

    public ScGetCurPlayerTankScore() { }

    public override void ReadData()
    {
        TankTemplateID = ReadInt();
        TankScore = ReadInt();
        base.ReadData();
    }

    public override bool Execut()
    {
        // The name comes in steps: the player tank template by id, then its res_id to the base
        // tank template, then that template's name key through GetGameWordValue.
        t_player_tank_templete tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == TankTemplateID);
        t_tank_base_templete tankBase = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.id == tankTemplate.res_id);
        string tankName = GameSystem.Instance.ResourseManager.GetGameWordValue(tankBase.name);
        string showStr = string.Format("坦克 {0} 的积分是：{1}", tankName, TankScore);
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(showStr, DialogButtons.OK, null, false);
        return true;
    }
}
