/*
 * Decodes a full attribute set into a two-level map. The message holds a counted list of int
 * property types, each with a counted list of byte-key to int-value pairs. Execut passes the map
 * to PlayerInfo.OnReceiveAttribute.
 */
using System.Collections.Generic;
using NetWork;
using UnityEngine;

public class ScGetAttribute : NetMessageCommand
{
    public Dictionary<int, Dictionary<byte, int>> UpdateAttribute;

    public override void ReadData()
    {
        base.ReadData();
        // The map is rebuilt on every read, so each message carries only its own values.
        UpdateAttribute = new Dictionary<int, Dictionary<byte,int>>();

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
                // Dictionary.Add throws on a repeated key, so each byte key must appear once per
                // type and each type once per message.
                propValue.Add(key, value);
            }
            UpdateAttribute.Add(propType, propValue);
        }

    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.OnReceiveAttribute(this);
        return true;
    }
}
