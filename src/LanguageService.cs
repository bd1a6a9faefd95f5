/*
 * Chooses and loads the localisation data used by the Localization class. BeginInitLanguage casts
 * the user's saved LanguageType to SystemLanguage, finds the t_language_templete whose id equals
 * that integer, and falls back to English. SetDefaultLanguage then finds the template's res_id in
 * the local resource list, loads that asset bundle, passes its TextAsset to Localization and saves
 * the language id. InitLocalization is a separate path that uses a list in Resources mapping
 * language numbers to file names, and it installs a fallback that returns the key itself.
 */
using DAO;
using Net.Model;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class LanguageService
{
    public LanguageService()
    {
    }

    public void BeginInitLanguage(Action<bool> onComplete)
    {
        SystemLanguage language = (SystemLanguage)GameSystem.Instance.UserSettingManager.UserSettingInfo.LanguageType;
        // If BaseData is not loaded, GetLanguageTemplate returns null, so the English retry also
        // returns null and onComplete(false) follows.
        t_language_templete tLanguageTempleteInitValue = GameSystem.Instance.ResourseManager.LanguageService.GetLanguageTemplate(language);
        if (tLanguageTempleteInitValue == null)
        {
            tLanguageTempleteInitValue = GameSystem.Instance.ResourseManager.LanguageService.GetLanguageTemplate(SystemLanguage.English);
        }
        if (tLanguageTempleteInitValue != null)
        {
            Logger.Log("begin set language:" + tLanguageTempleteInitValue.id.ToString() + " " + tLanguageTempleteInitValue.res_id + "  " + tLanguageTempleteInitValue.name);
            this.SetDefaultLanguage(tLanguageTempleteInitValue, onComplete);
        }
        else
        {
            onComplete(false);
        }
    }

    /// <summary>
    /// The same id 6 is checked in SetDefaultLanguage and looked up by
    /// InitFontTextureSizeByChinese.
    /// </summary>
    public int GetDefaultLanguageID()
    {
        return 6;
    }

    public t_language_templete GetUserSettingLanguage()
    {
        SystemLanguage language = (SystemLanguage)GameSystem.Instance.UserSettingManager.UserSettingInfo.LanguageType;
        t_language_templete langTemplete = this.GetLanguageTemplate(language);
        return langTemplete;
    }

    /// <summary>
    /// Loads the text of the language template with id 6 and passes it to setNGUIText. No caller is
    /// told the outcome. Exceptions thrown synchronously inside the list callback are logged, and a
    /// failed bundle load is silently ignored.
    /// </summary>
    private void InitFontTextureSizeByChinese()
    {
        GameSystem.Instance.ResourseManager.LoadLocalResourceList(delegate (bool isLoadLocalResourceListSuccess, string loadLocalErrorText, List<ResourseItemInfo> localResourceList)
        {
            try
            {
                if (isLoadLocalResourceListSuccess)
                {
                    t_language_templete langTemplete = GameSystem.Instance.ResourseManager.BaseData.t_language_templete_List.Find((t_language_templete p) => p.id == 6);
                    ResourseItemInfo langItem = localResourceList.Find((ResourseItemInfo p) => p.ResourceID == langTemplete.res_id);
                    GameSystem.Instance.ResourseManager.WWWService.LoadAssetBundle(langItem, delegate (bool isSuccess, string error, AssetBundle assetBundle)
                    {
                        if (isSuccess)
                        {
                            TextAsset assetTextLan = assetBundle.mainAsset as TextAsset;
                            this.setNGUIText(assetTextLan.text);
                            // Unload(true) also releases objects loaded from the bundle, so the
                            // text has to be used before this call.
                            assetBundle.Unload(true);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        });
    }

    private void setNGUIText(string languageText)
    {
    }

    /// <summary>
    /// Every branch ends in onComplate.Execute with true or false. Exceptions raised inside the
    /// try, including those thrown synchronously by the bundle callback, are logged and reported as
    /// false.
    /// </summary>
    public void SetDefaultLanguage(t_language_templete langItem, Action<bool> onComplate)
    {
        GameSystem.Instance.ResourseManager.LoadLocalResourceList(delegate (bool isLoadLocalResourceListSuccess, string loadLocalErrorText, List<ResourseItemInfo> localResourceList)
        {
            try
            {
                if (isLoadLocalResourceListSuccess)
                {
                    // Links the template to a resource by comparing res_id with ResourceID. The
                    // bundle's main asset is expected to be a TextAsset.
                    ResourseItemInfo resourceItem = localResourceList.Find((ResourseItemInfo p) => p.ResourceID == langItem.res_id);
                    GameSystem.Instance.ResourseManager.WWWService.LoadAssetBundle(resourceItem, delegate (bool isSuccess, string error, AssetBundle assetBundle)
                    {
                        if (isSuccess)
                        {
                            TextAsset assetTextLan = assetBundle.mainAsset as TextAsset;
                            Localization.Load(assetTextLan);
                            // The language id is saved only after Localization has loaded the
                            // text, so a failed bundle load leaves the saved setting unchanged.
                            GameSystem.Instance.UserSettingManager.SaveLanguage(langItem.id);
                            // For id 6, the loaded text goes straight to setNGUIText. Any other
                            // language triggers a second, independent load of the id-6 bundle
                            // through InitFontTextureSizeByChinese.
                            if (langItem.id == 6)
                            {
                                this.setNGUIText(assetTextLan.text);
                            }
                            else
                            {
                                this.InitFontTextureSizeByChinese();
                            }
                            assetBundle.Unload(true);
                            onComplate.Execute(true);
                        }
                        else
                        {
                            Logger.LogError("语言资源读取失败:" + error);
                            onComplate.Execute(false);
                        }
                    });
                }
                else
                {
                    Logger.LogError("加载资源列表失败！");
                    onComplate.Execute(false);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                onComplate.Execute(false);
            }
        });
    }

    public t_language_templete GetLanguageTemplate(SystemLanguage language)
    {
        t_language_templete result = null;
        if (GameSystem.Instance.ResourseManager.BaseData != null)
        {
            t_language_templete[] t_language_templete_List = GameSystem.Instance.ResourseManager.BaseData.t_language_templete_List;
            // Compares each template id with the enum's integer value.
            result = t_language_templete_List.Find((t_language_templete p) => p.id == (int)language);
        }
        return result;
    }

    public string GetLanguageString(string key)
    {
        string result = Localization.Get(key);
        return result;
    }

    public void InitLocalization()
    {
        UnityEngine.Object @object = Resources.Load("LanguageData/Lan_LanguageList");
        if (@object)
        {
            string text = (@object as TextAsset).text;
            // The text string has already been read, so the asset can be released before parsing.
            Resources.UnloadAsset(@object);
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            StringReader stringReader = new StringReader(text);
            // Each line is "key=value". Lines that do not split into exactly two parts are
            // skipped, and for a duplicate key the first line wins. For example, "x=Lan_A" adds
            // key "x" with value "Lan_A", while "a=b=c" is ignored.
            while (stringReader.Peek() != -1)
            {
                string text2 = stringReader.ReadLine();
                string[] array = text2.Split(new char[]
                {
                    '='
                });
                if (array.Length == 2 && !dictionary.ContainsKey(array[0]))
                {
                    dictionary.Add(array[0], array[1]);
                }
            }
            string text3 = string.Empty;
            SystemLanguage language = (SystemLanguage)GameSystem.Instance.UserSettingManager.UserSettingInfo.LanguageType;
            // Keys are the language's integer written as text. If the user's language has no line,
            // the entry under key "10" is used, and if neither exists no localisation file is
            // loaded.
            if (dictionary.ContainsKey(((int)language).ToString()))
            {
                text3 = dictionary[((int)language).ToString()];
            }
            else if (dictionary.ContainsKey(10.ToString()))
            {
                text3 = dictionary[10.ToString()];
            }
            if (!string.IsNullOrEmpty(text3))
            {
                UnityEngine.Object object2 = Resources.Load("LanguageData/" + text3);
                if (object2)
                {
                    Localization.Load((object2 as TextAsset));
                }
            }
        }
        else
        {
            Logger.LogError("InitLocalization failed:" + @object);
        }
        // Set on every path, including when the list asset is missing. The handler returns the
        // requested key unchanged.
        Localization.OnLocalizationGetFailed = new Func<string, string>(this.getLanguageStringOnLocalizationNotInited);
    }

    private string getLanguageStringOnLocalizationNotInited(string key)
    {
        string result = key;
        return result;
    }
}
