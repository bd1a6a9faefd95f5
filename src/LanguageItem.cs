/*
 * One selectable row in a language list. Init resolves the row's label and mark and shows the
 * template's name, and a click hands this row to the settings window controller.
 */
using Net.Model;

using UnityEngine;

public class LanguageItem : MonoBehaviour
{
    [HideInInspector]
    public t_language_templete LanguageTemplate;
    private UILabel _lblName;
    private Transform _spriteMark; //在说当前服务器 时可以在右下角显示一个符号

    public void Init()
    {
        _spriteMark = transform.Find("SpriteMark");
        _lblName = transform.Find("LblLanguage").GetComponent<UILabel>();
        this.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // With no template assigned, or no setting language returned, the label text and the
        // mark's active state stay as they are in the prefab.
        if (LanguageTemplate != null)
        {
            _lblName.text = LanguageTemplate.name;

            var languageTemp = GameSystem.Instance.ResourseManager.LanguageService.GetUserSettingLanguage();
            if (languageTemp != null)
            {
                // The mark is shown only when the user's setting language is this row's own
                // template; every other row hides it.
                if (languageTemp == LanguageTemplate)//选中服务器时
                {
                    //设置该项选中
                    _spriteMark.gameObject.SetActive(true);
                }
                else
                {
                    _spriteMark.gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnClick()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SettingWindowController.OnSelectLanguage(this);
    }
}
