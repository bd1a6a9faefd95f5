// Rewards given to an account: "type,id,count|..." lists (AwardType: 1 an attribute by
// PlayerAttributeType, 2 a prop, 3 a tank, 4 a chip, 5 a technology).
using System;
using System.Collections.Generic;

namespace GameServerStandIn
{
    public static class Rewards
    {
        /// <summary>Gives the listed rewards and returns the player attributes they changed.</summary>
        public static List<PlayerAttributeType> Give(Account account, GameData data, string rewards)
        {
            List<PlayerAttributeType> changed = new List<PlayerAttributeType>();
            foreach (string entry in (rewards ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] cells = entry.Split(',');
                AwardType type = (AwardType)int.Parse(cells[0]);
                int id = int.Parse(cells[1]);
                int count = int.Parse(cells[2]);
                switch (type)
                {
                    case AwardType.Property:
                        PlayerAttributeType attribute = (PlayerAttributeType)id;
                        AddAttribute(account, attribute, count);
                        if (!changed.Contains(attribute))
                        {
                            changed.Add(attribute);
                        }
                        break;
                    case AwardType.DaoJv:
                        int owned;
                        account.Props.TryGetValue(id, out owned);
                        account.Props[id] = owned + count;
                        break;
                    case AwardType.Tank:
                        PlayerDataMessages.GiveTank(account, data, id);
                        break;
                    default:
                        throw new NotSupportedException("reward type " + type + " is not given by this server");
                }
            }
            return changed;
        }

        public static void AddAttribute(Account account, PlayerAttributeType attribute, int count)
        {
            switch (attribute)
            {
                case PlayerAttributeType.Oil: account.Oil += count; break;
                case PlayerAttributeType.Coin: account.Coin += count; break;
                case PlayerAttributeType.Diamond: account.Diamond += count; break;
                case PlayerAttributeType.Exp: account.Exp += count; break;
                case PlayerAttributeType.Honor: account.Honor += count; break;
                default: throw new NotSupportedException("attribute " + attribute + " is not a reward");
            }
        }
    }
}
