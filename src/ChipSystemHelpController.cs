/*
 * Closes the chip system help popup when its mask button is clicked.
 */
using UnityEngine;

public class ChipSystemHelpController : MonoBehaviour
{
    #region Control
    private UIButton _BtnChipMask;
    #endregion
    #region MonoDeve
    private void Start()
    {
        //初始化控件
        this._BtnChipMask = this.transform.Find("BtnChipMask").GetComponent<UIButton>();
        EventDelegate.Set(this._BtnChipMask.onClick, CloseChipSystemHelpController);
    }
    #endregion
    #region Logic
    public void CloseChipSystemHelpController() 
    {
        this.transform.transform.gameObject.SetActive(false);
    }
    #endregion
}
