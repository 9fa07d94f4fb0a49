/*
 * Fills one row of the store scroll list from Data.root.storePopupItemArray at a row index. Set
 * resolves the row's shop item by key, shows the price, coin sprite and name, and toggles the
 * layout for the row type. It enables the purchase buttons only when the item can be bought.
 * Buying goes through StoreService, or through a rewarded video for the VIDEO row; the parent
 * StorePopupHandler stays locked until the result arrives and is then refreshed.
 */
using UnityEngine;
using Holoville.HOTween;
using TMPro;
using PriveLio;
using PriveLio.Diagnostics;

public class StoreItemHandler : ScrollItem
{
    public Data.StorePopupItem popupItem;
    /// <summary>
    /// Resolved in Set, and null when the row key has no store entry, which the VIDEO row relies
    /// on.
    /// </summary>
    [System.NonSerialized]
    public ShopItem shopItem;

    public TextMeshProUGUI[] lblPriceArray;
    public TextMeshProUGUI[] lblCountArray;
    public GameObject[] lblCoinSprArray;
    [Header("Special Offer")]
    public GameObject objSpecialOffer;
    public GameObject objSpecialOffer_type2;
    [Header("Normal")]
    public GameObject objNormalItem;
    public GameObject objHint;

    public GameObject objAdfree;
    public Sprite[] CoinSprTex;
    public GameObject objHotRibbon;
    public GameObject objBestRibbon;
    [Header("Video")]
    public GameObject objVideo;

    public UGUIButton[] btnPurchaseArray;

    /// <summary>
    /// Write-only; pushes the same state to every purchase button.
    /// </summary>
    public bool Interactable
    {
        set
        {
            System.Array.ForEach(this.btnPurchaseArray, (UGUIButton btn) =>
                btn.ChangeInteractableTo(value));
        }
    }

    public override void UpdateItemImpl(int index)
    {
        this.Set(index);
    }

    /// <summary>
    /// Special offer rows are taller, 161 against 110.5 for every other type, and use the same
    /// index as Set.
    /// </summary>
    public override float GetVirtualLength(int index)
    {
        if (Data.root.storePopupItemArray[index].itemType == (int)Data.StoreItemType.special
         || Data.root.storePopupItemArray[index].itemType == (int)Data.StoreItemType.special_type2)
        {
            return 161f;
        }

        return 110.5f;
    }

    public void Set(int index)
    {
        this.popupItem = Data.root.storePopupItemArray[index];

        // Looks up the row's itemKey in the store catalog. Price and coin sprite are set only when
        // it is found, so missing items keep their previous labels.
        shopItem = PriveLio.Context.UncleBill.GetShopItemByID(this.popupItem.itemKey);
        if (shopItem != null)
        {
            Debug.Log("shop - name :" + shopItem.name + "coin:" + shopItem.price + "servercoin:" + shopItem.serverPrice);
            System.Array.ForEach(this.lblPriceArray, (TextMeshProUGUI label) =>
                label.text = string.Format("{0}", shopItem.GetServerPrice()));

            // The coin sprite is chosen by row index, so CoinSprTex needs an entry for every row.
            System.Array.ForEach(this.lblCoinSprArray, (GameObject ObjSpr) =>
                ObjSpr.GetComponent<UnityEngine.UI.Image>().sprite = CoinSprTex[index]);
        }
        else
        {
            Debug.Log("NotShop:" + this.popupItem.itemKey);
        }

        System.Array.ForEach(this.lblCountArray, (TextMeshProUGUI label) =>
            label.text = this.popupItem.displayName);
        // special offer
        CBUtility.SetActiveOptimizely(
            this.objSpecialOffer, 
            this.popupItem.itemType == (int)Data.StoreItemType.special);

        CBUtility.SetActiveOptimizely(
          this.objSpecialOffer_type2,
          this.popupItem.itemType == (int)Data.StoreItemType.special_type2);

        // normal item
        CBUtility.SetActiveOptimizely(
            this.objNormalItem,
            this.popupItem.itemType == (int)Data.StoreItemType.normal || 
            this.popupItem.itemType == (int)Data.StoreItemType.hot ||
            this.popupItem.itemType == (int)Data.StoreItemType.best);

        // video item
        CBUtility.SetActiveOptimizely(
           this.objVideo,
           this.popupItem.itemType == (int)Data.StoreItemType.video);

        CBUtility.SetActiveOptimizely(this.objBestRibbon, this.popupItem.itemType == (int)Data.StoreItemType.best);
        CBUtility.SetActiveOptimizely(this.objHotRibbon, this.popupItem.itemType == (int)Data.StoreItemType.hot);

        // Only the adsfree row swaps the hint graphic for the ad-free one.
        bool isItem_adsfree = this.popupItem.itemKey.Trim().Equals("adsfree");
        CBUtility.SetActiveOptimizely(this.objHint, !isItem_adsfree);
        CBUtility.SetActiveOptimizely(this.objAdfree, isItem_adsfree);

        // interactable 처리
        bool isPurchasableItem = this.IsAvailableForPurchase(this.shopItem);

        this.Interactable = isPurchasableItem;
    }

