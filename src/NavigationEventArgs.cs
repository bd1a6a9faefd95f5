/// <summary>
/// Passed to IUILobbyMenu.OnNavigatedFrom/OnNavigatedTo: whether the move is a step back through
/// the menu stack, and the menu on the other side of it (the menu navigated to when leaving, the
/// menu navigated from when arriving; null when a destroyed menu leaves).
/// </summary>
public class NavigationEventArgs
{
    public NavigationEventArgs(bool isGoBack, IUILobbyMenu uiLobbyMenu)
    {
        IsGoBack = isGoBack;
        UILobbyMenu = uiLobbyMenu;
    }

    public bool IsGoBack { get; private set; }

    public IUILobbyMenu UILobbyMenu { get; private set; }
}
