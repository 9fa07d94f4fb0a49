using UnityEngine;

/// <summary>
/// Base of the app's director, the object that lives for the whole run; found on first access.
/// </summary>
public class UGUIDirector<T> : MonoBehaviour where T : UGUIDirector<T>
{
	private static T __instance;

	public static T Instance
	{
		get
		{
			if (__instance == null)
				__instance = Object.FindObjectOfType<T>();
			return __instance;
		}
	}

	public virtual void DoDataExchange()
	{
	}
}
