using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of RecycledPrefab items, keyed by the Resources path of their prefab ("DotObject",
/// "LineObject", "LineShineEffect").
/// </summary>
public class PrefabRoot : SingletonMonoBehaviour<PrefabRoot>
{
	/// <summary>
	/// Every item made for a prefab key, in use or abandoned.
	/// </summary>
	public Dictionary<string, List<RecycledPrefab>> loadedPrefabMap = new Dictionary<string, List<RecycledPrefab>>();

	/// <summary>
	/// Reuses an abandoned item of the key or makes a new one from the prefab, then names it
	/// alias, puts it under parent, marks it occupied and shows it.
	/// </summary>
	public static RecycledPrefab GetItem(string prefabKey, string alias, Transform parent)
	{
		List<RecycledPrefab> itemList = Instance.GetItemList(prefabKey);
		itemList.RemoveAll((RecycledPrefab item) => item == null);

		RecycledPrefab found = itemList.Find((RecycledPrefab item) => item.RecycleState == RECYCLE_STATE.ABANDONED);
		if (found == null)
		{
			GameObject obj = Object.Instantiate(Resources.Load<GameObject>(prefabKey));
			found = obj.GetComponent<RecycledPrefab>();
			itemList.Add(found);
			found.Load();
		}

		found.ObjCached.name = alias;
		found.TfmCached.SetParent(parent, false);
		found.RecycleState = RECYCLE_STATE.OCCUPIED;
		found.ActiveObject = true;
		return found;
	}

	/// <summary>
	/// Abandons every item of the key; with removeAllItems they are also destroyed and forgotten.
	/// </summary>
	public static void AbandonAll(string prefabKey, bool removeAllItems)
	{
		List<RecycledPrefab> itemList = Instance.GetItemList(prefabKey);
		itemList.RemoveAll((RecycledPrefab item) => item == null);

		foreach (RecycledPrefab item in itemList.ToArray())
		{
			if (item.RecycleState == RECYCLE_STATE.OCCUPIED)
			{
				item.Abandon(true);
			}
			if (removeAllItems)
			{
				Object.Destroy(item.ObjCached);
			}
		}

		if (removeAllItems)
		{
			itemList.Clear();
		}
	}

	private List<RecycledPrefab> GetItemList(string prefabKey)
	{
		List<RecycledPrefab> itemList;
		if (!loadedPrefabMap.TryGetValue(prefabKey, out itemList))
		{
			itemList = new List<RecycledPrefab>();
			loadedPrefabMap.Add(prefabKey, itemList);
		}
		return itemList;
	}
}
