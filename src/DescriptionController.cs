/*
 * Drives a title-and-text window. InitUI must run first: it finds the title label, body label, OK
 * button and scroll view under Window, blanks both labels and binds OK to CloseWindow. ShowWindow
 * fills the labels and shows the object; CloseWindow only hides it.
 */
using UnityEngine;

public class DescriptionController : MonoBehaviour
{
    private UILabel _lblTitle;
    private UILabel _lblContent;
    private UIButton _btnOk;
    private UIScrollView _svContent;

	// Use this for initialization
	public void InitUI () 
    {
        _lblTitle = transform.Find("Window/LblTitle").GetComponent<UILabel>();
        _lblContent = transform.Find("Window/ScrollView/Label").GetComponent<UILabel>();
        _btnOk = transform.Find("Window/BtnOK").GetComponent<UIButton>();
        _svContent = transform.Find("Window/ScrollView").GetComponent<UIScrollView>();

        _lblTitle.text = string.Empty;
        _lblContent.text = string.Empty;

        EventDelegate.Set(_btnOk.onClick, CloseWindow);
	}

    public void ShowWindow(string title, string content)
    {
        _lblTitle.text = title;
        _lblContent.text = content;
        this.gameObject.SetActive(true);
        // Runs after SetActive(true), so the scroll view is reset while active and already holding
        // the new text.
        _svContent.BeginResetUIScrollViewPosition();
    }

    public void CloseWindow()
    {
        this.gameObject.SetActive(false);
    }

}
