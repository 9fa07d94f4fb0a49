/*
 * Base class for list items: caches its transform and GameObject lookups, remembers the index last
 * drawn, and leaves the actual drawing to subclasses.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class ScrollItem : UIBehaviour
{
	private RectTransform __rtfmCached;
	public RectTransform RtfmCached
	{
		get
		{
			if (__rtfmCached != null)
				return __rtfmCached;

			__rtfmCached = GetComponent<RectTransform>();
			return __rtfmCached;
		}
	}

	private Transform __tfmCached;
	public Transform TfmCached
	{
		get
		{
			if (__tfmCached == null)
				__tfmCached = transform;
			return __tfmCached;
		}
	}

	private GameObject __objCached;
	public GameObject ObjCached
	{
		get
		{
			if (__objCached != null)
				return __objCached;

			__objCached = gameObject;
			return __objCached;
		}
	}

	/// <summary>
	/// Zero until UpdateItem(int) is first called; UpdateItem() redraws this index.
	/// </summary>
	private int __lastIndex;

	public void UpdateItem()
	{
		UpdateItemImpl(__lastIndex);
	}

	public void UpdateItem(int index)
	{
		__lastIndex = index;
		UpdateItemImpl(index);
	}

	public abstract void UpdateItemImpl(int index);

	/// <summary>
	/// Returns 0 unless a subclass overrides it.
	/// </summary>
	public virtual float GetVirtualLength(int index)
	{
		return 0f;
	}
}
