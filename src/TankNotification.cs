/*
 * Prepares translated texts for two local notifications and hands them to a sender supplied by the
 * caller. Init must run first; before it, SetOutLineNotification does nothing.
 */
using UnityEngine;
using Common;
using System;

public class TankNotification {

    private string _strMsgOilTitle;
    private string _strMsgOilDescription;

    private string _strMsgOutLineTitile;
    private string _strMsgOutLineDescription;

    private bool _isInit;

    public void Init()
    {
        _strMsgOilTitle = Extensions.Translate("Notification_Title_Oil_Full");
        _strMsgOilDescription = Extensions.Translate("Notification_Description_Oil_Full");

        _strMsgOutLineTitile = Extensions.Translate("Notification_Title_OutLineTooLong");
        _strMsgOutLineDescription = Extensions.Translate("Notification_Description_OutLine");

        _isInit = true;
    }


    public void SetOutLineNotification(Action<string, string, long, NotificationType> onSendMessage)
    {
        if (!_isInit)
        {
            return;
        }

        // The oil notice is sent only when the oil-full time in milliseconds is positive. The
        // second notice is always sent, with the fixed value in lastTime as its time argument.
        long oilFullTimestamp = GameSystem.Instance.PlayerInfo.GetTimeThatOilFullMillisecond();
        long lastTime = 259200000L;
        if (oilFullTimestamp>0)
        {
            onSendMessage(_strMsgOilTitle, _strMsgOilDescription, oilFullTimestamp, NotificationType.TIPS_OIL);
        }
        onSendMessage(_strMsgOutLineTitile, _strMsgOutLineDescription, lastTime, NotificationType.TIPS_OUTLINE);
    }

}
