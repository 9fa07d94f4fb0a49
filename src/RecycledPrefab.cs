using UnityEngine;

/// <summary>
/// An item pooled by PrefabRoot: handed out by PrefabRoot.GetItem, given back with Abandon.
/// </summary>
public class RecycledPrefab : CachedMonoBehaviour
{
	public RECYCLE_STATE RecycleState { get; internal set; }

	public bool ActiveObject
	{
		get { return ObjCached.activeSelf; }
		set
		{
			if (ObjCached.activeSelf != value)
				ObjCached.SetActive(value);
		}
	}

	/// <summary>
	/// Runs once, when PrefabRoot has just made the item.
	/// </summary>
	protected virtual void InitializeOnLoad()
	{
	}

	internal void Load()
	{
		InitializeOnLoad();
	}

	/// <summary>
	/// Returns the item to the pool, so GetItem may hand it out again; hides it unless disappear
	/// is false.
	/// </summary>
	public virtual void Abandon(bool disappear = true)
	{
		RecycleState = RECYCLE_STATE.ABANDONED;
		if (disappear)
		{
			ActiveObject = false;
		}
	}
}
