using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The flight curves of a missile prefab, kept on its "MissileBulletTrailInfo" game param. A shot
/// picks one vertical and one horizontal curve from its two random 1-100 parameters.
/// </summary>
public class MissileTrailInfo : MonoBehaviour
{
    /// <summary>
    /// Height offset curves along the flight.
    /// </summary>
    public List<AnimationCurve> MissileVTrails = new List<AnimationCurve>();

    /// <summary>
    /// Sideways offset curves along the flight.
    /// </summary>
    public List<AnimationCurve> MissileHTrails = new List<AnimationCurve>();
}
