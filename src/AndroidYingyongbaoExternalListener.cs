/*
 * Handles login and purchase callbacks for one Android platform and keeps a saved queue of
 * purchases that the server has not yet confirmed. Setter methods receive account and payment
 * values one at a time. OnPlatformLoginComplate starts the game-server login, and
 * OnGameServerConnected then writes PlatformType, OpenID and either Openkey or Token into the
 * login command. When a payment succeeds, the listener reports the order to the server and appends
 * it to YingYongBaoBuyVerifyInfoList, which rewrites its file on each Add or Remove. After the
 * server login, a repeating timer resends queued orders until OnGameServerVerifyBuyInfoComplate
 * removes each one by bill id.
 */
using UnityEngine;
using Common;
using System.Runtime.Serialization.Formatters.Binary;
using Net.Model;
using System.Collections.Generic;

public class AndroidYingyongbaoExternalListener : AndroidExternalListener {

    private string _platformType;
    public string PlatformType { get { return _platformType; } set { _platformType = value; } }

    private string openid;
    public string OpenID { get { return openid; } set { openid = value; } }

    private string openkey;
    public string Openkey { get { return openkey; } set { openkey = value; } }

    private string _token;
    public string Token { get { return _token; } set { _token = value; } }

    private int shopitemid;
    public int Shopitemid { get { return shopitemid; } set { shopitemid = value; } }

    private string billid;
    public string Billid { get { return billid; } set { billid = value; } }

    private string sessionid;
    public string Sessionid { get { return sessionid; } set { sessionid = value; } }

    private string sessiontype;
    public string Sessiontype { get { return sessiontype; } set { sessiontype = value; } }

    private string payToken;
    public string PayToken { get { return payToken; } set { payToken = value; } }

    private string pf;
    public string Pf { get { return pf; } set { pf = value; } }

    private string pfkey;
    public string Pfkey { get { return pfkey; } set { pfkey = value; } }

    private string paychannel;
    public string Paychannel { get { return paychannel; } set { paychannel = value; } }

    /// <summary>
    /// Queue of pending purchases. It is null until OnInitPlatformComplate creates and loads it,
    /// and PaySuccessCallBack, OnGameServerVerifyBuyInfoComplate and CheckYingYongBaoBill all read
    /// it.
    /// </summary>
    public YingYongBaoBuyVerifyInfoList _yingyongbaoBuyVerifyInfos;

    public void SetBillid(string _billid) {
        this.Billid = _billid;
    }
    public void SetSessionid(string sessionid) {
        this.Sessionid = sessionid;
    }
    public void SetSessionType(string sessType) {
        this.Sessiontype = sessType;
    }
    public void SetPayToken(string paytokey) {
        // The pay token is also stored in PlayerPrefs under "LoginPayToken", so it outlives the
        // session; nothing shown here reads it back.
        this.PayToken = paytokey;
        PlayerPrefs.SetString("LoginPayToken", paytokey);
    }
    public void SetPf(string pf) {
        this.Pf = pf;
    }
    public void SetPfkey(string pfkey) {
        this.Pfkey = pfkey;
    }
    public void SetPaychannel(string panchannel) {
        this.Paychannel = panchannel;
    }
    public void SetShopitemid(string shopitemid) {
        // Only the empty string is skipped, which leaves the previous Shopitemid in place; any
        // other non-numeric text makes int.Parse throw.
        if (shopitemid != string.Empty) {
            this.Shopitemid = int.Parse(shopitemid);
        }
    }

    public void OnSetPlatformType(string plantform) {
        this.PlatformType = plantform;
    }

    public void OnSetOpenid(string openid) {
        this.openid = openid;
    }

    public void OnSetOpenkey(string openkey) {
        this.Openkey = openkey;
    }
    public override void OnPlatformLoginComplate(string token) {
        // Token must be stored before the server login starts, because branch "2" of
        // OnGameServerConnected writes it into the login command.
        this.Token = token;
        Logger.Log("--------OnPlatformLoginComplate,parm:OpenID=" + OpenID);
        GameSystem.Instance.GameLoadingManager.BeginGameServerLogin();
    }

    public override void OnGameServerConnected() {
        Logger.Log("OnGameServerConnected,parm:OpenID=" + OpenID);
        // The command always starts with login type 3 and the platform type. "1" then writes
        // OpenID and Openkey, "2" writes OpenID and Token, and any other PlatformType writes
        // nothing more, so these values must already be set by the platform callbacks.
        GameSystem.Instance.NetworkProxy.Login(
            cmd => {
                if (PlatformType == "1") {//qq
                    int loginType = 3;
                    cmd.Write(loginType);
                    cmd.Write(PlatformType);
                    cmd.Write(OpenID);
                    cmd.Write(Openkey);
                }
                else if (PlatformType == "2") {//wx
                    int loginType = 3;
                    cmd.Write(loginType);
                    cmd.Write(PlatformType);
                    cmd.Write(OpenID);
                    cmd.Write(Token);
                }
            });
        base.OnGameServerConnected();
    }