    private void SetVideoItem()
    {
    }

    /// <summary>
    /// A null shop item is purchasable only for the VIDEO row, and only when a video can be shown.
    /// Otherwise, owned adsfree, starterpack or adsfreepack items are blocked and anything else is
    /// allowed.
    /// </summary>
    private bool IsAvailableForPurchase(ShopItem shopItem)
    {
        if (shopItem == null)
        {
            if (this.popupItem.itemKey.Equals("VIDEO"))
            {
                return CBUtility.IsPossibleToShowVideo();
            }

            return false;
        }

        bool result = !shopItem.consumable;

        // adsfree.
        if (shopItem.id.Trim().Equals("adsfree") && Wallet.GetItemCount("adsfree") > 0)
        {
            return false;
        }

        // starterpack.
        if (shopItem.id.Trim().Equals("starterpack") && Wallet.GetItemCount("starterpack") > 0)
        {
            return false;
        }

        // adsfreepack
        if (shopItem.id.Trim().Equals("adsfreepack") && Wallet.GetItemCount("adsfreepack") > 0)
        {
            return false;
        }

        return true;
    }

    private void HandleOnEarnHint()
    {
        DWATTHelper.logEvent("UseVideoAds", "Complete", string.Empty);

        // The coin reward matches the 20 shown by the HintPopup opened after the video.
        int hintCount = 20;
        CBUtility.Gain("coin", hintCount);
    }

    public void HandleOnClickBuyButton()
    {
        StorePopupHandler storePopup = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPopupFromCanvasView<StorePopupHandler>();
        Debugger.Assert(storePopup != null, "store popup : null");

        // Rows without a shop item never reach the store. The VIDEO row plays a rewarded video,
        // granting the reward only on success but refreshing and unlocking the popup in either
        // case.
        if (this.shopItem == null)
        {
            if (this.popupItem.itemKey.Equals("VIDEO"))
            {
              storePopup.LockImpl(string.Empty);
                CBUtility.ShowVideo("playscene", (bool success) =>
                {
                    // earn
                    if (success)
                    {
                        this.HandleOnEarnHint();
                        UGUIPopup.ShowPopup("HintPopup", new UGUIRoot.Parameter().Set("hintCount", 20));
                    }

                    storePopup.DoDataExchange();
                    storePopup.UnlockImpl();
                });
            }

            Debugger.Log("buy failed. shopItem is null");
            return;
        }

        // The popup stays locked and the loading indicator stays shown until the purchase
        // callback. That callback refreshes the rows and unlocks whether or not the purchase
        // succeeded.
        storePopup.LockImpl(string.Empty);

        SingletonMonoBehaviour<UGUIRoot>.Instance.ShowIndicatorWithMessage("Loading...");

        StoreService.ProcessBuyItem(
            shopItem,
            (bool success) =>
            {
                string shopItemName = (shopItem == null) ? "empty" : shopItem.id;
                Debugger.Log("purhcase(" + shopItemName + ") result: " + success);

                storePopup.DoDataExchange();
                storePopup.UnlockImpl();

                SingletonMonoBehaviour<UGUIRoot>.Instance.HideIndicatorWithMessage();
            });
    }
}
