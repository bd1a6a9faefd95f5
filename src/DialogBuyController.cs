using System;

/// <summary>
/// The lobby's purchase checks and dialogs (MainMenuController.DialogBuy): whether the player has
/// enough coin or diamond, the "not enough" dialog that leads to where more can be had (the coin
/// exchange for coin, the shop's diamond tab for diamond), and the diamond purchase confirmation.
/// </summary>
public class DialogBuyController
{
    /// <summary>
    /// Whether the player's coin or diamond balance covers the cost; a cost of type None is
    /// always covered.
    /// </summary>
    public bool IsMoneyEnough(CostType costType, int cost)
    {
        bool isEnough = true;
        switch (costType)
        {
            case CostType.Coin:
                isEnough = GameSystem.Instance.PlayerInfo.Coin >= cost;
                break;
            case CostType.Diamond:
                isEnough = GameSystem.Instance.PlayerInfo.Diamond >= cost;
                break;
        }
        return isEnough;
    }

    public void ShowDialogToShop(CostType costType)
    {
        ShowDialogToShop(costType, null);
    }

    /// <summary>
    /// Tells the player the coin or diamond is not enough and offers to get more: OK opens the coin
    /// exchange (coin) or the shop's diamond tab (diamond). onDialogClosed runs when the dialog is
    /// answered either way, before the shop opens, so the caller can tidy its own window.
    /// </summary>
    public void ShowDialogToShop(CostType costType, Action onDialogClosed)
    {
        string content = costType == CostType.Coin ? "COIN_NOT_ENOUGH".Translate() : "DIAMOND_NOT_ENOUGH".Translate();
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(content, DialogButtons.OKCancel, (DialogResult dialogResult) =>
        {
            onDialogClosed.Execute();
            if (dialogResult == DialogResult.OK)
            {
                MainMenuController mainMenuController = GameSystem.Instance.UIController.LobbyController.MainMenuController;
                if (costType == CostType.Coin)
                {
                    mainMenuController.ExchangeCoinController.NavigateTo();
                }
                else
                {
                    mainMenuController.ShopWindowController.TabType = ShopTabType.Diamond;
                    mainMenuController.ShopWindowController.NavigateTo();
                }
            }
        }, true);
    }

    /// <summary>
    /// Asks the player to confirm spending diamonds, with the caller's message (which states the
    /// price); onBuy runs only on OK.
    /// </summary>
    public void ShowDialogByDiamondBuy(string message, Action onBuy)
    {
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(message, DialogButtons.OKCancel, (DialogResult dialogResult) =>
        {
            if (dialogResult == DialogResult.OK)
            {
                onBuy.Execute();
            }
        }, true);
    }
}
