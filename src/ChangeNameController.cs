/*
 * Lets the player rename for a diamond price read from the game parameter "change_name_diamond" at
 * Start, and shows that price on the OK button. OnClick checks the typed name's weighted length.
 * If the player has enough diamonds, it opens a purchase confirmation whose accept callback sends
 * the rename request; otherwise it opens the diamond shop. OnChangeNameComplate only ends the
 * start menu's loading wait.
 */
using System.Text;
using UnityEngine;

public class ChangeNameController : MonoBehaviour
{
    private UIButton _btn;
    private UIInput _input;
    private UILabel _labelMoney;
    private UILabel _labelWarning;
    private UIButton _closeBtn;
    private int changeNamePrice;

    private void Start()
    {
        _btn = transform.Find("BtnOK/Fg").GetComponent<UIButton>();
        _input = transform.Find("InputField").GetComponent<UIInput>();
        _labelMoney = transform.Find("BtnOK/Fg/LabelMoney").GetComponent<UILabel>();
        _labelWarning = transform.Find("LabelWarning").GetComponent<UILabel>();
        _closeBtn = transform.Find("SpriteClose").GetComponent<UIButton>();
        UIEventListener.Get(_btn.gameObject).onClick = OnClick;
        UIEventListener.Get(_closeBtn.gameObject).onClick = OnClickClose;
        changeNamePrice = GameSystem.Instance.ResourseManager.GetGameParamIntValue("change_name_diamond");
        _labelMoney.text = changeNamePrice.ToString();
    }

    private void OnClick(GameObject btn)
    {
        Logger.Log("ID is" + GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID);

        // Weighted length must be 4 to 12 inclusive: "abc" scores 3 and is rejected, while "ab"
        // plus two Chinese characters scores 1+1+2+2 = 6 and passes.
        int nameLength = CheckZifuNum(_input.value);
        if (nameLength < 4 || nameLength > 12)
        {
            _labelWarning.gameObject.SetActive(true);
            _labelWarning.text = "Create_tip".Translate();
            return;
        }
        else
        {
            _labelWarning.gameObject.SetActive(false);
            if (GameSystem.Instance.PlayerInfo.Diamond >= changeNamePrice)
            {
                string str = string.Format("ChangeName_Tip".Translate(), changeNamePrice);
                // The network request goes out only from the dialog's confirm callback, and it
                // reads _input.value when the callback runs, not at click time.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogByDiamondBuy(str, () =>
                {
                    GameSystem.Instance.NetworkProxy.CsModifyPlayerName(_input.value);
                });
            }

            else
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond);
            }
        }
    }

    public void OnChangeNameComplate()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
    }

    private void OnClickClose(GameObject btn)
    {
        this.gameObject.SetActive(false);
    }

    private int CheckZifuNum(string str)
    {
        int i = 0;
        ASCIIEncoding ascii = new ASCIIEncoding();
        // ASCIIEncoding replaces non-ASCII characters with '?' (byte 63), so each such character
        // counts 2. A literal '?' typed by the player also becomes 63 and counts 2; every other
        // ASCII character counts 1.
        byte[] bytestr = ascii.GetBytes(str);
        foreach (byte byte1 in bytestr)
        {
            if (byte1 == 63)
            {
                i += 2;     //汉字算2个字符
            }
            else
            {
                i += 1;     //非汉字算1个
            }
        }
        return i;
    }
}
