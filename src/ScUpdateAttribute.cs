/*
 * Decodes an attribute change set in the same layout as ScGetAttribute: counted int property
 * types, each with counted byte-to-int pairs. Execut hands the result to
 * PlayerInfo.OnReceiveAttributeUpdate rather than OnReceiveAttribute.
 */
using System.Collections.Generic;
using NetWork;

public class ScUpdateAttribute : NetMessageCommand
{
    public Dictionary<int, Dictionary<byte, int>> UpdateAttribute;

    public override void ReadData()
    {
        base.ReadData();
        UpdateAttribute = new Dictionary<int, Dictionary<byte, int>>();

        int propTypeCount = ReadInt();
        for (int i = 0; i < propTypeCount; i++)
        {
            int propType = ReadInt();
            int propValueCount = ReadInt();
            Dictionary<byte, int> propValue = new Dictionary<byte, int>();
            for (int j = 0; j < propValueCount; j++)
            {
                byte key = ReadByte();
                int value = ReadInt();
                // Dictionary.Add throws on a repeated key, so keys within a type and types within
                // the message must each be unique.
                propValue.Add(key, value);
            }
            UpdateAttribute.Add(propType, propValue);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.OnReceiveAttributeUpdate(this);
        return true;
    }
}
