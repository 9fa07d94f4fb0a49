/*
 * Limits an InfiniteScroll to max items: after setup it sizes its own RectTransform to hold
 * exactly that many items, and item updates hide any item whose index falls outside that range.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLimited : UIBehaviour, IInfiniteScrollSetup
{
    [Range(1, 999)]
    [SerializeField]
    public int max = 30;

    public float freeSpace;

    public void OnPostSetupItems (InfiniteScroll infiniteScroll)
	{
		// Clearing listeners first leaves this controller's handler as the only one, even if setup
		// runs more than once.
		infiniteScroll.onUpdateItem.RemoveAllListeners();
		infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);

		var rectTransform = GetComponent<RectTransform>();
		var size = rectTransform.sizeDelta;
		if(infiniteScroll.direction == InfiniteScroll.Direction.Vertical)
		{
            // The content length along the scroll axis is the length of max items plus freeSpace,
            // so the view stops after the last item.
            size.y = infiniteScroll.GetTotalLengthWhenSetSize(max) + freeSpace;
		}
		else if(infiniteScroll.direction == InfiniteScroll.Direction.Horizontal)
		{
            size.x = infiniteScroll.GetTotalLengthWhenSetSize(max) + freeSpace;
		}
		rectTransform.sizeDelta = size;
	}

	public void OnUpdateItem(int index, ScrollItem obj)
	{
		// Only indexes 0 to max-1 are shown; with max 30, index 30 or -1 deactivates the item's
		// object instead of updating it.
		if(0 <= index && index < max)
		{
            CBUtility.SetActiveOptimizely(obj.ObjCached, true);
			var item = obj.GetComponentInChildren<ScrollItem>();
			item.UpdateItem(index);
		}
		else
		{
            CBUtility.SetActiveOptimizely(obj.ObjCached, false);
        }
	}
}
