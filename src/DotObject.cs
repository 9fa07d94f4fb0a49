/*
 * Pooled UI view for one board dot, fetched from PrefabRoot under the key "DotObject" and switched
 * between looks by toggling five child objects. Several Show methods also set a sprite from an
 * index the caller supplies, so that index must fall inside the matching sprite array. A DotObject
 * and its Dot point at each other, and Abandon removes that link when the view goes back to the
 * pool.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DotObject : RecycledPrefab
{
	[Header("Link Directly")]
	public Sprite[] lineSpriteArray;

	/// <summary>
	/// Back-reference to the Dot this view draws; MiniCtrl.CreateDotObject sets it and Abandon
	/// clears it.
	/// </summary>
	[Header("")]
	public Dot dot;

	/// <summary>
	/// Dot ++++
	/// </summary>
	public TMPro.TextMeshProUGUI	lblCount;
	/// <summary>
	/// Child visuals toggled by the Show methods: each leaves exactly one of them active, except
	/// ShowEmptyAndFixedDot, which turns on objDot and objFixed together; Hide turns all five off.
	/// </summary>
	public GameObject				objDot;
	public GameObject				objFixed;
	public GameObject				objMiniMap;
	public GameObject				objUsedMiniMap;
	public GameObject				objDotEmpty;
	public RectTransform			rtfmDot;
	/// <summary>
	/// Mini_Dot_ColorSpr is indexed by a line colour index in ShowMinimapUsedDot and Dot_ColorSpr_B
	/// by DotColorIndex in ShowFixedDot; ShowDot reads Dot_Spr[0] and Dot_Spr[1], so Dot_Spr needs
	/// at least two entries.
	/// </summary>
	public Sprite[]					Mini_Dot_ColorSpr;
	public Sprite[]					Dot_ColorSpr_B;
	public Sprite[]					Dot_Spr;
	/// <summary>
	/// Dot ----
	/// </summary>

	[NonSerialized]
	public Vector3		cachedScreenSpacePos;

	/// <summary>
	/// GetOrCreateItem resets this to true on every fetch, so a value set during an earlier use
	/// does not carry over.
	/// </summary>
	[NonSerialized]
	public bool			allowSearchCursorTarget = true;

	/// <summary>
	/// Gets an instance for the alias and parent from PrefabRoot, then resets the state a recycled
	/// item could still hold: root scale goes back to one, and the count label shows only in debug
	/// mode.
	/// </summary>
	public static DotObject GetOrCreateItem(string alias, Transform tfmParent)
	{
		var dotObject = PrefabRoot.GetItem("DotObject", alias, tfmParent) as DotObject;

		CBUtility.SetActiveOptimizely( dotObject.lblCount.gameObject, GameConfiguration.IsDebugMode );
		dotObject.allowSearchCursorTarget = true;
		dotObject.TfmCached.localScale = Vector3.one;

		return dotObject;
	}

	

	#region Life cycle

	protected override void InitializeOnLoad()
	{
		base.InitializeOnLoad();
	}

	#endregion


	// dot ----
	public void CachingScreenSpacePosition( Camera targetCamera )
	{
		// Stores the rect's screen-space position for the given camera so later code can read
		// cachedScreenSpacePos without recomputing it; the value goes stale if the layout or
		// camera moves.
		cachedScreenSpacePos = this.RtfmCached.RectTransformToScreenSpace( targetCamera );
	}
	public void ShowDot( bool isReceivedGiftLev )
	{
		CBUtility.SetActiveOptimizely( objDot, true );
		CBUtility.SetActiveOptimizely( objFixed, false );
		CBUtility.SetActiveOptimizely( objMiniMap, false );
		CBUtility.SetActiveOptimizely( objDotEmpty, false );
		CBUtility.SetActiveOptimizely( objUsedMiniMap, false );

		Vector3 adjSize;
		// Without the received-gift flag the dot uses Dot_Spr[1] at scale 2.2; with it, Dot_Spr[0]
		// at 2.3. The scale is set on objDot itself, not on the root that GetOrCreateItem resets.
		if( !isReceivedGiftLev )
		{
			objDot.GetComponent<Image>().sprite = Dot_Spr[1];
			adjSize = new Vector3( 2.2f, 2.2f, 2.2f );
			objDot.transform.localScale = adjSize;
		}
		else
		{
			objDot.GetComponent<Image>().sprite = Dot_Spr[0];
			adjSize = new Vector3( 2.3f, 2.3f, 2.3f );
			objDot.transform.localScale = adjSize;
		}
	}

	public void ShowFixedDot( int DotColorIndex = 0 )
	{
		CBUtility.SetActiveOptimizely(objDot	     , false);
		CBUtility.SetActiveOptimizely(objFixed	     , true);
		CBUtility.SetActiveOptimizely(objMiniMap	 , false);
		CBUtility.SetActiveOptimizely(objDotEmpty	 , false);
		CBUtility.SetActiveOptimizely(objUsedMiniMap , false);

		// DotColorIndex selects the fixed-dot sprite from Dot_ColorSpr_B and must be below its
		// length; the default 0 takes the first entry.
		if( DataContainer<Data.Root>.GetPostfix() == "A" )
		{
			objFixed.GetComponent<Image>().sprite = Dot_ColorSpr_B[DotColorIndex];
		}
		else
		{
			objFixed.GetComponent<Image>().sprite = Dot_ColorSpr_B[DotColorIndex];
		}
	}
	public void ShowEmptyAndFixedDot()
	{
		// Shows the plain dot and the fixed image at the same time.
		CBUtility.SetActiveOptimizely(objDot	     , true);
		CBUtility.SetActiveOptimizely(objFixed	     , true);
		CBUtility.SetActiveOptimizely(objMiniMap	 , false);
		CBUtility.SetActiveOptimizely(objDotEmpty	 , false);
		CBUtility.SetActiveOptimizely(objUsedMiniMap , false);
	}
	public void ShowMinimapDot()
	{
		CBUtility.SetActiveOptimizely(objDot	     , false);
		CBUtility.SetActiveOptimizely(objFixed	     , false);
		CBUtility.SetActiveOptimizely(objMiniMap	 , true);
		CBUtility.SetActiveOptimizely(objUsedMiniMap , false);
		CBUtility.SetActiveOptimizely(objDotEmpty	 , false);
	}
	public void ShowMinimapUsedDot( int DotColorIndex = 0 )
	{
		CBUtility.SetActiveOptimizely(objDot	     , false);
		CBUtility.SetActiveOptimizely(objFixed	     , false);
		CBUtility.SetActiveOptimizely(objMiniMap	 , false);
		CBUtility.SetActiveOptimizely(objUsedMiniMap , true);
		CBUtility.SetActiveOptimizely(objDotEmpty	 , false);

		// MiniCtrl passes Line.ColorIndex here, so every colour index in use needs an entry in
		// Mini_Dot_ColorSpr.
		objUsedMiniMap.GetComponent<Image>().sprite = Mini_Dot_ColorSpr[DotColorIndex];
	}
	public void ShowEmptyDot()
	{
		CBUtility.SetActiveOptimizely(objDot	     , false);
		CBUtility.SetActiveOptimizely(objFixed	     , false);
		CBUtility.SetActiveOptimizely(objMiniMap	 , false);
		CBUtility.SetActiveOptimizely(objUsedMiniMap , false);
		CBUtility.SetActiveOptimizely(objDotEmpty	 , true);
	}
	public void Hide()
	{
		CBUtility.SetActiveOptimizely(objDot	     , false);
		CBUtility.SetActiveOptimizely(objFixed	     , false);
		CBUtility.SetActiveOptimizely(objMiniMap	 , false);
		CBUtility.SetActiveOptimizely(objUsedMiniMap , false);
		CBUtility.SetActiveOptimizely(objDotEmpty	 , false);
	}

	public override void Abandon(bool disappear = true)
	{
		// The base Abandon runs first, then the view detaches from its Dot. The else-if clears
		// only one slot, so a view held as both dotObject and fixedDotObject clears only
		// dotObject. this.dot is dropped only once neither slot holds a view.
		base.Abandon(disappear);

		if( this.dot == null )
			return;
			
		if(this.dot.dotObject == this)
		{
			this.dot.dotObject = null;
		}
		else if( this.dot.fixedDotObject == this )
		{
			this.dot.fixedDotObject = null;
		}

		if(	this.dot.dotObject == null &&
			this.dot.fixedDotObject == null )
		{
			this.dot = null;
		}
	}
	
	/// <summary>
	/// Abandons every item under the "DotObject" key; removeAllItems is passed straight through to
	/// PrefabRoot.
	/// </summary>
	public static void ClearAll(bool removeAllItems = false)
	{
		PrefabRoot.AbandonAll("DotObject", removeAllItems);
	}
}
