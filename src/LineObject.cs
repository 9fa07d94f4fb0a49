/*
 * Pooled UI view for one Line, fetched from PrefabRoot under ITEM_KEY and linked to its Line
 * through the line field. It draws the line either as a tiled set (objItemArray under
 * objLineParent) or as a minimap set (objMinimapItemArray under objMinimapLineParent). The Show
 * methods pick the parent, and the SetItemInfo methods pick the one active child. Width changes go
 * through RectTransform arrays built lazily from the GameObject arrays.
 */
using UnityEngine;
using UnityEngine.UI;
using MovableObject;

public class LineObject : RecycledPrefab
{
	public const string                 ITEM_KEY = "LineObject";

	public Line							line;

	public RectTransform				rtfmStart;
	public GameObject					objLineParent;
	public GameObject					objMinimapLineParent;
	public GameObject[]					objItemArray;
	public RectTransform                rtfmMinimapCenter;
	public Image                        sprMinimapLine;
	public GameObject[]					objMinimapItemArray;
	public RectTransform                rtfmEnd;
	
	public LineEvent                    eventTrigger;
				
	private RectTransform[]				__rtfmItemArray;
	/// <summary>
	/// Returns the tiled item at __lastSetIndex. Both SetItemInfo and SetminimapItemInfo write that
	/// index, and it starts at 0 until one of them runs.
	/// </summary>
	public RectTransform RtfmCenter
	{
		get { return (this.RtfmItemArray[this.__lastSetIndex]); }
	}
	/// <summary>
	/// Built on first access and reused afterwards, so objItemArray must be filled before then;
	/// later changes to that array are not picked up.
	/// </summary>
	public RectTransform[] RtfmItemArray
	{
		get
		{
			if (__rtfmItemArray != null)
			{
				return (__rtfmItemArray);
			}
			
			__rtfmItemArray = new RectTransform[this.objItemArray.Length];
			for (int index = 0; index < this.objItemArray.Length; index++)
			{
				__rtfmItemArray[index] = this.objItemArray[index].GetComponent<RectTransform>();
			}
			
			return (__rtfmItemArray);
		}
	}
	private RectTransform[]				__rtfmMinimapItemArray;
	/// <summary>
	/// Same lazy cache, built from objMinimapItemArray.
	/// </summary>
	public RectTransform[] RtfmMinimapItemArray
	{
		get
		{
			if (__rtfmMinimapItemArray != null)
			{
				return (__rtfmMinimapItemArray);
			}
			
			__rtfmMinimapItemArray = new RectTransform[this.objMinimapItemArray.Length];
			for (int index = 0; index < this.objMinimapItemArray.Length; index++)
			{
				__rtfmMinimapItemArray[index] = this.objMinimapItemArray[index].GetComponent<RectTransform>();
			}
			
			return (__rtfmMinimapItemArray);
		}
	}

	private int	__lastSetIndex;

	public static LineObject GetOrCreateItem(string alias, Transform tfmParent)
	{
		var lineObject = PrefabRoot.GetItem(LineObject.ITEM_KEY, alias, tfmParent) as LineObject;

		lineObject.TfmCached.localScale = Vector3.one;
		return lineObject;
	}

	#region Life cycle

	protected override void InitializeOnLoad()
	{
		base.InitializeOnLoad();
	}

	#endregion
	
	/// <summary>
	/// Changes only the x of sizeDelta, on every tiled item and on rtfmMinimapCenter, so each keeps
	/// its height.
	/// </summary>
	public void SetSizeDeltaX(float width)
	{
		this.RtfmItemArray.SafeArrayForEach(delegate(RectTransform rtfmItem)
		{
			rtfmItem.sizeDelta = rtfmItem.sizeDelta.SetX( width );
		});
		this.rtfmMinimapCenter.sizeDelta = this.rtfmMinimapCenter.sizeDelta.SetX( width );
	}

	/// <summary>
	/// Does the same for the minimap items; rtfmMinimapCenter is resized by both width methods.
	/// </summary>
	public void SetMinimapSizeDeltaX(float width)
	{
		this.RtfmMinimapItemArray.SafeArrayForEach(delegate(RectTransform rtfmItem)
		{
			rtfmItem.sizeDelta = rtfmItem.sizeDelta.SetX( width );
		});
		this.rtfmMinimapCenter.sizeDelta = this.rtfmMinimapCenter.sizeDelta.SetX( width );
	}
	
	/// <summary>
	/// sprMinimapLine stays hidden in every state these three methods set; only the two parents
	/// alternate.
	/// </summary>
	public void ShowMinimapLine()
	{
		CBUtility.SetActiveOptimizely( sprMinimapLine.gameObject, false );

		CBUtility.SetActiveOptimizely( objLineParent, false );
		CBUtility.SetActiveOptimizely( objMinimapLineParent, true );
	}

	public void ShowTiledLine()
	{
		CBUtility.SetActiveOptimizely( objMinimapLineParent, false );
		CBUtility.SetActiveOptimizely( sprMinimapLine.gameObject, false );
		CBUtility.SetActiveOptimizely( objLineParent, true );
	}

	public void Hide()
	{
		CBUtility.SetActiveOptimizely( objMinimapLineParent, false );
		CBUtility.SetActiveOptimizely( sprMinimapLine.gameObject, false );
		CBUtility.SetActiveOptimizely( objLineParent, false );
	}
	
	/// <summary>
	/// An index outside the array is ignored and leaves the active child and __lastSetIndex
	/// unchanged. Otherwise only the chosen child is active: with three items, index 1 shows item 1
	/// and hides 0 and 2.
	/// </summary>
	public void SetItemInfo(int index)
	{
		if (index < 0 || index > this.objItemArray.Length - 1)
		{
			return;
		}
		this.__lastSetIndex = index;
		for (int findex = 0; findex < this.objItemArray.Length; findex++)
		{
			CBUtility.SetActiveOptimizely( this.objItemArray[findex], index == findex );
		}
	}
	
	public void SetminimapItemInfo(int index)
	{				
		if (index < 0 || index > this.objMinimapItemArray.Length - 1)
		{
			return;
		}
		this.__lastSetIndex = index;
		for (int findex = 0; findex < this.objMinimapItemArray.Length; findex++)
		{
			CBUtility.SetActiveOptimizely( objMinimapItemArray[findex], index == findex );
		}
	}

	/// <summary>
	/// Breaks the link in both directions so the Line no longer points at a recycled view.
	/// </summary>
	public override void Abandon(bool disappear = true)
	{
		base.Abandon(disappear);

		if( this.line == null ) 
			return;

		this.line.lineObject = null;
		this.line = null;
	}

	/// <summary>
	/// Abandons every item under ITEM_KEY; removeAllItems is passed straight through to PrefabRoot.
	/// </summary>
	public static void ClearAll(bool removeAllItems = false)
	{
		PrefabRoot.AbandonAll( ITEM_KEY, removeAllItems );
	}
}
