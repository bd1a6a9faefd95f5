/// <summary>
/// Handed back by IUILobbyMenu.OnNavigatingFrom: IsCancel true keeps the menu where it is and stops
/// the navigation.
/// </summary>
public class NavigationCancelEventArgs
{
    public NavigationCancelEventArgs()
    {
    }

    public NavigationCancelEventArgs(bool isCancel)
    {
        IsCancel = isCancel;
    }

    public bool IsCancel { get; private set; }
}
