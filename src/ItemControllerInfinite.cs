/*
 * Hooks into InfiniteScroll's setup: adds OnUpdateItem as a listener on the scroll's item-update
 * event, so each item redraws for the index it is given, and makes the parent ScrollRect move
 * unrestricted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerInfinite : UIBehaviour, IInfiniteScrollSetup
{
	public void OnPostSetupItems (InfiniteScroll infiniteScroll)
	{
        infiniteScroll.onUpdateItem.AddListener(OnUpdateItem);
        GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
	}

	public void OnUpdateItem(int index, ScrollItem obj)
	{
        obj.UpdateItem(index);
	}
}
