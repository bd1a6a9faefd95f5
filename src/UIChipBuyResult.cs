/*
 * Base result window for chip purchases; subclasses supply the title effect, the buy-again action
 * and the refresh done on chip-buy info changes. When awards arrive it hides the buy panel, plays
 * the title effect, may reorder the list, builds one grid cell per award and, once the grid has
 * repositioned, starts a timed reveal. Every coroutine runs on GameBaseController, and both
 * receiving awards and closing call StopAllCoroutines on it, which also stops any reveal still
 * running from an earlier purchase. Closing clears the info-change callback, shows and refreshes
 * the buy panel again, destroys this component and runs the one-shot close guide.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Net.Model;

public class UIChipBuyResult : MonoBehaviour
{
    /// <summary>
    /// Set by ChipCoreBuyController to its onBtnBeginBuy, so that buying again sends a new request.
    /// </summary>
    public Action<enumChipBuyType> OnBtnChipBuy;
    public UIGrid GridBuyResult;

    UIButton _btnOkInResultWindow, _btnAgainBuyInResultWindow;

    public UILabel LblTipsInResultWindow;
    public UILabel LblRemainFreeTime;
    public UILabel LblDiamond;
    public UILabel LblDiscount;
    public UILabel LblBuyType;
    private Transform _transTitle;

    public enumChipBuyType CurChipBuyType;
    private UITexture _texture;
	/// <summary>
	/// Passed to the title effect as its auto-destroy time.
	/// </summary>
	public int EffectDestroyTime;

    /// <summary>
    /// Holds the current title effect instance; it is destroyed before a new one is created.
    /// </summary>
    private GameObject _effctTitleGo;
	/// <summary>
	/// The base version returns null, so a subclass must override it before
	/// playEffectOnReceiveChipBuy can instantiate anything.
	/// </summary>
	public virtual UnityEngine.Object GetEffectTitle()
	{
		return null;
	}
    public virtual void InitUI()
    {
        GridBuyResult = transform.Find("Mask/Grid").GetComponent<UIGrid>();

        _btnOkInResultWindow = transform.Find("Mask/BtnOk").GetComponent<UIButton>();
        _btnAgainBuyInResultWindow = transform.Find("Mask/BtnBuy").GetComponent<UIButton>();
        LblBuyType = _btnAgainBuyInResultWindow.transform.Find("Label").GetComponent<UILabel>();
        LblTipsInResultWindow = transform.Find("Mask/LblTips").GetComponent<UILabel>();
        LblRemainFreeTime = transform.Find("Mask/LblReaminFreeTime").GetComponent<UILabel>();
        LblDiscount = transform.Find("Mask/BtnBuy/Discount/Label").GetComponent<UILabel>();
        LblDiamond = transform.Find("Mask/DiamondBG/Label").GetComponent<UILabel>();
        _texture = transform.Find("Mask/Texture").GetComponent<UITexture>();
        _transTitle = transform.Find("Mask/Title");

        // The buy-again button gets a filter with a one-second minimum event interval.
        // EventDelegate.Set replaces any earlier click handlers, so calling InitUI again does not
        // stack them.
        var filter = _btnAgainBuyInResultWindow.gameObject.AddComponent<UIEventFilterGroup>();
        filter.SetEventMinIntervalSecconds(1);
        EventDelegate.Set(_btnAgainBuyInResultWindow.onClick, () =>
        {
            OnBtnAgainBuy();
        });
        EventDelegate.Set(_btnOkInResultWindow.onClick, () =>
        {
            OnBtnCloseBuyResultWindow();
        });

    }
    public virtual void OnBtnAgainBuy()
    {

   
    }

    public virtual void OnReceiveAwardChip(List<ChipAwardInfo> chipAwardList)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.UIchipCoreBuy.SetWindowActive(false);
        // updateChipAwardUI is registered while the window is open; OnBtnCloseBuyResultWindow
        // unregisters it.
        GameSystem.Instance.PlayerInfo.PlayerBuyChipCoreInfo.OnChipBuyInfoChange = updateChipAwardUI;
        gameObject.SetActive(true);
        GameSystem.Instance.GameBaseController.StopAllCoroutines();
        GridBuyResult.ClearChilddren();
        playEffectOnReceiveChipBuy();
        // If a purple chip is present, a stretch starting at its index is reversed. Example with
        // 10 awards and purple at index 3: Range(4, 9) picks from 4 to 8; if it gives 4, items 3
        // to 6 are reversed and the purple chip moves to index 6.
        var purpleIndex = chipAwardList.FindIndex(p => GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.GetChipQuality(p.ChipID) == Pingji.purple);
        if (purpleIndex >= 0)
        {
            var randomBandIndex = UnityEngine.Random.Range(purpleIndex + 1, chipAwardList.Count - 1);
            chipAwardList.Reverse(purpleIndex, Mathf.Clamp(randomBandIndex, 0, chipAwardList.Count - purpleIndex));
        }

        beginInstantiateChipGameObject(chipAwardList, (chipAwardGoList) =>
        {
            GameSystem.Instance.GameBaseController.StartCoroutine(showAwardChip(chipAwardGoList));
        });
    }
    void playEffectOnReceiveChipBuy()
    {
        if (_effctTitleGo != null)
        {
            DestroyImmediate(_effctTitleGo);
        }
        // Parented beside the grid with fixed local position and scale; its render queue is set
        // one step above the title transform.
        _effctTitleGo = Instantiate(GetEffectTitle()) as GameObject;
		_effctTitleGo.transform.parent = GridBuyResult.transform.parent;
        _effctTitleGo.transform.localPosition = new Vector3(-60,282, 0);
        _effctTitleGo.transform.localScale = new Vector3(500,500,500);
        _effctTitleGo.transform.localRotation = Quaternion.identity;

        var render = _effctTitleGo.GetComponent<RenderQueueManager>();
		render.TransTarget = _transTitle;
        render.RenderQueueOffset = 1;
        _transTitle.gameObject.SetActive(false);
        _transTitle.gameObject.SetActive(true);
        var effect = _effctTitleGo.GetComponent<EffectController>();
        effect.IsAutoDestroy = true;
        effect.DestroyTime = EffectDestroyTime;
        effect.IsPlayOnStart = true;
        effect.Play();
    }
    void beginInstantiateChipGameObject(List<ChipAwardInfo> chipAwardList, Action<List<ChipAwardInfo>> onInstantiateComplete)
    {
        var chipBuyAwardList = new List<ChipAwardInfo>();

        // The cell prefab is looked up on the grid. Each cell gets its own ChipAwardInfo component
        // copied from the input entry, so the reveal coroutines can find child transforms from it.
        var chipContainerIcon = GridBuyResult.GetGameParam("ChipContainerIcon");

        for (int i = 0; i < chipAwardList.Count; i++)
        {
            var awardItem = chipAwardList[i];
            var awardContainerGo = Instantiate(chipContainerIcon) as GameObject;
            awardContainerGo.transform.parent = GridBuyResult.transform;
            awardContainerGo.transform.localPosition = Vector3.zero;
            awardContainerGo.transform.localRotation = Quaternion.identity;
            awardContainerGo.transform.localScale = Vector3.one;

            var chipInfo = awardContainerGo.AddComponent<ChipAwardInfo>();
            chipInfo.ChipID = awardItem.ChipID;
            chipInfo.ChipIcon = awardItem.ChipIcon;
            chipInfo.ChipFrameIcon = awardItem.ChipFrameIcon;
            chipBuyAwardList.Add(chipInfo);
            awardContainerGo.transform.Find("transChipAward/BianKuang").GetComponent<UISprite>().spriteName = awardItem.ChipFrameIcon;
            awardContainerGo.transform.Find("transChipAward/Label").gameObject.SetActive(false);
            awardContainerGo.transform.Find("transChipAward/Bg").GetComponent<UISprite>().spriteName = awardItem.ChipIcon;

            var chipTmpl = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == awardItem.ChipID);
            var LblChipAwardName = awardContainerGo.transform.Find("transChipAward/LblChipName").GetComponent<UILabel>();

            if (chipTmpl != null)
            {
                LblChipAwardName.gameObject.SetActive(true);
                LblChipAwardName.text = chipTmpl.name.Translate();
            }
            else
            {
                LblChipAwardName.gameObject.SetActive(false);
            }


            // The frame-appear object is placed 5 render-queue steps above the background texture;
            // the reveal effect later uses 6, so it draws above the frame.
            var renderQueueTrans = awardContainerGo.transform.Find("biankuangchuxian");
            renderQueueTrans.gameObject.SetActive(true);
            var render = renderQueueTrans.GetComponent<RenderQueueManager>();
            render.TransTarget = _texture.transform;
            render.RenderQueueOffset = 5;
        }

        // The completion callback runs only after the grid has finished repositioning, and it is
        // cleared after it runs so it fires at most once.
        GridBuyResult.BeginReposition(() =>
        {
            if (onInstantiateComplete != null)
            {
                onInstantiateComplete.Execute(chipBuyAwardList);
                onInstantiateComplete = null;
            }
        }
        );
    }

    public virtual void updateChipAwardUI()
    {

    }

    /// <summary>
    /// After 1.7 seconds a single award is revealed alone. Otherwise cells are revealed in waves
    /// from the outside in: indices 0, 1, 8 and 9, then 2, 3, 6 and 7 after 1.1 seconds, then 4 and
    /// 5 after another 0.5 seconds. The multi branch therefore needs at least ten entries.
    /// </summary>
    IEnumerator showAwardChip(List<ChipAwardInfo> chipAwardList)
    {
        yield return new WaitForSeconds(1.7f);
        if (chipAwardList.Count == 1)
        {
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[0]));
        }
        else
        {
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[0]));
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[1]));
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[8]));
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[9]));
            yield return new WaitForSeconds(1.1f);
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[2]));
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[3]));
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[6]));
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[7]));
            yield return new WaitForSeconds(0.5f);
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[4]));
            GameSystem.Instance.GameBaseController.StartCoroutine(beginShowChipAward(chipAwardList[5]));
        }
    }


    /// <summary>
    /// Plays the frame sweep effect for 0.8 seconds, then hides the effect's parent and shows the
    /// chip cell. The quality glow is turned on only when isShowEffect is true for the chip.
    /// </summary>
    IEnumerator beginShowChipAward(ChipAwardInfo go)
    {
        var bianKuangLiuGuang = go.transform.Find("biankuangchuxian/Effect/liuguang");
        bianKuangLiuGuang.gameObject.SetActive(true);
        var BgEffect = go.transform.Find("biankuangchuxian/Effect").GetComponent<EffectController>();
        var render = BgEffect.gameObject.GetComponent<RenderQueueManager>();
        render.TransTarget = _texture.transform;
        render.RenderQueueOffset = 6;

        if (BgEffect != null)
        {
            BgEffect.gameObject.SetActive(true);
            BgEffect.Play();
        }
        yield return new WaitForSeconds(0.8f);
        BgEffect.transform.parent.gameObject.SetActive(false);
        go.transform.Find("transChipAward").gameObject.SetActive(true);
        bool isShow = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.isShowEffect(go.ChipID);
        var transBianKuang = go.transform.Find("transChipAward/pinzhi");
        if (isShow)
        {
            transBianKuang.gameObject.SetActive(true);
            var effectFaGuang = transBianKuang.GetComponent<EffectController>();
            if (effectFaGuang != null)
            {
                effectFaGuang.IsPlayOnStart = true;
                effectFaGuang.Play();
            }
        }
        else
        {
            transBianKuang.gameObject.SetActive(false);
        }
    }

    public virtual void OnBtnCloseBuyResultWindow()
    {
        // Clearing the callback first stops info changes from refreshing a window that is closing.
        // Stopping coroutines stops any reveal still in progress.
        GameSystem.Instance.PlayerInfo.PlayerBuyChipCoreInfo.OnChipBuyInfoChange = null;
        GameSystem.Instance.GameBaseController.StopAllCoroutines();
        gameObject.SetActive(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.UIchipCoreBuy.SetWindowActive(true);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.UIchipCoreBuy.UpdateUI();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.DestroyChipBuyResultUI();
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.BeginGuideToCloseWindow != null)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.BeginGuideToCloseWindow.Execute();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.BeginGuideToCloseWindow = null;
        }

    }
}
