using System;
using UnityEngine;

public class UILobbyController : MonoBehaviour {

    //MainMenuController	
    private MainMenuController _mainMenuController;
	
	//WarehouseController
	private CangKuController _cangKuController;
	
	//Camera
	private Camera _lobbyCamera;

	public MainMenuController MainMenuController
	{
		get{return _mainMenuController;}

	}

	public CangKuController CangKuController
	{
		get{return _cangKuController;}
		set{_cangKuController=value;}
	}

	public Camera LobbyCamera
	{
		get{return _lobbyCamera;}
	}
    public void Init()
    {
        _mainMenuController = transform.Find("Camera/MainMenu").gameObject.AddComponent<MainMenuController>();
        _mainMenuController.gameObject.SetActive(true);
        _lobbyCamera = transform.Find("Camera").GetComponent<Camera>();
        _lobbyCamera.depth=1.0f;
        _lobbyCamera.enabled = false;
        _lobbyCamera.GetComponent<UICamera>().enabled = false;

     
    }

    public void OnGameLobbyLoadFinished()
    {
        _lobbyCamera.enabled = true;
        _lobbyCamera.GetComponent<UICamera>().enabled = true;
        GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnEnterLobby();
    }

    void OnDestroy()
    {
        GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnExitLobby();
    }


	public void NewPlayer()
    {
#if !NEW_PLAYER_GUIDE_OFF
		if (GameSystem.Instance.NewbieGuideManager.UIGuideManager == null) 
		{
			GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource("NewbieGuideUILobby",
			                                                                    null, 
			                                                                    ( isSuccess, prchtAsset )=>
			                                                                    {
				if( isSuccess )
				{
					GameObject obj = GameObject.Instantiate( prchtAsset )as GameObject;
					obj.name = "NewBieGuide";
					DontDestroyOnLoad(obj);
					obj.transform.parent = transform;
					obj.transform.localPosition = Vector3.zero;
					obj.transform.localRotation = Quaternion.identity;
					obj.transform.localScale = Vector3.one;
					UIGuideManager uiGuideManager = obj.AddComponent< UIGuideManager >();
					GameSystem.Instance.NewbieGuideManager.UIGuideManager = uiGuideManager;
					if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide && GameSystem.Instance.NewbieGuideManager.AllGuideList.Count <= 0) 
					{
						GameSystem.Instance.NewbieGuideManager.ReceiveNewbieGuideCurrentStep(true, GameSystem.Instance.NewbieGuideManager.HasCompletedStatus, null);
					}
                    uiGuideManager.gameObject.SetActive(false);
					uiGuideManager.Init();
				}
				else
				{
					Logger.LogError( "添加资源失败,");
				}
				
			}, true );
		}
#endif
    }
}
