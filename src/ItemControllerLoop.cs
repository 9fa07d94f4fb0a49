/*
 * Works with InfiniteScroll on the same object: once item setup finishes, it switches the parent
 * ScrollRect to unrestricted movement.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(InfiniteScroll))]
public class ItemControllerLoop : UIBehaviour, IInfiniteScrollSetup
{
	/// <summary>
	/// Set by OnPostSetupItems; OnUpdateItem reads it to decide whether to pass an index on to the
	/// item.
	/// </summary>
	bool isSetuped = false;

	public void OnPostSetupItems (InfiniteScroll infiniteScroll)
	{
		GetComponentInParent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
		isSetuped = true;
	}

	public void OnUpdateItem(int index, ScrollItem obj)
	{
		if(isSetuped)
			return;

		obj.UpdateItem(index);
	}
}
