using UnityEngine;
using Extensions;
using EffectSystem;
using AssetLoader;

/// <summary>
/// Adds nothing, so every behaviour comes from TeamBase.
/// </summary>
public class HunZhanTeamController : TeamBase
{
}
