// GM commands, typed into the lobby chat of a debug build ("gm.AddCoin 1000"; GMService): the
// player's attributes added to and the newbie guide skipped, each answered with ScGMSetResult;
// the operator's system messages to every player online.
using System;

namespace GameServerStandIn
{
    public static class GmMessages
    {
        /// <summary>System message (t_error_code_templete id): the server is going down for maintenance.</summary>
        public const int MessageServerMaintain = 460;

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsAddCoin, (session, request) => addAttribute(session, request, PlayerAttributeType.Coin));
            table.Add(FID.CsAddDiamond, (session, request) => addAttribute(session, request, PlayerAttributeType.Diamond));
            table.Add(FID.CsAddOil, (session, request) => addAttribute(session, request, PlayerAttributeType.Oil));
            table.Add(FID.CsAddExp, (session, request) => addAttribute(session, request, PlayerAttributeType.Exp));
            table.Add(FID.CsAddChartsHonor, (session, request) => addAttribute(session, request, PlayerAttributeType.Honor));
            table.Add(FID.CsSkipNewbieGuide, skipNewbieGuide);
        }

        /// <summary>
        /// Body: int amount (may be below zero, to take away). Refused (ScGMSetResult false) without
        /// an amount, without a role, or when the attribute would go below zero; otherwise the
        /// attribute changes (experience levels the role up as each level's level_up_req_exp is
        /// reached), ScUpdateAttribute carries it (and the level, when it rose) and
        /// ScGMSetResult(true, alert) follows.
        /// </summary>
        private static void addAttribute(ClientSession session, RequestReader request, PlayerAttributeType attribute)
        {
            Account account = session.Account;
            int amount = request.Remaining >= 4 ? request.ReadInt() : 0;
            bool success = account != null && account.HasRole && amount != 0 && attributeValue(account, attribute) + (long)amount >= 0;
            session.Server.Log("gm add " + attribute + " " + amount + " of " + session.UserID + (success ? string.Empty : " refused"));
            if (success)
            {
                int level = account.Level;
                Rewards.AddAttribute(account, attribute, amount);
                if (attribute == PlayerAttributeType.Exp)
                {
                    ModeMessages.LevelUp(account, new GameData(session.Server.BaseData));
                }
                if (account.Level > level)
                {
                    PlayerDataMessages.SendAttributeUpdate(session, attribute, PlayerAttributeType.Level);
                }
                else
                {
                    PlayerDataMessages.SendAttributeUpdate(session, attribute);
                }
            }
            session.Send(FID.ScGMSetResult, session.Reply().WriteBool(success).WriteBool(true));
        }

        /// <summary>
        /// No body. Every newbie guide counts as passed from the next login: the completed status
        /// goes to the last GuideStatus and every guide's trigger index is stored.
        /// </summary>
        private static void skipNewbieGuide(ClientSession session, RequestReader request)
        {
            Account account = session.Account;
            bool success = account != null && account.HasRole;
            if (success)
            {
                foreach (GuideStatus status in Enum.GetValues(typeof(GuideStatus)))
                {
                    account.GuideCompleteStatus = Math.Max(account.GuideCompleteStatus, (int)status);
                    if (!account.GuideTriggers.Contains((int)status))
                    {
                        account.GuideTriggers.Add((int)status);
                    }
                }
            }
            session.Send(FID.ScGMSetResult, session.Reply().WriteBool(success).WriteBool(true));
        }

        /// <summary>Shows the system message (ScShowSystemMessage) to every player online.</summary>
        public static void SendSystemMessage(GameServer server, int messageID)
        {
            foreach (ClientSession session in server.OnlineSessions)
            {
                session.Send(FID.ScShowSystemMessage, session.Reply().WriteInt(messageID));
            }
        }

        private static int attributeValue(Account account, PlayerAttributeType attribute)
        {
            switch (attribute)
            {
                case PlayerAttributeType.Oil: return account.Oil;
                case PlayerAttributeType.Coin: return account.Coin;
                case PlayerAttributeType.Diamond: return account.Diamond;
                case PlayerAttributeType.Exp: return account.Exp;
                default: return account.Honor;
            }
        }
    }
}