    public override void OnInitPlatformComplate(string param) {
        // The queue is built and loaded from disk before the base class schedules the update
        // check, so later callbacks find any orders left over from earlier sessions.
        _yingyongbaoBuyVerifyInfos = new YingYongBaoBuyVerifyInfoList();
        _yingyongbaoBuyVerifyInfos.Init();
        base.OnInitPlatformComplate(param);
    }

    public void PaySuccessCallBack(string empty) {

        //把这些信息存到本地...防止下次连接到服务器的时候没有收到确认信息，就丢失

        YingYongBaoBuyVerifyInfo verifyItem = new YingYongBaoBuyVerifyInfo();
        // Snapshot of the values the setters last received, kept so the same report can be sent
        // again after a restart.
        verifyItem.billid = Billid;
        verifyItem.PlatformType = PlatformType;
        verifyItem.sessionid = Sessionid;
        verifyItem.sessiontype = Sessiontype;
        verifyItem.openid = OpenID;
        verifyItem.openkey = Openkey;
        verifyItem.payToken = PayToken;
        verifyItem.pf = Pf;
        verifyItem.pfkey = Pfkey;
        verifyItem.zoneid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString();
        verifyItem.shopitemid = Shopitemid;
        // int.Parse throws on a null or non-numeric Paychannel; in that case nothing is sent to
        // the server and nothing is queued.
        verifyItem.Paychannel = int.Parse(Paychannel);

        // The server is told first; the same fields go into the queue only afterwards, and Add
        // also rewrites the saved file.
        GameSystem.Instance.NetworkProxy.YingYongBaoPaySuccessed(
            Billid,
            PlatformType,
            Sessionid,
            Sessiontype,
            OpenID,
            Openkey,
            PayToken,
            Pf,
            Pfkey,
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID.ToString(),
            Shopitemid,
            int.Parse(Paychannel)
            );

            //记录订单,收到客户端返回成功的信息之后，再把订单从记录单子里移除出去
            Extensions.Try(this, () =>
            {
                // Add and the file save it triggers both run inside Extensions.Try.
                _yingyongbaoBuyVerifyInfos.Add(verifyItem);
            });

            Logger.Log("PaySuccessCallBack  Add Order");
    }

    public void QQWXDialog(string content) {

        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(content, DialogButtons.OK);
    }

    public void OnGameServerVerifyBuyInfoComplate(long billID) {
        // Lookup compares the stored string billid with billID.ToString(), so 1024 matches "1024"
        // exactly; an unknown id leaves the queue and the file unchanged.
        var verifyItem = _yingyongbaoBuyVerifyInfos.FindItem(billID);
        if (verifyItem != null) {
            _yingyongbaoBuyVerifyInfos.Remove(verifyItem);
        }
    }

    /// <summary>
    /// Starts a timer that calls CheckYingYongBaoBill by name 5 seconds after login and then every
    /// 5 seconds; renaming that method stops the resend without a compile error, and nothing here
    /// cancels the timer.
    /// </summary>
    public override void OnGameServerLoginSuccess() {
        //开始计时，重发没有成功的订单。
        InvokeRepeating("CheckYingYongBaoBill", 5, 5);


    }

    public void CheckYingYongBaoBill() {
        // Reads the queue through the listener registered in GameSystem rather than through this
        // instance, and expects that listener to be of this type.
        var externalListener = GameSystem.Instance.ExternalInteractionController.ExternalListener as AndroidYingyongbaoExternalListener;
        if (externalListener._yingyongbaoBuyVerifyInfos.VerifyInfoList.Count > 0) {
            externalListener._yingyongbaoBuyVerifyInfos.ReCheckBuyHis();
        }
    }


    /// <summary>
    /// One reported order, holding the values that were sent to the server so the report can be
    /// repeated.
    /// </summary>
    public class YingYongBaoBuyVerifyInfo {
        public string billid { get; set; }
        public string PlatformType { get; set; }
        public string sessionid { get; set; }
        public string sessiontype { get; set; }
        public string openid { get; set; }
        public string openkey { get; set; }
        public string payToken { get; set; }
        public string pf { get; set; }
        public string pfkey { get; set; }
        public string zoneid { get; set; }
        public int shopitemid { get; set; }
        public int Paychannel { get; set; }
    }

