/*
 * Builds a tank-recycling menu from three option cards and fills them from a server response.
 * OnInitMenu attaches a TankRecycleItem to every child of the grid, keeps the three children named
 * RecycleItem1 to RecycleItem3 as the normal, advanced and perfect cards, and calls InitUI on
 * each. OnReceiveTankRecycleInfo stores the tank ID and the recycle entries, then navigates.
 * OnNavigatedTo reads those fields, so a successful response must arrive before the menu is shown.
 * OnRecycleTankComplete removes the tank from the player's data and returns to the previous menu.
 */
using Net.Model;
using UnityEngine;

public class TankRecycleController: LobbyMenuBase
{
    private UILabel _lblHelpWord;

    private int _tankID;
    private RecycleTankInfo[] _recyclecTankInfo;

    private TankRecycleItem _tankRecycleItemNomal;
    private TankRecycleItem _tankRecycleItemAdvance;
    private TankRecycleItem _tankRecycleItemPerfect;

    public override void OnInitMenu()
    {
        _lblHelpWord = transform.Find("Window/LblHelpWords").GetComponent<UILabel>();
        Transform grid = transform.Find("Window/Grid");

        // A grid child with any other name still gets a component and InitUI, but no field keeps
        // it, so it is never given recycle data.
        foreach (Transform recycleItem in grid)
        {
            TankRecycleItem tankRecycleItemComponent = recycleItem.gameObject.AddComponent<TankRecycleItem>();
            switch (recycleItem.name)
            {
                case "RecycleItem1":
                    _tankRecycleItemNomal = tankRecycleItemComponent;
                    break;
                case "RecycleItem2":
                    _tankRecycleItemAdvance = tankRecycleItemComponent;
                    break;
                case "RecycleItem3":
                    _tankRecycleItemPerfect = tankRecycleItemComponent;
                    break;
            }
            tankRecycleItemComponent.InitUI();
        }
        base.OnInitMenu();
    }

    public void OnReceiveTankRecycleInfo(ScGetTankRecycleInfo scGetTankRecycleInfo)
    {
        // On failure nothing is stored and no navigation happens, so the menu stays where it was.
        if (scGetTankRecycleInfo.IsSuccess)
        {
            _tankID = scGetTankRecycleInfo.TankID;
            _recyclecTankInfo = scGetTankRecycleInfo.RecycleTankInfoAry;

            NavigateTo();
        }
    }

    public void OnRecycleTankComplete(ScRecycleTank scRecycleTank)
    {
        // The tank is removed from the local player data before GoBack, so the menu shown next no
        // longer lists it.
        GameSystem.Instance.PlayerInfo.RemoveTankAllInfo(scRecycleTank.TankID);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    #region override
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        RecycleTankInfo normalRecycleTankInfo = _recyclecTankInfo.Find(p => p.RecycleMode == RecycleMode.Normal);
        RecycleTankInfo advanceRecycleTankInfo = _recyclecTankInfo.Find(p => p.RecycleMode == RecycleMode.Advance);
        RecycleTankInfo perfectRecycleTankInfo = _recyclecTankInfo.Find(p => p.RecycleMode == RecycleMode.Perfect);

        // Every card gets the Normal entry as a second argument, as a baseline for its own entry,
        // including the Normal card itself.
        _tankRecycleItemNomal.InitRecycleInfo(normalRecycleTankInfo, normalRecycleTankInfo, _tankID);
        _tankRecycleItemAdvance.InitRecycleInfo(advanceRecycleTankInfo, normalRecycleTankInfo, _tankID);
        _tankRecycleItemPerfect.InitRecycleInfo(perfectRecycleTankInfo, normalRecycleTankInfo, _tankID);

        //加载坦克模型
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankLibraryMenuController.RestPreviewTank(_tankID);

        //显示返回按钮
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(true);

        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank(_tankID, null);
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        // Entering and leaving the menu make the same ShowTank call with the stored tank ID.
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank(_tankID, null);
        base.OnNavigatedFrom(navigateToArgs);
    }
    #endregion
}
