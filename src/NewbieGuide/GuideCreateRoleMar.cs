/*
 * Runs the create-role tutorial step. BeginGuide points the create-role menu's callbacks at this
 * class and opens the menu. The random-name button takes cached names one at a time and asks the
 * network proxy for more when none are left; GetRandomNames refills the cache and fires the button
 * callback again. A non-empty submitted name shows a loading overlay and sends a rename request.
 * OnCreateRoleSucceed closes the overlay and, on success, stores the nickname, marks the step
 * passed, logs it, rebuilds the main menu and ends the guide with a rewards window.
 */
using UnityEngine;
using System;
using System.Linq;


namespace NewbieGuide
{
    /// <summary>
    /// 新手引导功能管理:      -----------------------   第一次玩用于引导非第一次玩用于《创建角色》Third_Battle 创建角色
    /// </summary>
    // 新手引导 玩家取名
    /// <summary>
    /// 新手引导- - - - - 玩家改名
    /// </summary>
    public class GuideCreateRoleMar : GuideBaseMar
    {
     
        /// <summary>
        /// Backing list for RandomNamelist. The getter creates it on first read, and also after a
        /// null is set, so callers always get a list.
        /// </summary>
        private System.Collections.Generic.List<string> _randomNamelistar;
        public  System.Collections.Generic.List<string> RandomNamelist
        {
            set
            {
                _randomNamelistar = value;
            }
            get
            {
                if (_randomNamelistar == null)
                {
                    _randomNamelistar = new System.Collections.Generic.List<string>();
                }
                return _randomNamelistar;
            }
        }
        public override int Order
        {
            get
            {
                // This step's order value is 10; GuideTankPart returns 30.
                return 10;
            }
        }
        /// <summary>
        /// 是否完成引导
        /// </summary>
        public override bool IsPassGuide()
        {
            // Passed once HasCompletedStatus reaches 10, the value OnPassGuide reports through
            // CsNewbieGuideNumber.
            return GameSystem.Instance.NewbieGuideManager.HasCompletedStatus >= 10;
        }
        /// <summary>
        /// 进入引导
        /// </summary>
        public override void BeginGuide()
        {
            base.BeginGuide();
            CreateRoleMenuController controller = GameSystem.Instance.UIController.LobbyController.MainMenuController.CreateRoleMenuController;
                // Both callbacks are bound before NavigateTo opens the menu.
                controller.OnCreateRole = onCreateRole;
                controller.OnRandomName = getRandowName;
                controller.NavigateTo();
        }
        /// <summary>
        /// 创建名字
        /// </summary>
        /// <param name="name"></param>
        private void onCreateRole(string name)
        {
            // Null or empty names are ignored with no feedback. Otherwise the loading overlay
            // stays up until OnCreateRoleSucceed ends it.
            if (!string.IsNullOrEmpty(name))
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
                GameSystem.Instance.NetworkProxy.CsModifyPlayerName(name);             
            } 
        }
        /// <summary>
        /// 静态名字
        /// </summary>
        private void getRandowName()
        {
            string stringText = string.Empty;
            // An empty cache triggers a request for names, and this click leaves the input
            // unchanged.
            if (RandomNamelist.Count == 0)
            {
                GameSystem.Instance.NetworkProxy.GetRandomNames();
            }
            else
            {
                // Remove deletes the first equal element, which is this same first entry, so names
                // are handed out once each, in order.
                stringText = RandomNamelist.First();
                RandomNamelist.Remove(stringText);
                GameSystem.Instance.UIController.LobbyController.MainMenuController.CreateRoleMenuController.UpdateUIInputName(stringText);
            }
        }
        /// <summary>
        /// 获得随机名字
        /// </summary>
        /// <param name="strArray"></param>
        public void GetRandomNames(string[] strArray)
        {
            // An empty array leaves both the cache and the input unchanged.
            if (strArray.Length>0)
            {
                RandomNamelist = strArray.ToList();
                // OnRandomName was set to getRandowName in BeginGuide, so this call puts the first
                // new name into the input at once.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.CreateRoleMenuController.OnRandomName();
            }
        }
        /// <summary>
        /// 创建名字成功:
        /// </summary>
        /// <param name="playerName"></param>
        public void OnCreateRoleSucceed(int isSuccess,string playerName)
        { 
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
            // Only 1 counts as success; any other value closes the loading overlay and logs the
            // failure.
            if (isSuccess == 1)
            {
                GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname = playerName;
                // Marks the step passed before EndGuide hides the menu.
                OnPassGuide();
                //  第十日志： - - -    --------  创建角色
                GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.RegisterName);

            // - - -  日志发送成功,收到奖励,进入主界面:第十二日志：- - - - - - - - 获得奖励
                GameSystem.Instance.UIController.LobbyController.MainMenuController.InitMainMenu();
                EndGuide();

            }else{
                 GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
                 Logger.Log("创建名字失败!");
            }
           
        }
       
       /// <summary>
       /// 完成引导
       /// </summary>
        public override void OnPassGuide()
        {
            base.OnPassGuide();
            // Reports the step to the network proxy with the values 1 and 10, matching the
            // threshold in IsPassGuide.
            GameSystem.Instance.NetworkProxy.CsNewbieGuideNumber(1, 10);
        }
      
       /// <summary>
       /// 结束引导
       /// </summary>
        public override void EndGuide()
        {
            base.EndGuide();
            // Hides the create-role menu before the reward window opens.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.CreateRoleMenuController.gameObject.SetActive(false);
            showAwardOnCreateRoleComplete();
        }
        /// <summary>
        /// 创建名字，引导界面奖励界面
        /// </summary>
        private void showAwardOnCreateRoleComplete()
        {
            System.Collections.Generic.List<AwardsInfo> lsitAwardInfo = new System.Collections.Generic.List<AwardsInfo>();
          
            foreach (var item in GameSystem.Instance.NewbieGuideManager.AwardInfo)
            {
                // Each AwardInfo entry is "type,typeID,number"; for example "2,1001,5" gives
                // AwardType 2, TypeID 1001 and Number 5. A part that is not an integer makes
                // int.Parse throw, and fewer than three parts fails the index.
                string[] award = item.Split(',');
                AwardsInfo LockReward = new AwardsInfo
                {
                    AwardType = (AwardType)(int.Parse(award[0])),
                    TypeID = int.Parse(award[1]),
                    Number = int.Parse(award[2])
                };
                lsitAwardInfo.Add(LockReward);
            }


            // Closing the reward window goes back from the main menu.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.CloseAwardWindowCallBack = () =>
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
            };
            GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(lsitAwardInfo, "get_reward".Translate(), null);//获得奖励
        }
    }






}
