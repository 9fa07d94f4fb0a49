/*
 * Hosts the store's infinite scroll of StoreItemHandler rows and a restore-purchases action.
 * DoDataExchange builds the scroll the first time and refreshes it afterward, and item rows call
 * it after a purchase to redraw their state.
 */
using UnityEngine;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using TMPro;

public class StorePopupHandler : UGUIPopup
{
    public TextMeshProUGUI lblHintCount;

    public SnapScrollRect scrollRoot;
    #region UGUIPopup
    // bi-direction
    public override void DoDataExchange()
    {
        // The started flag decides between the one-time Set and later Refresh calls.
        if (this.scrollRoot.infiniteScroll.started == false)
        {
			this.scrollRoot.infiniteScroll.started = true;
            this.scrollRoot.infiniteScroll.Set();
        }
        else
        {
            this.scrollRoot.infiniteScroll.Refresh();
        }
    }

    // events
    public override void OnEscape()
    {
        // Escape closes the popup, like the close button.
        this.HandleOnClickClose();
    }

    public override void OnLeaveView()
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
    }

    public override void OnPreShowAnim()
    {
        base.OnPreShowAnim();

        this.DoDataExchange();

        // DoDataExchange above has already set started, so the item count applied here takes
        // effect through the Refresh below, even on first show.
        int itemCount = Data.root.storePopupItemArray.Length;

        this.scrollRoot.infiniteScroll.limited.max = itemCount;

        if (this.scrollRoot.infiniteScroll.started == false)
        {
            this.scrollRoot.infiniteScroll.started = true;
            this.scrollRoot.infiniteScroll.Set();
        }
        else
        {
            this.scrollRoot.infiniteScroll.Refresh();
        }
    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }
    #endregion

    public void HandleOnClickRestoreButton()
    {
        // Locking and the indicator block input until the restore callback undoes both.
        this.LockImpl(string.Empty);

        SingletonMonoBehaviour<UGUIRoot>.Instance.ShowIndicatorWithMessage("Loading...");

        // The rows are refreshed and the popup is unlocked whether restore succeeds or fails.
        StoreService.ProcessRestoreAllPurchases((bool success) =>
        {
            if (success == false)
            {
                Debugger.Log("resotre failed");
            }
            this.DoDataExchange();

            this.UnlockImpl();

            SingletonMonoBehaviour<UGUIRoot>.Instance.HideIndicatorWithMessage();
        });
    }

    public void HandleOnClickClose()
    {
        this.Close();
    }
}
