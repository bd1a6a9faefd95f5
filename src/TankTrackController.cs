/*
 * Scrolls the tank's track texture to match its movement. Init picks the tank's first material
 * using the track shader. UpdateTankTracks gives the move speed a sign from the control mode and
 * shifts that material's "_Diffuse" offset along x.
 */
using UnityEngine;

public class TankTrackController : MonoBehaviour
{
    private UserBattleBaseInfo _user;
    /// <summary>
    /// Null when no material of the tank uses the track shader, and then UpdateTankTracks does
    /// nothing.
    /// </summary>
    private Material _trackMat;
    public TankTrackController()
    {

    }

    public void Init(UserBattleBaseInfo user)
    {
        _user = user;
        for (int i = 0; i < user.TankMatList.Count; i++)
        {
            Material mat = user.TankMatList[i];
            // The first material with exactly this shader name is taken.
            if (mat.shader.name == "Tank/TankShaderTrack SA")
            {
                _trackMat = mat;
                break;
            }
        }
    }

    public void UpdateTankTracks()
    {
        if (_user && _trackMat)
        {
            float speed = _user.GetTankCurrentMoveSpeed();
            TankControlMode mode = _user.GetTankControlMode();
            // In this mode the speed turns negative when the hull and turret face more than 90
            // degrees apart. In the other mode the sign comes from the backward flag.
            if (mode == TankControlMode.JiaShiMode)
            {
                float dotProduct = Vector3.Dot(_user.PlayerContainer.forward.normalized, _user.TankTurretContainer.forward.normalized);
                if (dotProduct < 0)
                {
                    speed *= -1;
                }
            }
            else
            {
                if (_user.FighterStatus.IsBackwardOnControlMode2)
                {
                    speed = -Mathf.Abs(speed);
                }
                else
                {
                    speed = Mathf.Abs(speed);
                }
            }

            Vector2 offset = _trackMat.GetTextureOffset("_Diffuse");

            // Example: speed 10 at deltaTime 0.02 gives 10 × 0.02 / 100 × 4 = 0.008. Dropping the
            // whole part keeps each step under 1 in size while keeping its sign.
            float result = speed * Time.deltaTime / 100.0f * 4;
            result = result - (int)(result);
            offset.x += result;
            _trackMat.SetTextureOffset("_Diffuse", offset);
        }
    }
}
