/*
 * Offers to unlock a locked package, showing its star requirement and in-app price.
 * OpenUnlockPackagePopup opens it only for a locked package, passing the package and its widget. A
 * successful purchase refreshes the package lock state and the widget, then closes the popup.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using TMPro;

public class UnlockPackagePopupHandler : UGUIPopup
{
    public TextMeshProUGUI lblStarCount;

    public TextMeshProUGUI lblPrice;

    private Data.Package __package;

    private ShopItem __shopItem;

    private PackageWidgetHandler __widgetHandler;

    public static bool IsAvailable(Data.Package package)
    {
        if (package == null)
        {
            return false;
        }

        return package.record.isLocked;
    }

    /// <summary>
    /// Returns false without opening anything when the package is null or already unlocked.
    /// </summary>
    public static bool OpenUnlockPackagePopup(Data.Package package, PackageWidgetHandler widgetHandler)
    {
        if (UnlockPackagePopupHandler.IsAvailable(package) == false)
        {
            return false;
        }

        UGUIPopup.ShowPopup("UnlockPackagePopup", new UGUIRoot.Parameter().
            Set("package", package).Set("widget", widgetHandler));

        return true;
    }

    // bi-direction
    public override void DoDataExchange()
    {
    }

    // events,
    public override void OnEscape()
    {
    }

    public override void OnLeaveView()
    {
    }

    /// <summary>
    /// Expects the package and widget keys set by OpenUnlockPackagePopup.
    /// </summary>
    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        this.__package = (Data.Package)enterParameter["package"];
        // The shop item comes from the package's IAP key and may be null, which makes
        // HandleOnClickUnlockButton return without buying.
        this.__shopItem = PriveLio.Context.UncleBill.GetShopItemByID(this.__package.GetIAPKey());
        this.__widgetHandler = (PackageWidgetHandler)enterParameter["widget"];

        this.Set();
    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    public void Set()
    {
        this.lblStarCount.text = this.__package.unlockCondition.starCount.ToString();
        this.lblPrice.text = CBUtility.GetItemPrice(this.__package.GetIAPKey());
    }

    public void HandleOnClickUnlockButton()
    {
        if (this.__shopItem == null)
        {
            Debugger.Log("buy failed. shopItem is null");
            return;
        }

        StoreService.ProcessBuyItem(
            this.__shopItem,
            (bool success) =>
            {
                // On failure the popup stays open, so the player can retry or close it.
                if (success == false)
                    return;

                LocalDataCenter.packageUnlocker.UpdatePackageLockingStatus();
                this.__widgetHandler.UpdateItem();
                this.Close();
            });
    }

    public void HandleOnClickCloseButton()
    {
        this.Close();
    }
}
