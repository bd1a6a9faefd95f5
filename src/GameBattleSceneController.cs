using System;
using UnityEngine;

/// <summary>
/// The controller placed in every map and warehouse scene. When its scene has come up it hands
/// itself to the hook the loading code set before loading the scene, so the scene gets built.
/// </summary>
public class GameBattleSceneController : MonoBehaviour
{
    /// <summary>
    /// Set before a map scene is loaded; called once with the scene's controller, then cleared.
    /// </summary>
    public static Action<GameBattleSceneController> OnMapLoaded;

    void Start()
    {
        Action<GameBattleSceneController> onMapLoaded = OnMapLoaded;
        OnMapLoaded = null;
        onMapLoaded.Execute(this);
    }
}
