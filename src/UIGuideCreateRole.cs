/*
 * Drives the role creation window. InitUI hides the window, caches the name input and two buttons,
 * and wires them to the OnRandomName and OnCreateRole delegates, and UpdateUIInputName writes a
 * name into the input.
 */
using System;
using UnityEngine;

public class UIGuideCreateRole : UIGuideBase
{
    public Action<String> OnCreateRole;
    public Action OnRandomName;

    private UIInput _inputName;

    private UIButton _btnRandom;
    private UIButton _btnCreateRole;

    public override void InitUI()
    {
        base.InitUI();

        gameObject.SetActive(false);

        _inputName = transform.Find("Window/Input").GetComponent<UIInput>();
        _inputName.transform.Find("LabelInput").GetComponent<UILabel>().text = "Create_tip".Translate();
        _btnRandom = transform.Find("Window/BtnRandom").GetComponent<UIButton>();
        _btnCreateRole = transform.Find("Window/BtnCreate").GetComponent<UIButton>();

         EventDelegate.Set(_btnRandom.onClick, () =>
         {
             OnRandomName();
         });

         EventDelegate.Set(_btnCreateRole.onClick, () =>
         {
             // Passes the input's current text. Both delegates must be assigned before a click or
             // BeginGuide, since invoking a null Action throws.
             OnCreateRole(_inputName.value);
         });
    }

    public override void BeginGuide()
    {
        base.BeginGuide();
        OnRandomName();
    }

    public void UpdateUIInputName(String _name)
    {
        _inputName.value = _name;
    }
}