    public class YingYongBaoBuyVerifyInfoList {

        private List<YingYongBaoBuyVerifyInfo> _verifyInfoList;
        /// <summary>
        /// The getter creates an empty list on demand, so callers get a list even after the setter
        /// has been given null.
        /// </summary>
        public List<YingYongBaoBuyVerifyInfo> VerifyInfoList {
            get {
                if (_verifyInfoList == null) {
                    _verifyInfoList = new List<YingYongBaoBuyVerifyInfo>();
                }
                return _verifyInfoList;
            }
            set {
                _verifyInfoList = value;
            }
        }

        public void ReCheckBuyHis() {

            // Every queued order is resent on each pass. Entries stay until the server confirms
            // them, so one order can be reported several times.
            if (VerifyInfoList.Count > 0) {
                for (int i = 0; i < VerifyInfoList.Count; i++) {
                    var verifyItem = VerifyInfoList[i];
                    if (verifyItem != null) {
                        var externalListener = GameSystem.Instance.ExternalInteractionController.ExternalListener as AndroidYingyongbaoExternalListener;
                        // Only orders of the account now logged in are resent: the stored openid,
                        // trimmed, must equal the listener's current openid. Openkey, pay token,
                        // pf and pfkey come from the current session, not from the saved order.
                        if (verifyItem.openid.Trim() == externalListener.openid) {
                            GameSystem.Instance.NetworkProxy.YingYongBaoPaySuccessed(
                            verifyItem.billid,
                            verifyItem.PlatformType,
                            verifyItem.sessionid,
                            verifyItem.sessiontype,
                            verifyItem.openid,
                            externalListener.openkey,
                            externalListener.payToken,
                            externalListener.pf,
                            externalListener.pfkey,
                            verifyItem.zoneid,
                            verifyItem.shopitemid,
                            verifyItem.Paychannel
                            );
                        }
                    }
                }

            }
        }

        public void Init() {
            // The file is read, passed through EncryptXORAll and deserialized as a whole list
            // object. A missing file, an exception in the Try, or a null list all end with an
            // empty list.
            var verifyInfo = GameSystem.Instance.ResourseManager.IOService.LoadPersistentFileBuffer("Setting/YingYongBaoBuyVerifyInfo.bin");
            if (verifyInfo.IsSuccess) {
                Extensions.Try(this, () => {
                    var bf = verifyInfo.Bytes;
                    // saveUserSettingInfo uses the same EncryptXORAll call, so reading and writing
                    // must stay paired.
                    bf = FileEncodingLib.EncodeFile.EncryptXORAll(bf);
                    VerifyInfoList = SerializeUtil.JsonDeserialize<YingYongBaoBuyVerifyInfoList>(bf).VerifyInfoList;
                    if (VerifyInfoList == null) {
                        VerifyInfoList = new List<YingYongBaoBuyVerifyInfo>();
                    }
                }, exc => {
                    VerifyInfoList = new List<YingYongBaoBuyVerifyInfo>();
                });
            }
            else {
                VerifyInfoList = new List<YingYongBaoBuyVerifyInfo>();
            }
        }

        public YingYongBaoBuyVerifyInfo FindItem(long billID) {
            return VerifyInfoList.Find(p => p.billid == billID.ToString());

        }

        public void Add(YingYongBaoBuyVerifyInfo item) {
            VerifyInfoList.Add(item);

            saveUserSettingInfo();
        }

        public void Remove(YingYongBaoBuyVerifyInfo item) {

            // Matching is by billid, not by reference, so a separate instance with the same bill
            // id removes the first queued match. The file is rewritten only when something was
            // removed.
            var remo = VerifyInfoList.Find(p => p.billid == item.billid);
            if (remo != null) {
                VerifyInfoList.Remove(remo);
                saveUserSettingInfo();
                Logger.Log("remove YingYongBaoBuyVerifyInfo,billID:" + item.billid);
            }
            else {
                Logger.Log("remove YingYongBaoBuyVerifyInfo faild,不存在,billID:" + item.billid);
            }
        }

        void saveUserSettingInfo() {

            // Serializes the whole list object, so each Add or Remove rewrites the full
            // Setting/YingYongBaoBuyVerifyInfo.bin file.
            var bf = SerializeUtil.JsonSerializeToBuffer(this);
            bf = FileEncodingLib.EncodeFile.EncryptXORAll(bf);
            GameSystem.Instance.ResourseManager.IOService.SavePersistentFile("Setting/YingYongBaoBuyVerifyInfo.bin", bf);
        }
    }


    
}
