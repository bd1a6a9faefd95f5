using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// GM commands typed into the lobby chat (StartMenuController.GMService). A command is
/// "gm.&lt;request&gt; [number ...]", where the request is the name of one of FID's GM requests
/// (ids 1300 to 1329) without its "Cs", in any case: for example "gm.AddCoin 1000" for
/// FID.CsAddCoin, "gm.SkipNewbieGuide" for FID.CsSkipNewbieGuide. A recognised command is never
/// sent as chat; the server answers GM requests with ScGMSetResult (shown by
/// StartMenuController.OnGMSetResult).
/// </summary>
public class GMService
{
    private const string CommandPrefix = "gm.";
    private const ushort FirstGMRequestID = 1300;
    private const ushort LastGMRequestID = 1329;

    private Dictionary<string, ushort> _gmRequestDict;

    /// <summary>
    /// Handles the chat text when it is a GM command; returns false for anything else (plain
    /// chat, or "gm." text that names no GM request or has arguments that are not numbers).
    /// </summary>
    public bool CheckCommand(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }

        string command = text.Trim();
        if (!command.StartsWith(CommandPrefix, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        string[] parts = command.Substring(CommandPrefix.Length).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        ushort requestID;
        if (parts.Length == 0 || !getGMRequestDict().TryGetValue(parts[0].ToLowerInvariant(), out requestID))
        {
            return false;
        }

        int[] args = new int[parts.Length - 1];
        for (int i = 1; i < parts.Length; i++)
        {
            if (!int.TryParse(parts[i], out args[i - 1]))
            {
                return false;
            }
        }

        Logger.Log(string.Format("GM command {0} (request {1}) with {2} argument(s)", parts[0], requestID, args.Length));
        GameSystem.Instance.NetworkProxy.SendGMCommand(requestID, args);
        return true;
    }

    /// <summary>
    /// FID's GM request constants by lower-case name without "Cs", read once.
    /// </summary>
    private Dictionary<string, ushort> getGMRequestDict()
    {
        if (_gmRequestDict == null)
        {
            _gmRequestDict = new Dictionary<string, ushort>();
            foreach (FieldInfo field in typeof(FID).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.IsLiteral && field.FieldType == typeof(ushort) && field.Name.StartsWith("Cs"))
                {
                    ushort requestID = (ushort)field.GetRawConstantValue();
                    if (requestID >= FirstGMRequestID && requestID <= LastGMRequestID)
                    {
                        _gmRequestDict[field.Name.Substring(2).ToLowerInvariant()] = requestID;
                    }
                }
            }
        }
        return _gmRequestDict;
    }
}
