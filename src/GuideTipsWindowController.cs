/*
 * Provides the tutorial prompt window. InitUI must run first: it finds the buttons, the label and
 * the tip transforms, attaches a CursorLockController to the highlight child, and wires every
 * button to a handler that runs its stored callback once. Each Show method activates the window,
 * chooses which buttons are visible, hides the cursor, sets the text, and stores only the
 * callbacks for its visible buttons. CloseTipsWindow just deactivates the object.
 */
using System;
using UnityEngine;
/// <summary>
/// 教学关卡中，专用的提示框：通过本组件，可以加载不同样式的提示框，满足教学提示需要。
/// </summary>
public class GuideTipsWindowController : MonoBehaviour 
{
	/// <summary>
	/// Each callback runs at most once: the button handler clears it when clicked, so a second
	/// click does nothing until a Show method sets it again.
	/// </summary>
	System.Action OnBtnContinue;
	System.Action OnBtnSkip;
	System.Action OnBtnContinueOnly;
	System.Action OnBtnOk;
	
	/// <summary>
	/// These fields are public, but InitUI overwrites them from the child hierarchy, so values
	/// assigned in the inspector are replaced.
	/// </summary>
	public UIButton BtnContinue;
	public UIButton BtnSkip;
	public UIButton BtnContinueOnly;
	public UIButton BtnOK;	

	UILabel _lblContent;
	Transform _transTipsWindow;
	Transform _transTips;
	Transform _transCursor;

    CursorLockController _cursorLockController;
    public CursorLockController CursorLockController
    {
        get
        {
            return _cursorLockController;
        }
    }

	public void InitUI()
	{
		transform.localPosition = Vector3.zero;
		transform.Find("Window").localPosition = Vector3.zero;
		_transTipsWindow = transform.Find("Window/TransTipsWindow");


		BtnSkip = transform.Find("Window/TransTipsWindow/Btn/BtnGoto/Image Button").GetComponent<UIButton>();
		BtnContinue = transform.Find("Window/TransTipsWindow/Btn/BtnNext/Image Button").GetComponent<UIButton>();
		BtnContinueOnly = transform.Find("Window/TransTipsWindow/Btn/BtnContinue/Image Button").GetComponent<UIButton>();
		BtnOK = transform.Find("Window/TransTipsWindow/Btn/BtnOK/Image Button").GetComponent<UIButton>();

		_lblContent = transform.Find("Window/TransTipsWindow/LabelDes").GetComponent<UILabel>();
		_transTips = transform.Find("Window/TransTipsWindow/Tip");
		_transCursor = transform.Find("Window/HihtLight/Cursor");


        // The cursor lock component is created on the highlight child here and exposed through the
        // CursorLockController property.
        _cursorLockController = transform.Find("Window/HihtLight").gameObject.AddComponent<CursorLockController>();
        _cursorLockController.InitUI();

		// The callback is copied and its field cleared before it runs. A continue callback that
		// opens another yes/no prompt therefore keeps the new continue callback that prompt sets.
		EventDelegate.Set(BtnContinue.onClick, () =>
            {
                if (null != OnBtnContinue)
			    {
                    System.Action onContinue = OnBtnContinue;
                    OnBtnContinue = null;
                    onContinue.Execute();
			    }
            });

		// Here the field is cleared after the callback returns, so a skip callback stored by that
		// same callback is dropped.
		EventDelegate.Set(BtnSkip.onClick, () =>
            {
                if (null != OnBtnSkip)
                {
                    OnBtnSkip.Execute();
                    OnBtnSkip = null;
                }

            });
		EventDelegate.Set(BtnContinueOnly.onClick, () =>
            {
                if (null != OnBtnContinueOnly)
                {
                    OnBtnContinueOnly.Execute();
                    OnBtnContinueOnly = null;
                }
            });

        EventDelegate.Set(BtnOK.onClick, () =>
            {
                if (null != OnBtnOk)
                {
                    OnBtnOk.Execute();
                    OnBtnOk = null;
                }
            });


        BtnContinue.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        BtnSkip.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        BtnContinueOnly.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        BtnOK.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
	}



