// Battle orders: the team commands a player gives (SendPartnerCommandMsg, relayed to its side as
// ScPartnerCommand). The tank control mode sent at a battle's end is BattleEndMessages'.
using System.Linq;

namespace GameServerStandIn
{
    public static class BattleMoveMessages
    {
        public static void Register(MessageTable table)
        {
            table.Add(FID.CsPartnerCommand, partnerCommand);
        }

        /// <summary>
        /// SendPartnerCommandMsg: a team command (eMessageType 1-4), relayed as ScPartnerCommand to
        /// the sender's teammates in the battle (the sender shows its own marker).
        /// </summary>
        private static void partnerCommand(ClientSession session, RequestReader request)
        {
            int command = request.ReadInt();
            Battle battle = BattleMessages.BattleOf(session.Server, session.UserID);
            if (battle == null)
            {
                return;
            }
            byte team = battle.Find(session.UserID).Team;
            foreach (ClientSession mate in BattleMessages.SessionsOf(session.Server, battle, session.UserID).Where(s => battle.Find(s.UserID).Team == team))
            {
                mate.Send(FID.ScPartnerCommand, mate.Reply().WriteLong(session.UserID).WriteInt(command));
            }
        }
    }
}
