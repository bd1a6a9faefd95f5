/// <summary>
/// Holds the login, lobby, loading and global-window controllers as plain read/write properties
/// with no logic of its own. Other screens reach them through this object, for example
/// GameSystem.Instance.UIController.LobbyController when they navigate between lobby menus.
/// </summary>
public class UIController
{

    private LoginController _loginController;
    public LoginController LoginController
    {
        get { return _loginController; }
        set { _loginController = value; }
    }

    private UILobbyController _lobbyController;
    public UILobbyController LobbyController
    {
        get { return _lobbyController; }
        set { _lobbyController = value; }
    }


    private UILoadingController _UILoadingController;
    public UILoadingController UILoadingController
    {
        get { return _UILoadingController; }
        set { _UILoadingController = value; }
    }

    private GlobalUIWindowController _globalUIWindowController;
    public GlobalUIWindowController GlobalUIWindowController
    {
        get { return _globalUIWindowController; }
        set { _globalUIWindowController = value; }
    }
	
}
