using UnityEngine;

/// <summary>
/// Caches the transform, rect transform and game object on first access, as ScrollItem does.
/// </summary>
public class CachedMonoBehaviour : UGUIBehaviour
{
	private RectTransform __rtfmCached;
	public RectTransform RtfmCached
	{
		get
		{
			if (__rtfmCached == null)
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
			if (__objCached == null)
				__objCached = gameObject;
			return __objCached;
		}
	}
}
