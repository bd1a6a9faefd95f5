/*
 * Holds one actor's synced tank pose: the hull position plus two world points ahead of the hull
 * and the turret. The points can be set but only read inside the class, and the direction
 * properties turn them into vectors from the hull position.
 */
using UnityEngine;
public class UserSyncPosItemInfo
{
    private long _actorID;
    private Vector3 _bottomPos;
    private Vector3 _bottomForward1000;
    private Vector3 _turretWorldForward1000;

    public long ActorID
    {
        get { return _actorID; }
        set { _actorID = value; }
    }

    public Vector3 BottomPos
    {
        get { return _bottomPos; }
        set { _bottomPos = value; }
    }

    public Vector3 BottomForward1000
    {
        private get { return _bottomForward1000; }
        set { _bottomForward1000 = value; }
    }

    public Vector3 BottomForwardDirection
    {
        get
        {
            // The vectors are not normalised. For example, a BottomPos of (1,0,2) and a
            // BottomForward1000 of (1,0,1002) give (0,0,1000); the turret direction is also
            // measured from BottomPos.
            return BottomForward1000 - BottomPos;
        }
    }

    public Vector3 TurretWorldForward1000
    {
        private get { return _turretWorldForward1000; }
        set { _turretWorldForward1000 = value; }
    }

    public Vector3 TurretForwardDirection
    {
        get
        {
            return TurretWorldForward1000 - BottomPos;
        }
    }

}
