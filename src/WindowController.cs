/*
 * Shows modal dialogs one at a time. Each ShowDialog call queues a task, and the task at the head
 * runs at once: it clones the template for the requested button set, attaches its controller and
 * gives it a rising depth index. When the dialog finishes, its callback removes it from the open
 * list, drops the cover, runs the caller's handler, then dequeues and starts the next task. Back
 * handling goes to the open dialog with the highest depth, and ClearAllDialog destroys open
 * windows and advances the queue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

public class WindowController : MonoBehaviour
{
    /// <summary>
    /// Template objects under this transform, found in Start; the clones made from them are what
    /// get shown and destroyed.
    /// </summary>
    private GameObject _OKWindowPref;
    private GameObject _OKCancelWindowPref;
    private GameObject _YesWindowPref;
    private GameObject _YesNoWindowPref;
    private GameObject _closeWindowPref;
    private GameObject _upgradeTipPref;
    private GameObject _YesNoToggleWindowPref;
    /// <summary>
    /// Grows by one for every dialog that gets a window and is never lowered. It becomes that
    /// dialog's depth, so the third window gets depth 3 and its widgets use 30 and up in the dialog
    /// controllers.
    /// </summary>
    private int _curDialogWindowIndex;
    /// <summary>
    /// Dialogs whose window exists and whose callback has not yet run; GoBack, IsCanGoBack and
    /// ClearAllDialog work on this list.
    /// </summary>
    private List<IDialogWindow> _dlgWindowList = new List<IDialogWindow>();
    /// <summary>
    /// The task at the head of the queue is the dialog currently showing. It is dequeued when that
    /// dialog completes or ClearAllDialog destroys it, and then the next task runs.
    /// </summary>
    private Queue<Action> _showDlgWindowTaskList = new Queue<Action>(); //保证窗口是逐个弹出来

    private void Start()
    {
        _OKWindowPref = transform.Find("OKWindowController").gameObject;
        _OKCancelWindowPref = transform.Find("OKCancelWindowController").gameObject;
        _YesWindowPref = transform.Find("YesWindowController").gameObject;
        _YesNoWindowPref = transform.Find("YesNoWindowController").gameObject;
        _closeWindowPref = transform.Find("CloseWindowController").gameObject;
        _upgradeTipPref = transform.Find("SkillUpgradeTipController").gameObject;
        _YesNoToggleWindowPref = transform.Find("YesNoToggleWindowController").gameObject;

        // The level-up icon sprite is picked once, at Start, from the saved language type; a later
        // change of the setting does not touch it here.
        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.LanguageType == 6)
        {
            _upgradeTipPref.transform.Find("Window/LevelUpIcon").GetComponent<UISprite>().spriteName = "LevelUp";
        }
        else
        {
            _upgradeTipPref.transform.Find("Window/LevelUpIcon").GetComponent<UISprite>().spriteName = "LevelUp_English";
        }
    }

    //通过错误ID来查找文字ID，调试时没有文字ID可以直接显示错误ID
    public void ShowDialogByErrorTemplateID(int worldResultCode, DialogButtons buttons, Action<DialogResult> onComplete, bool isCover = true)
    {
        string msg = string.Empty;
        t_error_code_templete errorCode = GameSystem.Instance.ResourseManager.BaseData.t_error_code_templete_List.Find(p => p.id == worldResultCode);
        if (errorCode != null)
        {
            string wordID = errorCode.word_id;
            msg = GameSystem.Instance.ResourseManager.GetGameWordValue(wordID);
        }
        else
        {
            msg = worldResultCode.ToString();
        }
        ShowDialog(msg, string.Empty, buttons, onComplete, isCover);
    }

    public void ShowDialogByWordID(int worldResultCode, DialogButtons buttons, Action<DialogResult> onComplete = null, bool isCover = true)
    {
        // The code must be present in the table; unlike ShowDialogByErrorTemplateID, there is no
        // fallback to the raw number.
        string content = GameSystem.Instance.ResourseManager.BaseData.t_error_code_templete_List.Find(p => p.id == worldResultCode).word_id.Translate();
        ShowDialog(content, string.Empty, buttons, onComplete, isCover);
    }

    public void ShowDialog(int worldResultCode, string[] args, DialogButtons buttons, Action<DialogResult> onComplete, bool isCover = true)
    {
        string content = GameSystem.Instance.ResourseManager.BaseData.t_error_code_templete_List.Find(p => p.id == worldResultCode).word_id.Translate();
        // The translated text is a format string whose placeholders are filled from args in order,
        // {0} with args[0] and so on.
        content = string.Format(content, args);
        ShowDialog(content, string.Empty, buttons, onComplete, isCover);
    }

    public void ShowDialog<T>(T content, DialogButtons buttons = DialogButtons.OK, Action<DialogResult> onComplete = null, bool isCover = true)
    {
        ShowDialog(content, string.Empty, buttons, onComplete, isCover);
    }

    public void ShowDialog<T>(T content, string title, DialogButtons buttons, Action<DialogResult> onComplete, bool isCover = true)
    {
        // A new delegate is made per call, so the Peek comparison below identifies this call's own
        // task.
        Action addDialogToGlobelManager = () =>
        {
            this.showDialog(content, title, buttons, onComplete, isCover);
        };
        _showDlgWindowTaskList.Enqueue(addDialogToGlobelManager);
        Action top = _showDlgWindowTaskList.Peek();
        // Runs now only when the queue was empty before this call; otherwise the task waits until
        // every earlier dialog completes. A ShowDialog made inside another dialog's handler waits
        // too, because that dialog's task is dequeued only after its handler returns.
        if (top == addDialogToGlobelManager)
        {
            addDialogToGlobelManager();
        }
    }

    private IDialogWindow showDialog<T>(T content, string title, DialogButtons buttons, Action<DialogResult> onComplete, bool isCover = true)
    {
        IDialogWindow _diglogWindow = null;
        // Each case plays a prompt sound and clones a template; the UpgradeTip window also gets
        // Init with the content text. An unlisted button value leaves no window and is handled in
        // the else branch.
        switch (buttons)
        {
            case DialogButtons.OK:
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.Prompt2);
                _diglogWindow = (Instantiate(_OKWindowPref) as GameObject).AddComponent<OKWindowController>();
                break;

            case DialogButtons.OKCancel:
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.Prompt1);
                _diglogWindow = (Instantiate(_OKCancelWindowPref) as GameObject).AddComponent<OKCancelController>();
                break;

            case DialogButtons.Yes:
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.Prompt2);
                _diglogWindow = (Instantiate(_YesWindowPref) as GameObject).AddComponent<YesWindowController>();
                break;

            case DialogButtons.YesNo:
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.Prompt1);
                _diglogWindow = (Instantiate(_YesNoWindowPref) as GameObject).AddComponent<YesNoWindowController>();
                break;

            case DialogButtons.Close:
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.Prompt2);
                _diglogWindow = (Instantiate(_closeWindowPref) as GameObject).AddComponent<CloseWindowController>();
                break;

            case DialogButtons.UpgradeTip:
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.LevelUp);
                UpgradeTipsController upgradeTip = (Instantiate(_upgradeTipPref) as GameObject).AddComponent<UpgradeTipsController>();
                upgradeTip.Init(content.ToString());
                _diglogWindow = upgradeTip;
                break;
            case DialogButtons.YesNoToggle:
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.Prompt1);
                _diglogWindow = (Instantiate(_YesNoToggleWindowPref) as GameObject).AddComponent<YesNoToggleController>();
                break;
            default:
                break;
        }

        if (_diglogWindow != null)
        {
            GameObject dialogObj = (_diglogWindow as MonoBehaviour).gameObject;
            dialogObj.SetActive(true);
            dialogObj.transform.parent = this.transform;
            dialogObj.transform.localPosition = Vector3.zero;
            dialogObj.transform.localScale = Vector3.one;
            dialogObj.transform.localRotation = Quaternion.identity;

            // The cover follows the dialog being shown; the completion callback turns it off
            // again.
            SetDialogCoverState(isCover);
            _curDialogWindowIndex++;
            _dlgWindowList.Add(_diglogWindow);
            _diglogWindow.ShowDialog<T>(content, title, _curDialogWindowIndex, (result) =>
            {
                _dlgWindowList.Remove(_diglogWindow);
                SetDialogCoverState(false);
                if (onComplete != null)
                {
                    // A throwing handler is only logged, so the queue still advances and later
                    // dialogs still show.
                    try
                    {
                        onComplete(result);
                    }
                    catch (Exception ex)
                    {
                        Logger.Log(ex.Message);
                    }
                }
                // This removes the dialog's own task, which stayed at the head while the dialog
                // was open.
                _showDlgWindowTaskList.Dequeue();
                if (_showDlgWindowTaskList.Count > 0)
                {
                    Action top = _showDlgWindowTaskList.Peek();
                    top();
                }
            });
        }
        else
        {
            // Without a window the handler gets DialogResult.None straight away and the queue
            // moves on, so an unknown button type cannot block later dialogs.
            if (onComplete != null)
            {
                try
                {
                    onComplete(DialogResult.None);
                }
                catch (Exception ex)
                {
                    Logger.Log(ex.Message);
                }
            }
            _showDlgWindowTaskList.Dequeue();
            if (_showDlgWindowTaskList.Count > 0)
            {
                Action top = _showDlgWindowTaskList.Peek();
                top();
            }
        }
        return _diglogWindow;
    }

    public bool GoBack()
    {
        if (_dlgWindowList.Count > 0)
        {
            // The comparer ranks larger Depth first, so the most recently shown open dialog
            // handles back.
            IDialogWindow topDialog = _dlgWindowList.OrderByCustom((x, y) => { return y.Depth.CompareTo(x.Depth); }).FirstOrDefault();
            return topDialog.GoBack();
        }
        return false;
    }

    public bool IsCanGoBack
    {
        get
        {
            if (_dlgWindowList.Count > 0)
            {
                IDialogWindow topDialog = _dlgWindowList.OrderByCustom((x, y) => { return y.Depth.CompareTo(x.Depth); }).FirstOrDefault();
                return topDialog.IsCanGoBack;
            }
            return false;
        }
    }

    public void SetDialogCoverState(bool isCover)
    {
        if (collider)
        {
            collider.enabled = isCover;
        }
    }

    public int CurDialogWindowCount
    {
        get
        {
            return _dlgWindowList.Count;
        }
    }

    public void BackAllDialog()
    {
        // Each successful back runs that dialog's callback, which starts the next queued dialog at
        // once and adds it to the list, so queued dialogs are backed out too. The loop stops at
        // the first dialog whose GoBack returns false.
        while (this.IsCanGoBack)
        {
            if (!this.GoBack())
            {
                break;
            }
        }
    }

    //清除所有dialog窗口
    public void ClearAllDialog()
    {
        // This destroys the windows without calling their callbacks. The open dialog's task is
        // dequeued so the next queued dialog still shows.
        Logger.Log("begin Destroy globel Window");
        if (_dlgWindowList != null)
        {
            // Read before the list is cleared: the head task belongs to an open dialog only if one
            // was open, so with no open dialog no task is dequeued.
            bool hadOpenDialog = _dlgWindowList.Count > 0;
            foreach (IDialogWindow dialog in _dlgWindowList)
            {
                MonoBehaviour dialogMonobehaviour = dialog as MonoBehaviour;
                if (dialogMonobehaviour)
                {
                    Logger.Log("Destroy Window:" + dialogMonobehaviour.gameObject);
                    Destroy(dialogMonobehaviour.gameObject);
                }
            }
            _dlgWindowList.Clear();
            if (hadOpenDialog && _showDlgWindowTaskList.Count > 0)
            {
                SetDialogCoverState(false);
                // The destroyed dialog's task is removed and the next one runs, in place of the
                // completion callback that destruction skips.
                _showDlgWindowTaskList.Dequeue();
                if (_showDlgWindowTaskList.Count > 0)
                {
                    Action top = _showDlgWindowTaskList.Peek();
                    top();
                }
            }
        }
    }
}
