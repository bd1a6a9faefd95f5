/// <summary>
/// Lobby newbie-guide steps as the server records them in NewbieGuideManager.GuidedIndexList.
/// </summary>
public enum LobbyNewbieGuideIndex
{
    /// <summary>
    /// The prop guide is done: a prop has been equipped (GuideProp sends 120).
    /// </summary>
    EquipPropAReadyComplete = 120
}
