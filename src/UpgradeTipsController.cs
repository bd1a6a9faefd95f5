/*
 * Shows a level-up summary with the old and new level, oil before and after the gain, and a third
 * row for unlocks. That row names content unlocked by this level-up or, if there is none, content
 * that unlocks soon. ShowDialog stores the "prev|next" level string, the callback and a depth
 * raised by two. Init parses the same kind of string to compute the oil figures and must run
 * before Unity calls Start, which finds the widgets and calls UpdateDialogValue. Both unlock
 * checks read template tables and the player's tech unlock level, and pass their result to a
 * callback synchronously.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UpgradeTipsController : MonoBehaviour,IDialogWindow {
    #region 组件


    UISprite _tfLevelUp;
    UIGrid _contentGrid;
    Transform _levelTranform;
    Transform _oilTranform;
    Transform _transMathMode;
    UILabel _lblMatchModeName;
    UIButton _btnOk;

    #endregion

    int _depth;
    UISprite _spriteBG;
    UILabel _lblMatchModeTips;


    /// <summary>
    /// Oil before the level-up, as read by Init. It stays 0 if Init is never called.
    /// </summary>
    int _leftOil;

    /// <summary>
    /// Oil after adding the add_tili of each gained level, computed by Init.
    /// </summary>
    int _rightOil;

    Action<DialogResult> _onComplate;

    void Start() {
        _tfLevelUp=transform.Find("Window/LevelUpIcon").GetComponent<UISprite>();
        _contentGrid = transform.Find("Window/Grid").GetComponent<UIGrid>();
        _btnOk = transform.Find("Window/BtnOK").GetComponent<UIButton>();

        _levelTranform = _contentGrid.transform.Find("Level");
        _oilTranform = _contentGrid.transform.Find("Oil");
        _transMathMode = _contentGrid.transform.Find("MatchMode");

        _lblMatchModeTips = _transMathMode.Find("LabelName").GetComponent<UILabel>();
        _lblMatchModeName = _transMathMode.Find("LblMathModeContent").GetComponent<UILabel>();

        _spriteBG = transform.Find("Bg").GetComponent<UISprite>();

        EventDelegate.Set(_btnOk.onClick, onCloseClick);
        UpdateDialogValue();
    }

    /// <summary>
    /// Expects "prev|next". For "5|7" with 50 oil and add_tili of 10 for level 6 and 15 for level
    /// 7, _leftOil is 50 and _rightOil is 75. Levels with no template add nothing. A string without
    /// '|' or with non-numeric parts throws.
    /// </summary>
    public void Init(string content) {
        string[] arr = content.Split('|');
        int prpNum = Convert.ToInt32(arr[0]);
        int nextNum = Convert.ToInt32(arr[1]);


        // Only levels strictly above prev and up to next inclusive are included, matching the loop
        // below.
        var list = GameSystem.Instance.ResourseManager.BaseData.t_level_tili_templete_List.Where(p => p.level > prpNum && p.level <= nextNum).ToList();


        int num = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;

        _leftOil = num;

        for (int i = prpNum+1; i <=nextNum; i++) {
            var tili = list.Find(p => p.level == i);
            if (tili != null) {
                num += tili.add_tili;
            }
        }
        _rightOil = num;

    }

    void onCloseClick() {
        if (_onComplate!=null) {
            _onComplate(DialogResult.Close);
            _onComplate = null;
            Destroy(this.gameObject);
        }
    }

    string _dialogContent;
    public string DialogContent {
        get { return _dialogContent; }
    }
    string _dialogTitle;
    public string DialogTitle {
        get { return _dialogTitle; }
    }

    public int Depth {
        get { return _depth; }
    }

    /// <summary>
    /// The title argument is not stored, so DialogTitle stays null. Depth is raised by two; for
    /// example depth 1 gives _depth 3 and widget depths of 34 and 35.
    /// </summary>
    public void ShowDialog<T>(T dialogContent, string title, int depth, Action<DialogResult> onComplate) {
        this._dialogContent = dialogContent.ToString();
        this._onComplate = onComplate;
        this._depth = depth + 2;
    }

    public void UpdateDialogValue() {
        // Parses the "prev|next" string given to ShowDialog, which must hold both parts.
        int prpNum = Convert.ToInt32(_dialogContent.Split('|')[0]);
        int nextNum = Convert.ToInt32(_dialogContent.Split('|')[1]);


        _levelTranform.Find("LabelBeforeNum").GetComponent<UILabel>().text = prpNum.ToString();
        _levelTranform.Find("LabelAfterNum").GetComponent<UILabel>().text = nextNum.ToString();
        _oilTranform.Find("LabelAfterNum").GetComponent<UILabel>().text = _rightOil.ToString();
        _oilTranform.Find("LabelBeforeNum").GetComponent<UILabel>().text = _leftOil.ToString();

        // Unlocks reached by this level-up take priority. The soon-to-unlock check runs only when
        // there are none, and when both checks are empty the third grid row is hidden.
        checkIsExistUnLockContentOnLevelUpgrade(prpNum, nextNum, (isExist, unlockContent) => {
            if (isExist) {//存在  解锁功能对话框
                _transMathMode.gameObject.SetActive(true);
                _lblMatchModeTips.text = Extensions.Translate("UnLockContent");
                _lblMatchModeName.text = unlockContent;
            } else {//不存在  提醒玩家即将解锁的功能对话框
                checkIsExistImmediatelyUnlockContent(nextNum, (isExis, immediatlyUnlockContent) => {
                    if (isExis) {//存在即将解锁功能
                        _transMathMode.gameObject.SetActive(true);
                        _lblMatchModeTips.text = Extensions.Translate("ImmediatelyUnlock");
                        _lblMatchModeName.text = immediatlyUnlockContent;
                    } else {//不存在  隐藏第三个轮播控件
                        _transMathMode.gameObject.SetActive(false);
                    }
                });
            }
        });
        // Backgrounds and the button sprite take offset 4, and all text and icons take offset 5,
        // so every label draws above its panel.
        _spriteBG.depth = _depth * 10 + 4;
        transform.Find("Window").GetComponent<UISprite>().depth = _depth * 10 + 4;
        _levelTranform.Find("LabelName").GetComponent<UILabel>().depth = Depth * 10 + 5;
        _levelTranform.Find("LabelBeforeNum").GetComponent<UILabel>().depth = Depth * 10 + 5;
        _levelTranform.Find("LabelAfterNum").GetComponent<UILabel>().depth = Depth * 10 + 5;
        _levelTranform.Find("Arrow").GetComponent<UISprite>().depth = Depth * 10 + 5;
        _oilTranform.Find("LabelName").GetComponent<UILabel>().depth = Depth * 10 + 5;
        _oilTranform.Find("LabelBeforeNum").GetComponent<UILabel>().depth = Depth * 10 + 5;
        _oilTranform.Find("LabelAfterNum").GetComponent<UILabel>().depth = Depth * 10 + 5;
        _oilTranform.Find("Arrow").GetComponent<UISprite>().depth = Depth * 10 + 5;
        _lblMatchModeName.depth = Depth * 10 + 5;
        _lblMatchModeTips.depth = Depth * 10 + 5;
        _tfLevelUp.depth = _depth*10 + 5;
        _tfLevelUp.transform.Find("bg").GetComponent<UISprite>().depth = _depth * 10 + 4;
        _btnOk.GetComponent<UISprite>().depth = _depth*10 + 4;
        _btnOk.transform.Find("Label").GetComponent<UILabel>().depth = _depth*10 + 5;
        // Reposition lays out the grid again after the third row may have been shown or hidden.
        _contentGrid.Reposition();
    }


    public bool GoBack() {
        onCloseClick();
        return true;
    }
    public bool IsCanGoBack {
        get { return true; }
    }



    /// <summary>
    ///  等级提升，判断是否有解锁的内容，有则即将解锁，包含等级提升
    /// </summary>
    /// <param name="preLevel">之前等级</param>
    /// <param name="presentLevel">当前等级</param>
    /// <param name="onCheckComplete">bool isExist 是否存在其他解锁、 string unlockContent  解锁内容</param>
    private void checkIsExistUnLockContentOnLevelUpgrade(int preLevel, int presentLevel, Action<bool, string> onCheckComplete) {
        // Collects shown play modes whose level_need lies in (preLevel, presentLevel] and joins
        // their titles with "\r\n". For example, a level-up from 5 to 7 covers level_need 6 and 7.
        string unLockContent = string.Empty;
        //1.玩法
        Net.Model.t_playmodel_templete[] arr = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.FindAll(p => p.level_need > preLevel && p.level_need <= presentLevel
            && p.isShow == 1);
        if (arr.Count() > 0) {
            List<string> titleDes = new System.Collections.Generic.List<string>();

            for (int i = 0; i < arr.Length; i++) {
                Net.Model.t_playmodel_templete payModel = arr[i];
                var playModelTilte = GameSystem.Instance.CommonService.GetRightMatchModelTitleDes(payModel.id);
                titleDes.Add(playModelTilte);
                MatchMode matchMode = (MatchMode)payModel.modelType;
                // Reaching either of these modes also calls SendDelayDownloadInfo on the
                // delayed-download manager, once for each such mode.
                if (matchMode == MatchMode.GetFlagMatch || matchMode == MatchMode.GuardGlory)
                {
                    GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.SendDelayDownloadInfo();
                }
            }
            for (int j = 0; j < titleDes.Count; j++) {
                string payModelTitle = titleDes[j];
                if (j == titleDes.Count - 1) {
                    unLockContent += payModelTitle;
                } else {
                    unLockContent += payModelTitle + "\r\n";
                }
            }
        }
        //2.科技
        int techUnlockLv = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTankTechUnlockLevel();
        //3.装备（序列号）
        if (preLevel < techUnlockLv && presentLevel >= techUnlockLv) {
            if (string.IsNullOrEmpty(unLockContent)) {
                unLockContent += Extensions.Translate("Label_KeJiZhuangBei");
            } else {
                unLockContent += "\r\n" + Extensions.Translate("Label_KeJiZhuangBei");
            }
        }
        // The result is reported through the callback synchronously; isExist is true exactly when
        // some text was collected.
        if (string.IsNullOrEmpty(unLockContent)) {//不存在 解锁内容
            onCheckComplete(false, unLockContent);
        } else {
            onCheckComplete(true, unLockContent);
        }
    }

    private void checkIsExistImmediatelyUnlockContent(int presentLevel, Action<bool, string> OnCheckComplete) {
        string content = string.Empty;
        // Candidates are shown play modes that need a level above presentLevel. After sorting by
        // level_need in ascending order, the first entry is the nearest unlock, and only its title
        // is used.
        var unlockPlayModles = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.FindAll(p => p.level_need > presentLevel && p.isShow == 1);
        if (unlockPlayModles.Count() > 0) {//存在玩法解锁等级大于当前等级
            System.Func<Net.Model.t_playmodel_templete, Net.Model.t_playmodel_templete, int> bl = (x, y) => x.level_need.CompareTo(y.level_need);
            unlockPlayModles.SortByCustom(bl);
            content = GameSystem.Instance.CommonService.GetRightMatchModelTitleDes(unlockPlayModles.First().id);
        }
        var techUnlockLv = GameSystem.Instance.PlayerInfo.TechDataInfo.GetTankTechUnlockLevel();//存在序列号解锁等级
        // The tech hint appears during the four levels before the unlock. With an unlock level of
        // 20, presentLevel 16 to 19 qualifies, while 20 or more does not.
        var nextLvTen = techUnlockLv - 4;
        if (presentLevel >= nextLvTen && presentLevel < techUnlockLv) {
            if (string.IsNullOrEmpty(content)) {
                content += Extensions.Translate("Label_KeJiZhuangBei");
            } else {
                content += "\r\n" + Extensions.Translate("Label_KeJiZhuangBei");
            }
        }
        if (string.IsNullOrEmpty(content)) {//不存在即将解锁内容
            OnCheckComplete(false, content);
        } else {
            OnCheckComplete(true, content);
        }
    }
}
