using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The overhead blood bars of the other tanks in battle, kept under the hub's "OtherBloodBar"
/// object. Each bar is a copy of the "BloodBar" game param with a BloodState; once a frame, after
/// the camera has moved, the bars are placed over their tanks with the nearest tank's bar drawn on
/// top.
/// </summary>
public class BattleBloodController : MonoBehaviour
{
    /// <summary>
    /// Widget depth of the farthest bar; each nearer bar goes BloodDepthStep higher, leaving room
    /// for the depths a BloodState gives its parts (depth - 1 to depth + 3).
    /// </summary>
    private const int BloodBaseDepth = 10;
    private const int BloodDepthStep = 5;

    private Object _bloodBarPref;
    private readonly List<BloodState> _bloodStateList = new List<BloodState>();

    public void Init()
    {
        _bloodBarPref = transform.GetGameParam("BloodBar");
        _bloodStateList.Clear();
    }

    /// <summary>
    /// Gives a tank that has just joined the battle its blood bar.
    /// </summary>
    public void CreateBloodBar(OtherPlayerBattleController player)
    {
        GameObject bloodBar = Instantiate(_bloodBarPref) as GameObject;
        bloodBar.name = "BloodBar_" + player.UserID;
        bloodBar.transform.parent = transform;
        bloodBar.SetActive(true);
        BloodState bloodState = bloodBar.GetComponent<BloodState>();
        if (bloodState == null)
        {
            bloodState = bloodBar.AddComponent<BloodState>();
        }
        bloodState.Player = player;
        bloodState.Init();
        player.BloodState = bloodState;
        _bloodStateList.Add(bloodState);
        player.UpdateBloodVisibleState();
    }

    /// <summary>
    /// Places every bar over its tank, nearer tanks drawn over farther ones. Bars whose tank has
    /// left the battle are dropped.
    /// </summary>
    public void UpdateBloodPos()
    {
        _bloodStateList.RemoveAll(p => p == null || p.Player == null);
        if (_bloodStateList.Count == 0)
        {
            return;
        }

        Camera cam = GameSystem.Instance.CurGameLevelInfo.GetBattleSceneCam();
        Vector3 camPos = cam ? cam.transform.position : Vector3.zero;
        List<BloodState> sortedList = _bloodStateList.OrderByCustom(
            (x, y) => Vector3.Distance(camPos, y.Player.PlayerContainer.position).CompareTo(Vector3.Distance(camPos, x.Player.PlayerContainer.position)));
        for (int i = 0; i < sortedList.Count; i++)
        {
            sortedList[i].UpdateBlood(BloodBaseDepth + i * BloodDepthStep);
        }
    }
}
