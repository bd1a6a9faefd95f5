/*
 * Sends numbered heartbeats to the server and turns the replies into a ping value and a server
 * time sync. A background thread started by InitData, and also OnFixedUpdate, call checkHeart2,
 * which sends at most one heartbeat per five seconds. It records each send time by id under a lock
 * that OnReceivedHeart shares. A reply sets the ping to half its round trip. Once a second,
 * OnFixedUpdate also raises the ping when replies go stale, and past 30 seconds it closes the
 * connection and offers a restart.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using System;

public class HeartController
{
    /// <summary>
    /// 心跳间隔时间
    /// </summary>
    private const float HeartBeatInterval = 5.0f;

    private double _pingMillis = 0;

    /// <summary>
    /// 线上用的是这个获取手机当前网络的值
    /// </summary>
    public double PingMillis
    {
        get { return _pingMillis; }
    }

    private Thread _heartThread;
    /// <summary>
    /// Send time of each heartbeat awaiting a reply, keyed by its id; replies remove their entry.
    /// </summary>
    private Dictionary<byte, DateTime> _pingDict;
    /// <summary>
    /// Stepped before each send and wrapped to 0 on reaching 255, so sent ids run from 1 to 254,
    /// then 0, and repeat.
    /// </summary>
    private byte _heartID;
    private readonly object _heartLock = new object();

    /// <summary>
    /// 下次发送心跳协议的时间
    /// </summary>
    private DateTime _nextHeartTime = DateTime.Now;

    private DateTime _lastReceiveHeartServerTime;

    /// <summary>
    /// Ping threshold in milliseconds above which the restart dialog is shown.
    /// </summary>
    private double maxTimeMillis = 30000;

    private float _lastChechHeartUITime = 0;

    public void InitData()
    {
        _heartID = 0;
        _pingDict = new Dictionary<byte, DateTime>();
        _nextHeartTime = DateTime.Now;

        _heartThread = new Thread(beginThreadHeart);
        _heartThread.Start();
    }

    void beginThreadHeart()
    {
        while (true)
        {
            // Loops until Reset aborts the thread; the one-second sleep bounds how late a
            // heartbeat can be, on top of the FixedUpdate calls.
            Thread.Sleep(1000);
            checkHeart2();
        }
    }

    /// <summary>
    /// 2016-12-27修改，改为在非主线程中发送心跳协议
    /// </summary>
    void checkHeart2()
    {
        try
        {
            lock (_heartLock)
            if (GameSystem.Instance.CurrentGameState != GameState.Login
               && GameSystem.Instance.NetworkProxy.IsConnected
               && DateTime.Now >= GameSystem.Instance.GameBaseController.HeartController._nextHeartTime)
            {
                GameSystem.Instance.GameBaseController.HeartController._nextHeartTime = DateTime.Now.AddSeconds(HeartBeatInterval);
                GameSystem.Instance.GameBaseController.HeartController._heartID++;
                if (GameSystem.Instance.GameBaseController.HeartController._heartID == 255)
                {
                    GameSystem.Instance.GameBaseController.HeartController._heartID = 0;
                }
                // A reused ID whose earlier reply never arrived takes the new send time, so its
                // reply is measured from the latest heartbeat.
                _pingDict[GameSystem.Instance.GameBaseController.HeartController._heartID] = DateTime.Now;

                Logger.Log("heart:" + GameSystem.Instance.GameBaseController.HeartController._heartID);
                GameSystem.Instance.NetworkProxy.SendHeartBeat(GameSystem.Instance.GameBaseController.HeartController._heartID);
            }
        }
        catch (Exception ex)
        {
            Logger.Log("heat beat error:" + StackTraceUtility.ExtractStringFromException(ex));
        }
    }

    public void OnFixedUpdate()
    {
        checkHeart2();

        if(Time.time - _lastChechHeartUITime > 1)
        {
            _lastChechHeartUITime = Time.time;
            if (GameSystem.Instance.CurrentGameState != GameState.Login
                   && GameSystem.Instance.NetworkProxy.IsConnected
                   && GameSystem.Instance.SyncTimeManager.IsServerTimeSynced)
            {
                // Treats replies as stale after more than 10 seconds of server time since the last
                // one; for example, 12 seconds gives a ping of 7000 ms, since one heartbeat
                // interval is subtracted.
                if ((GameSystem.Instance.SyncTimeManager.ServerTimeNow - _lastReceiveHeartServerTime).TotalSeconds - HeartBeatInterval > HeartBeatInterval)
                {
                    onPingValueChange((GameSystem.Instance.SyncTimeManager.ServerTimeNow - _lastReceiveHeartServerTime).TotalMilliseconds - HeartBeatInterval * 1000);
                }
                // Runs every second under the same conditions, whether or not staleness has just
                // raised the ping.
                isShowReStartGameTips((isShow) =>
                {
                    if (isShow)
                    {
                        // Closes the connection before showing the dialog; only OK restarts the
                        // game, and the other results do nothing.
                        GameSystem.Instance.NetworkProxy.CloseServer();
                        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("NetWorkError".Translate(), "TiShi".Translate(), DialogButtons.OK, (DialogResult dlgResult) =>
                        {
                            switch (dlgResult)
                            {
                                case DialogResult.None:
                                    break;
                                case DialogResult.Yes:
                                    break;
                                case DialogResult.No:
                                    break;
                                case DialogResult.OK:
                                    GameSystem.Instance.GameBaseController.RestartGame();
                                    break;
                                case DialogResult.Cancel:
                                    break;
                                case DialogResult.Close:
                                    break;
                                default:
                                    break;
                            }
                        }, true);
                    }
                });
            }
        }
                  
    }

    bool isShowReStartTips = false;

    void isShowReStartGameTips(Action<bool> onComplete)
    {
        if (_pingMillis > maxTimeMillis && !isShowReStartTips)
        {
            // The flag makes the dialog appear only once until Reset clears it.
            isShowReStartTips = true; onComplete(true);
        }
        else
        {
            onComplete(false);
        }
    }

    public void Reset()
    {
        _heartID = 0;
        _pingDict = new Dictionary<byte, DateTime>();
        isShowReStartTips = false;
        try
        {
            if(_heartThread != null)
            {
                // Abort ends the heartbeat loop, and any exception from it is ignored.
                _heartThread.Abort();
                _heartThread = null;
            }
            
        }
        catch (Exception)
        {
            
        }
    }

    public void OnReceivedHeart(ScHeart scHeart)
    {
        lock (_heartLock)
        if (_pingDict.ContainsKey(scHeart.ID))
        {
            // Half the round trip from the recorded send time; for example, a reply 80 ms after
            // sending gives 40 ms, which is also passed as the latency for the server time sync.
            var pingValue = (DateTime.Now - _pingDict[scHeart.ID]).TotalMilliseconds / 2;
            onPingValueChange(pingValue);

            _pingDict.Remove(scHeart.ID);
            GameSystem.Instance.SyncTimeManager.SetServerTime(scHeart.SendTime, pingValue);
            _lastReceiveHeartServerTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
        }
        else
        {
            // Replies whose ids are not in the table, such as ones already answered or cleared by
            // Reset, are only logged.
            Logger.Log("未包含该KEY：" + scHeart.ID);
        }
    }

    private void onPingValueChange(double pingValue)
    {
        _pingMillis = pingValue;
        GameSystem.Instance.GameBaseController.UpdatePingFpsDataInfo();
    }
}
