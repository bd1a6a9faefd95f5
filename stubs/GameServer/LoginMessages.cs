// Login, the role and its name, the newbie guide's steps and the heartbeat.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
    public static class LoginMessages
    {
        /// <summary>What a new role starts with.</summary>
        public const int NewRoleLevel = 1;
        public const int NewRoleCoin = 20000;
        public const int NewRoleDiamond = 200;

        /// <summary>Error codes (t_error_code_templete ids) of the role and name requests.</summary>
        public const int ErrorRoleExists = 101;
        public const int ErrorNameEmpty = 102;
        public const int ErrorNameTaken = 103;
        public const int ErrorNotEnoughDiamond = 104;
        public const int ErrorNoRole = 105;
        public const int ErrorNameUnchanged = 360;

        /// <summary>Rename answer code for success (ScModifayPlayerName).</summary>
        public const int RenameSucceeded = 1;

        private const int RandomNameCount = 5;
        private static readonly string[] _nameHeads = { "钢铁", "雷霆", "烈焰", "疾风", "暗影", "猎鹰", "铁拳", "飞虎" };
        private static readonly string[] _nameTails = { "战车", "先锋", "猛虎", "骑士", "炮手", "指挥官", "突击手", "守卫" };
        private static readonly Random _random = new Random();

        public static void Register(MessageTable table)
        {
            table.Add(FID.CsLogin, login);
            table.Add(FID.CsCreateRole, createRole);
            table.Add(FID.CsGetRandomName, getRandomNames);
            table.Add(FID.CsModifyPlayerName, modifyPlayerName);
            table.Add(FID.CsNewbieGuideNumber, newbieGuideNumber);
            table.Add(FID.CsNewbieGuideTigger, newbieGuideTigger);
            table.Add(FID.CsNewbieGuideLog, newbieGuideLog);
            table.Add(FID.CsHeart, heart);
        }

        /// <summary>
        /// Body: int login type, then the channel's login strings; the account is the channel's user
        /// (a channel's token is taken as verified): the open id after the QQ/WeChat or MuZhiWan
        /// platform (type 3), the channel user after channel and product (type 4), else the first
        /// string (the empty listener's opid, a uid or a token). A refused account
        /// gets ScLoginFaield with the refusal code; otherwise ScLogin with the role, if there is one.
        /// </summary>
        private static void login(ClientSession session, RequestReader request)
        {
            int loginType = request.ReadInt();
            List<string> fields = new List<string>();
            while (request.Remaining > 0)
            {
                fields.Add(request.ReadString());
            }
            string openID = fields[loginType == 3 ? 1 : loginType == 4 ? 2 : 0];
            GameServer server = session.Server;
            server.Log("login type " + loginType + " account " + openID);
            if (server.IsLoginRefused(openID))
            {
                session.Send(FID.ScLoginFaield, session.Reply().WriteInt(server.LoginRefusedErrorCode));
                return;
            }
            Account account = server.GetOrCreateAccount(openID);
            session.Account = account;
            if (account.HasRole)
            {
                account.CountLoginDay(DateTime.Today);
            }
            ReplyWriter reply = session.Reply().WriteBool(account.HasRole);
            reply.WriteLong(account.Uid);
            if (account.HasRole)
            {
                reply.WriteString(account.Name)
                    .WriteInt(account.Level)
                    .WriteInt(account.Exp)
                    .WriteInt(account.Coin)
                    .WriteInt(account.CurrentTankID)
                    .WriteInt(account.CountryID);
            }
            reply.WriteInt(account.ServerArea);
            session.Send(FID.ScLogin, reply);
        }

        /// <summary>
        /// Body: name, role type. Makes the role with the starting values and the starting tank
        /// (the new_tank_id game parameter).
        /// </summary>
        private static void createRole(ClientSession session, RequestReader request)
        {
            string name = request.ReadString();
            int roleType = request.ReadInt();
            Account account = session.Account;
            int error = 0;
            if (account == null)
            {
                error = ErrorNoRole;
            }
            else if (account.HasRole)
            {
                error = ErrorRoleExists;
            }
            else if (name.Trim().Length == 0)
            {
                error = ErrorNameEmpty;
            }
            else if (!session.Server.ClaimName(account, name))
            {
                error = ErrorNameTaken;
            }
            if (error != 0)
            {
                session.Send(FID.ScCreateRole, session.Reply().WriteBool(false).WriteInt(error));
                return;
            }
            GameData data = new GameData(session.Server.BaseData);
            account.HasRole = true;
            account.Level = NewRoleLevel;
            account.Exp = 0;
            account.Coin = NewRoleCoin;
            account.Diamond = NewRoleDiamond;
            account.VipTemplateID = data.VipTemplateByScore(0).id;
            account.Oil = data.MaxOil(account);
            PlayerDataMessages.GiveTank(account, data, data.ParamInt("new_tank_id"));
            account.CurrentTankID = data.ParamInt("new_tank_id");
            account.CountLoginDay(DateTime.Today);
            session.Server.Log("role " + account.Uid + " created as " + name + " (role type " + roleType + ")");
            session.Send(FID.ScCreateRole, session.Reply()
                .WriteBool(true)
                .WriteString(account.Name)
                .WriteInt(account.Level)
                .WriteInt(account.Exp)
                .WriteInt(account.Coin)
                .WriteInt(account.CurrentTankID)
                .WriteInt(account.ServerArea)
                .WriteInt(account.CountryID));
        }

        /// <summary>A few names made of the name parts that no role has yet.</summary>
        private static void getRandomNames(ClientSession session, RequestReader request)
        {
            List<string> names = new List<string>();
            for (int tries = 0; names.Count < RandomNameCount && tries < 100; tries++)
            {
                string name;
                lock (_random)
                {
                    name = _nameHeads[_random.Next(_nameHeads.Length)] + _nameTails[_random.Next(_nameTails.Length)];
                }
                if (!names.Contains(name) && session.Server.FindAccountByName(name) == null)
                {
                    names.Add(name);
                }
            }
            ReplyWriter reply = session.Reply().WriteByte((byte)names.Count);
            foreach (string name in names)
            {
                reply.WriteString(name);
            }
            session.Send(FID.ScGetRandomName, reply);
        }

        /// <summary>
        /// Body: the new name. The first naming (the newbie guide's) is free and brings the welcome
        /// mails; a later rename costs the change_name_diamond game parameter. Empty, unchanged and
        /// taken names are refused.
        /// </summary>
        private static void modifyPlayerName(ClientSession session, RequestReader request)
        {
            string name = request.ReadString();
            Account account = session.Account;
            GameData data = new GameData(session.Server.BaseData);
            int price = account != null && account.IsNamed ? data.ParamInt("change_name_diamond") : 0;
            int result = RenameSucceeded;
            if (account == null || !account.HasRole)
            {
                result = ErrorNoRole;
            }
            else if (name.Trim().Length == 0)
            {
                result = ErrorNameEmpty;
            }
            else if (account.IsNamed && name == account.Name)
            {
                result = ErrorNameUnchanged;
            }
            else if (account.Diamond < price)
            {
                result = ErrorNotEnoughDiamond;
            }
            else if (!session.Server.ClaimName(account, name))
            {
                result = ErrorNameTaken;
            }
            if (result == RenameSucceeded)
            {
                if (!account.IsNamed)
                {
                    MailFriendMessages.SendWelcomeMails(session.Server, account);
                }
                account.IsNamed = true;
                account.Diamond -= price;
            }
            session.Send(FID.ScModifyPlayerName, session.Reply().WriteInt(result).WriteString(result == RenameSucceeded ? name : string.Empty));
            if (result == RenameSucceeded && price > 0)
            {
                PlayerDataMessages.SendAttributeUpdate(session, PlayerAttributeType.Diamond);
            }
        }

        /// <summary>
        /// Body: guide index, completed status. The status only goes forward; passing the naming
        /// step (GuideStatus.Guide_EnterNickName) gives the userguide_reward game parameter's rewards
        /// (the changed attributes and props pushed).
        /// </summary>
        private static void newbieGuideNumber(ClientSession session, RequestReader request)
        {
            int guideIndex = request.ReadInt();
            int completeStatus = request.ReadInt();
            Account account = session.Account;
            bool success = account != null && account.HasRole;
            bool award = false;
            List<PlayerAttributeType> changed = new List<PlayerAttributeType>();
            Dictionary<int, int> givenProps = null;
            if (success && completeStatus > account.GuideCompleteStatus)
            {
                int naming = (int)GuideStatus.Guide_EnterNickName;
                if (account.GuideCompleteStatus < naming && completeStatus >= naming)
                {
                    GameData data = new GameData(session.Server.BaseData);
                    givenProps = new Dictionary<int, int>(account.Props);
                    changed = Rewards.Give(account, data, data.ParamString("userguide_reward"));
                    award = true;
                }
                account.GuideCompleteStatus = completeStatus;
            }
            session.Server.Log("newbie guide " + guideIndex + " status " + completeStatus + " of " + session.UserID);
            session.Send(FID.ScNewbieGuideNumber, session.Reply()
                .WriteBool(success)
                .WriteBool(award)
                .WriteInt(success ? account.GuideCompleteStatus : completeStatus));
            if (changed.Count > 0)
            {
                PlayerDataMessages.SendAttributeUpdate(session, changed.ToArray());
            }
            if (givenProps != null)
            {
                List<int> propIDs = account.Props.Keys.Where(id => !givenProps.ContainsKey(id) || givenProps[id] != account.Props[id]).ToList();
                ReplyWriter props = session.Reply().WriteInt(1).WriteInt(propIDs.Count);
                foreach (int propID in propIDs)
                {
                    props.WriteInt(propID).WriteInt(account.Props[propID]);
                }
                session.Send(FID.ScDaoJvChange, props);
            }
        }

        /// <summary>Body: int count, then the trigger steps; each is stored and answered.</summary>
        private static void newbieGuideTigger(ClientSession session, RequestReader request)
        {
            int count = request.ReadInt();
            Account account = session.Account;
            for (int i = 0; i < count; i++)
            {
                int step = request.ReadInt();
                bool success = account != null && account.HasRole;
                if (success && !account.GuideTriggers.Contains(step))
                {
                    account.GuideTriggers.Add(step);
                }
                session.Send(FID.ScNewbieGuideTigger, session.Reply().WriteBool(success).WriteShort((ushort)step));
            }
        }

        /// <summary>Body: the guide log step; no answer.</summary>
        private static void newbieGuideLog(ClientSession session, RequestReader request)
        {
            ushort step = request.ReadUShort();
            session.Server.Log("newbie guide log step " + step + " of " + session.UserID);
        }

        /// <summary>Body: the heart id; the answer echoes it with the server time (its Clock) in ms.</summary>
        private static void heart(ClientSession session, RequestReader request)
        {
            byte heartID = request.ReadByte();
            session.Send(FID.ScHeart, session.Reply().WriteByte(heartID).WriteLong(new DateTimeOffset(session.Server.Clock()).ToUnixTimeMilliseconds()));
        }
    }
}
