using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Runs heavy work (such as parsing the base data) on a worker thread and hands its completion
/// back to the main thread, where GameBaseController calls OnUpdate each frame.
/// </summary>
public class ThreadTaskController
{
    private readonly Queue<Action> _completedTasks = new Queue<Action>();

    public void RunTask(Action task, Action onComplete)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            try
            {
                task();
            }
            catch (Exception ex)
            {
                Logger.LogError("thread task error:" + ex.GetExceptionTraceText());
            }
            lock (_completedTasks)
            {
                _completedTasks.Enqueue(onComplete);
            }
        });
    }

    public void OnUpdate()
    {
        while (true)
        {
            Action onComplete;
            lock (_completedTasks)
            {
                if (_completedTasks.Count == 0)
                {
                    return;
                }
                onComplete = _completedTasks.Dequeue();
            }
            onComplete.Execute();
        }
    }
}
