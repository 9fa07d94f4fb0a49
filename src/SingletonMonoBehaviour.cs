using UnityEngine;

/// <summary>
/// One live instance per type: the one in the scene, or a new object made on first access.
/// </summary>
public class SingletonMonoBehaviour<T> : UGUIBehaviour where T : MonoBehaviour
{
	private static T __instance;

	public static T Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so it is looked up again.
			if (__instance == null)
			{
				__instance = Object.FindObjectOfType<T>();
				if (__instance == null)
				{
					__instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return __instance;
		}
	}
}
