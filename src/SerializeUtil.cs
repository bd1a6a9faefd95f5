using System.Text;
using LitJson;
using UnityEngine;

/// <summary>
/// JSON (LitJson) for the files the game keeps: settings, notices, the delayed-download state, the
/// resource list, pending store orders. Public properties and fields are written; enums as numbers,
/// DateTime as invariant text. Buffers are UTF-8.
/// </summary>
public static class SerializeUtil
{
    static SerializeUtil()
    {
        // A loaded bundle (ResourseItemInfo.AssetBundle) is run-time state, not data: it is written
        // as null instead of walking the engine object.
        JsonMapper.RegisterExporter<AssetBundle>((assetBundle, writer) => writer.Write((string)null));
    }

    public static T JsonDeserialize<T>(string json)
    {
        // LitJson does not accept a byte-order mark in front of the text.
        if (json != null)
        {
            json = json.TrimStart('\uFEFF');
        }
        return JsonMapper.ToObject<T>(json);
    }

    public static T JsonDeserialize<T>(byte[] buffer)
    {
        return JsonDeserialize<T>(Encoding.UTF8.GetString(buffer));
    }

    public static string JsonSerialize<T>(T value)
    {
        return JsonMapper.ToJson(value);
    }

    public static byte[] JsonSerializeToBuffer<T>(T value)
    {
        return Encoding.UTF8.GetBytes(JsonSerialize(value));
    }
}