	/// <summary>
	/// Continue and skip are made visible, while the other two buttons and the tip transform are
	/// hidden. Callbacks for the hidden buttons are left as they were.
	/// </summary>
	public void ShowYesNoTipsWindow(string content,System.Action _onBtnContinue,System.Action _OnBtnSkip)
	{
		this.gameObject.SetActive(true);
		_transTips.gameObject.SetActive(false);
		_transTipsWindow.gameObject.SetActive(true);
		BtnContinue.gameObject.SetActive(true);
		BtnSkip.gameObject.SetActive(true);
		BtnOK.gameObject.SetActive(false);
		BtnContinueOnly.gameObject.SetActive(false);

		_transCursor.gameObject.SetActive(false);
		_lblContent.text = content;     
		OnBtnContinue = _onBtnContinue;
		OnBtnSkip = _OnBtnSkip;
	}


	/// <summary>
	/// The parameter has the same name as the field, so the assignment needs the this qualifier.
	/// </summary>
	public void ShowYesTipsWindow(string content, System.Action OnBtnContinueOnly)
	{
		this.gameObject.SetActive(true);
		_transTips.gameObject.SetActive(false);
		_transTipsWindow.gameObject.SetActive(true);
		BtnContinue.gameObject.SetActive(false);
		BtnSkip.gameObject.SetActive(false);
		BtnOK.gameObject.SetActive(false);
		BtnContinueOnly.gameObject.SetActive(true);

		_transCursor.gameObject.SetActive(false);
		_lblContent.text = content;     
		this.OnBtnContinueOnly = OnBtnContinueOnly;
	}	

	public void ShowOkTipsWindow(string content,System.Action _onBtnOk)
	{
		this.gameObject.SetActive(true);
		_transTips.gameObject.SetActive(false);
		_transTipsWindow.gameObject.SetActive(true);
		BtnContinue.gameObject.SetActive(false);
		BtnSkip.gameObject.SetActive(false);
		BtnOK.gameObject.SetActive(true);
		BtnContinueOnly.gameObject.SetActive(false);

		_transCursor.gameObject.SetActive(false);
		_lblContent.text = content; 	
		OnBtnOk = _onBtnOk;
	}	

	/// <summary>
	/// Sets no callbacks and shows no buttons, so the player cannot dismiss this prompt.
	/// CloseTipsWindow or another Show call has to replace it.
	/// </summary>
	public void ShowNOButtonTipsWindow(string content)
	{
		this.gameObject.SetActive(true);
		_transTips.gameObject.SetActive(false);
		_transTipsWindow.gameObject.SetActive(true);
		BtnContinue.gameObject.SetActive(false);
		BtnSkip.gameObject.SetActive(false);
		BtnOK.gameObject.SetActive(false);
		BtnContinueOnly.gameObject.SetActive(false);

		_transCursor.gameObject.SetActive(false);
		_lblContent.text = content;     
	}	

	/// <summary>
	/// Works like the yes/no prompt, but turns the tip transform back on after ShowYesNoTipsWindow
	/// has hidden it.
	/// </summary>
	public void ShowTipsOnGoingBattleTeaching(string content,System.Action _onBtnContinue,System.Action _OnBtnSkip)
	{
		
		ShowYesNoTipsWindow(content,_onBtnContinue,_OnBtnSkip);
		_transTips.gameObject.SetActive(true);
		_transCursor.gameObject.SetActive(false);
	}

	/// <summary>
	/// Toggles only the inner window. The root object, the cursor highlight and the stored
	/// callbacks stay as they are.
	/// </summary>
	public void SetTipsWindowActive(bool isActive)
    {
        _transTipsWindow.gameObject.SetActive(isActive);
    }

	//关闭当前提示框
	public void CloseTipsWindow()
	{
		// Stored callbacks are kept, but each Show call sets the ones for its own buttons again.
		this.gameObject.SetActive(false);
	}
}
