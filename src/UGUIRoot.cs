using UnityEngine;

/// <summary>
/// The canvas root that holds every view. A view is the child object named by the view name,
/// made from the prefab of that name the first time it is asked for.
/// </summary>
public class UGUIRoot : SingletonMonoBehaviour<UGUIRoot>
{
	/// <summary>
	/// When true, the back key goes to the top popup's OnEscape, or else the current scene's.
	/// </summary>
	public bool EnableAndroidEscapeEvent { get; set; }

	/// <summary>
	/// The message of the modal indicator while it is shown, else null.
	/// </summary>
	public string IndicatorMessage { get; private set; }

	public bool IsBannerAreaShown { get; private set; } = true;

	private UGUIAlwaysOnHandler __alwaysOnHandler;
	public UGUIAlwaysOnHandler alwaysOnHandler
	{
		get
		{
			if (__alwaysOnHandler == null)
			{
				GameObject obj = new GameObject("AlwaysOn");
				obj.transform.SetParent(transform, false);
				__alwaysOnHandler = obj.AddComponent<UGUIAlwaysOnHandler>();
			}
			return __alwaysOnHandler;
		}
	}

	private int __screenWidth;
	private int __screenHeight;

	/// <summary>
	/// The view of that name: the existing child, or a new inactive one made from the prefab.
	/// </summary>
	internal UGUIViewController GetView(string viewName)
	{
		Transform tfmView = transform.Find(viewName);
		GameObject objView;
		if (tfmView != null)
		{
			objView = tfmView.gameObject;
		}
		else
		{
			objView = Object.Instantiate(Resources.Load<GameObject>(viewName), transform);
			objView.name = viewName;
			objView.SetActive(false);
		}
		return objView.GetComponent<UGUIViewController>();
	}

	/// <summary>
	/// The current scene when it is the play scene (or the tutorial built on it), else null.
	/// </summary>
	public PlaySceneHandler GetPlayScene()
	{
		return UGUIViewController.currentHandler as PlaySceneHandler;
	}

	/// <summary>
	/// The popup of type T made so far under the root, open or not; null if none.
	/// </summary>
	public T GetPopupFromCanvasView<T>() where T : UGUIPopup
	{
		return GetComponentInChildren<T>(true);
	}

	/// <summary>
	/// The screen's four corners in world space, from bottom left, clockwise.
	/// </summary>
	public Vector3[] GetScreenWorldCornerCameraSpace()
	{
		Vector3[] cornerArray = new Vector3[4];
		alwaysOnHandler.rtfmStretchedCameraSpace.GetWorldCorners(cornerArray);
		return cornerArray;
	}

	public void ShowIndicatorWithMessage(string message)
	{
		IndicatorMessage = message;
	}

	public void HideIndicatorWithMessage()
	{
		IndicatorMessage = null;
	}

	/// <summary>
	/// The banner-ad area is hidden for a user who paid.
	/// </summary>
	public void UpdateBannerStatus(bool isRich)
	{
		IsBannerAreaShown = !isRich;
	}

	void Update()
	{
		if (__screenWidth != Screen.width || __screenHeight != Screen.height)
		{
			bool isFirst = __screenWidth == 0;
			__screenWidth = Screen.width;
			__screenHeight = Screen.height;
			UGUIScene scene = UGUIViewController.currentHandler as UGUIScene;
			if (!isFirst && scene != null)
			{
				scene.OnChangedScreenAspect();
			}
		}

		if (EnableAndroidEscapeEvent && Input.GetKeyDown(KeyCode.Escape))
		{
			UGUIViewController target = UGUIPopup.IsOpen() ? UGUIPopup.TopPopup : UGUIViewController.currentHandler;
			if (target != null && !target.IsLocked)
			{
				target.OnEscape();
			}
		}
	}

	void OnDestroy()
	{
		// The views go with the root.
		UGUIViewController.currentHandler = null;
		UGUIPopup.ForgetAll();
	}
}
