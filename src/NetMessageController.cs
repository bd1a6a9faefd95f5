using UnityEngine;
using System;

public class NetMessageController : MonoBehaviour
{
    void FixedUpdate()
    {
        analyzNetMessages();
    }

    /// <summary>
    /// Runs every queued server message in arrival order within a single FixedUpdate.
    /// </summary>
    void analyzNetMessages()
    {
        while (GameSystem.Instance.NetworkProxy.NetMessagePool.S2CMessageQueue.Count > 0)
        {
            // Peek before running and Dequeue after, so a message that throws or returns false is
            // still removed and cannot block the queue. The socket thread queues messages
            // meanwhile, so each change of the queue takes its lock.
            NetMessageCommand command;
            lock (GameSystem.Instance.NetworkProxy.NetMessagePool.S2CMessageQueue)
            {
                command = GameSystem.Instance.NetworkProxy.NetMessagePool.S2CMessageQueue.Peek();
            }

            try
            {
                if (!command.Execut())
                {
                    Logger.Log("command execut False:" + command.ToString());
                }
            }
            catch (System.Exception ex)
            {
                Logger.LogError("command execut Exception:" + ex.Message + " :" + command.ToString() + "\n" + StackTraceUtility.ExtractStringFromException(ex));
            }

            lock (GameSystem.Instance.NetworkProxy.NetMessagePool.S2CMessageQueue)
            {
                GameSystem.Instance.NetworkProxy.NetMessagePool.S2CMessageQueue.Dequeue();
            }
            if (GameSystem.Instance.NetworkProxy.NetMessagePool.S2CMessageQueue.Count > 0)
            {
                // Moves on to the next queued message without deepening the call stack.
                continue;
            }
        }
    }
}
