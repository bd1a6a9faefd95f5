using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hit indicators of the battle hub ("WindowAttackEffect"): when the local tank is hit, a
/// marker around the screen centre points toward the attacker and fades out over a short time.
/// A harder hit (a larger share of the tank's HP) shows a stronger marker; one attacker has one
/// marker, refreshed by each new hit.
/// </summary>
public class TankAttackEffectController : MonoBehaviour
{
    /// <summary>
    /// Seconds a marker stays after the last hit from its attacker.
    /// </summary>
    private const float AttackEffectShowSeconds = 1.5f;

    /// <summary>
    /// Alpha of a marker for the lightest hit; a hit worth a quarter of the HP or more shows at 1.
    /// </summary>
    private const float MinAttackEffectAlpha = 0.4f;

    private class AttackEffectItem
    {
        public long ShotUserID;
        public Transform Trans;
        public UIWidget Widget;
        public float RemainSeconds;
        public float Alpha;
        public Vector3 LastShotPos;
    }

    private Transform _attackEffectTemplate;
    private readonly List<AttackEffectItem> _attackEffectList = new List<AttackEffectItem>();

    public void Init()
    {
        _attackEffectTemplate = transform.Find("AttackEffectItem");
        _attackEffectTemplate.gameObject.SetActive(false);
        clearAttackEffects();
    }

    /// <summary>
    /// Shows or refreshes the marker toward the player who hit the local tank.
    /// </summary>
    public void AddAttackEffect(long shotUserID, float hurt)
    {
        AttackEffectItem item = _attackEffectList.Find(p => p.ShotUserID == shotUserID);
        if (item == null)
        {
            GameObject go = Instantiate(_attackEffectTemplate.gameObject) as GameObject;
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
            item = new AttackEffectItem();
            item.ShotUserID = shotUserID;
            item.Trans = go.transform;
            item.Widget = go.GetComponent<UIWidget>();
            _attackEffectList.Add(item);
        }

        item.RemainSeconds = AttackEffectShowSeconds;
        item.Alpha = getAttackEffectAlpha(hurt);
        item.Trans.gameObject.SetActive(true);
        updateAttackEffect(item);
    }

    private void Update()
    {
        for (int i = _attackEffectList.Count - 1; i >= 0; i--)
        {
            AttackEffectItem item = _attackEffectList[i];
            item.RemainSeconds -= Time.deltaTime;
            if (item.RemainSeconds <= 0 || !item.Trans)
            {
                if (item.Trans)
                {
                    Destroy(item.Trans.gameObject);
                }
                _attackEffectList.RemoveAt(i);
            }
            else
            {
                updateAttackEffect(item);
            }
        }
    }

    private void OnDisable()
    {
        clearAttackEffects();
    }

    /// <summary>
    /// Turns the marker toward the attacker as seen from the battle camera, and fades it over its
    /// last half.
    /// </summary>
    private void updateAttackEffect(AttackEffectItem item)
    {
        GameLevelInfo levelInfo = GameSystem.Instance.CurGameLevelInfo;
        UserBattleBaseInfo currentPlayer = levelInfo.BattleController.CurrentPlayerBattleController;
        UserBattleBaseInfo shotUser = levelInfo.BattleController.GetPlayer(item.ShotUserID);
        // A marker keeps its direction when its attacker has left the battle.
        if (shotUser != null)
        {
            item.LastShotPos = shotUser.PlayerContainer.position;
        }

        Camera cam = levelInfo.GetBattleSceneCam();
        if (currentPlayer != null && cam)
        {
            Vector3 toShotUser = item.LastShotPos - currentPlayer.PlayerContainer.position;
            toShotUser.y = 0;
            Vector3 camForward = cam.transform.forward;
            camForward.y = 0;
            if (toShotUser.sqrMagnitude > 0 && camForward.sqrMagnitude > 0)
            {
                // Signed angle around the up axis; UI z turns the other way (counter-clockwise).
                float angle = Vector3.Angle(camForward, toShotUser);
                if (Vector3.Cross(camForward, toShotUser).y < 0)
                {
                    angle = -angle;
                }
                item.Trans.localEulerAngles = new Vector3(0, 0, -angle);
            }
        }

        if (item.Widget != null)
        {
            float fade = Mathf.Clamp01(item.RemainSeconds / (AttackEffectShowSeconds * 0.5f));
            item.Widget.alpha = item.Alpha * fade;
        }
    }

    private float getAttackEffectAlpha(float hurt)
    {
        float alpha = 1f;
        UserBattleBaseInfo currentPlayer = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController;
        if (currentPlayer != null)
        {
            int hpMax = currentPlayer.FighterStatus.UserPropsInfo.HPMax;
            if (hpMax > 0)
            {
                alpha = Mathf.Lerp(MinAttackEffectAlpha, 1f, hurt / (hpMax * 0.25f));
            }
        }
        return alpha;
    }

    private void clearAttackEffects()
    {
        foreach (AttackEffectItem item in _attackEffectList)
        {
            if (item.Trans)
            {
                Destroy(item.Trans.gameObject);
            }
        }
        _attackEffectList.Clear();
    }
}
