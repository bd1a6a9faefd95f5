using System;
using UnityEngine;


/// <summary>
/// Click handler for one chip slot. Loaded slots open the shared tips panel near the slot and fill
/// it from chipModel. Open slots hide the lobby bars and open the chip store in Load mode. Every
/// click records the slot index as the store's current trench and fires a one-shot guide hook.
/// </summary>
public class ChipTrenchItem : MonoBehaviour
{

    /// <summary>
    /// Slot index 0 to 7 set by ChipSystemController. It picks the tips offset and becomes the
    /// store's current trench index.
    /// </summary>
    public int TrenchItemId;
    public chipStoreModel chipModel;
    /// <summary>
    /// Set by ChipSystemController.InitChipContainer. Closed slots only record their index when
    /// clicked.
    /// </summary>
    public ChipTrenchState _trenchState;

    public Action OnBtnClickChipTrench;


    private void Start()
    {
        UIEventListener.Get(this.gameObject).onClick = this.ChipTrenchItem_Click;
    }

    public void ChipTrenchItem_Click(GameObject go)
    {
        if (this._trenchState == ChipTrenchState.Loaded)
        {

            GameObject ChipInfoTips = GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.ChipInfoTipsController.gameObject;
            // Slots 0 and 1 place the tips at (290, -130) from the slot, slots 2 and 3 use smaller
            // downward offsets, slots 6 and 7 use fixed positions, and slots 4 and 5 fall to the
            // left-side offset.
            if (this.TrenchItemId < 2)
            {
                ChipInfoTips.transform.transform.localPosition = this.transform.localPosition + new Vector3(290, -130);
            }
            else if (this.TrenchItemId == 2)
            {
                ChipInfoTips.transform.transform.localPosition = this.transform.localPosition + new Vector3(290, -40);
            }
            else if (this.TrenchItemId == 3)
            {
                ChipInfoTips.transform.transform.localPosition = this.transform.localPosition + new Vector3(290, -10);
            }
            else if (this.TrenchItemId == 6)
            {
                ChipInfoTips.transform.transform.localPosition = new Vector3(242.8f, -126.4f);
            }
            else if (this.TrenchItemId == 7)
            {
                ChipInfoTips.transform.transform.localPosition = new Vector3(242.8f, -146.4f);
            }
            else
            {
                ChipInfoTips.transform.transform.localPosition = this.transform.localPosition + new Vector3(-290, -130);
            }
            ChipInfoTips.SetActive(true);
            // The panel is activated before Refrush so the refresh runs on an active object.
            ChipInfoTips.GetComponent<ChipInfoTipsController>().Refrush(this.chipModel);
        }
        else if (this._trenchState == ChipTrenchState.Opened)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("leftTolls").gameObject.SetActive(false);
            GameSystem.Instance.UIController.LobbyController.MainMenuController.gameObject.transform.Find("TopBar").gameObject.SetActive(false); 
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType = OperationType.Load;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.NavigateTo();
        }
        // Set for every state, so the store knows which slot to load into after an Opened click.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._curentTrenchIndex = this.TrenchItemId;

        if (OnBtnClickChipTrench != null)
        {
            OnBtnClickChipTrench();
            OnBtnClickChipTrench = null;
        }
    }
}
