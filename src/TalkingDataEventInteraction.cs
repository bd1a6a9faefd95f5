/*
 * Builds analytics events from alternating key and value arguments, and reports how the game was
 * left when the app is paused. OnForceQuitGame picks what to send from the current game state and
 * the newbie-guide flags. During loading it sends a failed-loading event with the loading
 * progress. During battle with guide or teaching active it reports a failed mission at the current
 * guide step. In lobby or login it sends nothing.
 */
using UnityEngine;
using Common;
using System.Collections.Generic;

public class TalkingDataEventInteraction {

    public void SendEvent(object eventId, params object[] values) {
        Dictionary<string, object> eventDescription = new Dictionary<string, object>();
        var tempEvent = string.Empty;
        var tempValue = new object();
        // Even positions are keys and odd positions are their values: (A, 5, B, "x") gives {A: 5,
        // B: "x"}. A trailing key without a value is dropped, and a repeated key makes
        // Dictionary.Add throw.
        for (int i = 0; i < values.Length; i++) {
            var isEvent = i % 2 == 0 ? true : false;
            if (isEvent) {
                tempEvent = values[i].ToString();
            }
            else {
                tempValue = values[i];
                eventDescription.Add(tempEvent, tempValue);
            }
        }
        // An event with no pairs is not sent; it is only logged as an error.
        if (eventDescription.Count > 0) {
            Extensions.Try(this, () => {
                TalkingDataGA.OnEvent(eventId.ToString(), eventDescription);
            });
        }
        else {
            Logger.LogError(eventId + " 未添加事件描述！！！");
        }
    }

    public void OnForceQuitGame() {
        Logger.Log("IsCombatTeaching : " + GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching + "IsNewbieGuide" + GameSystem.Instance.NewbieGuideManager.IsNewbieGuide);
        switch (GameSystem.Instance.CurrentGameState) {
            case GameState.Loading:
                // Loading counts as the virtual newbie match only when both the teaching flag and
                // the newbie-guide flag are set; otherwise it is reported as a failed game start.
                if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching && GameSystem.Instance.NewbieGuideManager.IsNewbieGuide) {
                    SendEvent(TalkingDataEvent.Loading_VirtualNewMatch_Failed, TalkDataEventOperation.ProgressValue, GameSystem.Instance.UIController.UILoadingController._curProgressValue, TalkDataEventOperation.ProgressDescription, GameSystem.Instance.UIController.UILoadingController._lastProgressString);
                }
                else {
                    SendEvent(TalkingDataEvent.Loading_StartGame_Failed, TalkDataEventOperation.ProgressValue, GameSystem.Instance.UIController.UILoadingController._curProgressValue, TalkDataEventOperation.ProgressDescription, GameSystem.Instance.UIController.UILoadingController._lastProgressString);
                }
                break;
            case GameState.Lobby:
            case GameState.Login:
                break;
            case GameState.Battle:
                if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide || GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching) {
                    GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionFailed(GameSystem.Instance.NewbieGuideManager.LogController.CurStep, TalkDataMissionFailedCause.ForceQuit);
                }
                break;
        }
    }
}
