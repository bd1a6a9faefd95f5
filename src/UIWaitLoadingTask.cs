/// <summary>
/// One menu's wait for a server answer: while it waits the menu can't be left, and the global
/// wait window is shown when asked for.
/// </summary>
public class UIWaitLoadingTask
{
    private bool _isWaitLoading;
    private bool _isShowWaitWindow;

    public bool IsWaitLoading
    {
        get { return _isWaitLoading; }
    }

    public void BeginLoading(bool isShowWaitWindow = false)
    {
        if (_isWaitLoading)
        {
            return;
        }
        _isWaitLoading = true;
        _isShowWaitWindow = isShowWaitWindow;
        if (_isShowWaitWindow)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.UIWaitLoadingController.BeginWait();
        }
    }

    public void EndLoading()
    {
        if (!_isWaitLoading)
        {
            return;
        }
        _isWaitLoading = false;
        if (_isShowWaitWindow)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.UIWaitLoadingController.EndWait();
        }
    }
}
