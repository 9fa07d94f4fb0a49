using UnityEngine;

/// <summary>
/// A full-screen view; one scene is current at a time (UGUIViewController.currentHandler).
/// </summary>
public abstract class UGUIScene : UGUIViewController
{
	/// <summary>
	/// Scalers of the scene's centre content; the cursor copies the scale of the first one.
	/// </summary>
	public UGUICenterScaler[] centerScalerArray;

	/// <summary>
	/// Closes the current scene (its OnLeaveView ends first), then opens the named one:
	/// OnPreEnterView, the in transition, OnEnterView, all with the given parameter, and then
	/// onDone.
	/// </summary>
	public static void ChangeTo(string sceneName, Parameter parameter = null, UGUIParamDelegate onDone = null)
	{
		UGUIScene current = currentHandler as UGUIScene;
		if (current == null)
		{
			Enter(sceneName, parameter, onDone);
			return;
		}
		current.StartClose(parameter, (Parameter closeParameter) =>
		{
			Enter(sceneName, parameter, onDone);
		});
	}

	private static void Enter(string sceneName, Parameter parameter, UGUIParamDelegate onDone)
	{
		UGUIRoot root = SingletonMonoBehaviour<UGUIRoot>.Instance;
		UGUIScene scene = (UGUIScene)root.GetView(sceneName);

		currentHandler = scene;
		scene.ObjCached.SetActive(true);
		SetActiveAll(scene.GetGoogleOnlyObjectArray(), true);
		SetActiveAll(scene.GetAppleOnlyObjectArray(), false);
		SetActiveAll(scene.GetEditorOnlyObjectArray(), Application.isEditor);

		scene._storedOpenParameter = parameter;
		scene.OnPreEnterView(parameter);
		// Asked after OnPreEnterView, which may decide the answer.
		if (scene.GetTransitionInType() == UGUITransitionBase.TransitionType.FADE)
		{
			root.alwaysOnHandler.FadeOut(-1f);
			root.alwaysOnHandler.FadeIn();
		}
		scene.OnEnterView(parameter);

		if (onDone != null)
		{
			onDone(parameter);
		}
	}

	private static void SetActiveAll(GameObject[] objArray, bool active)
	{
		if (objArray == null)
			return;
		foreach (GameObject obj in objArray)
		{
			obj.SetActive(active);
		}
	}

	/// <summary>
	/// Called on the current scene when the screen size changes.
	/// </summary>
	public virtual void OnChangedScreenAspect()
	{
	}

	/// <summary>
	/// Objects shown only on Google (Android) builds; the build here is an Android one.
	/// </summary>
	public virtual GameObject[] GetGoogleOnlyObjectArray()
	{
		return null;
	}

	/// <summary>
	/// Objects shown only on Apple builds, so hidden here.
	/// </summary>
	public virtual GameObject[] GetAppleOnlyObjectArray()
	{
		return null;
	}

	/// <summary>
	/// Objects shown only in the Unity editor.
	/// </summary>
	public virtual GameObject[] GetEditorOnlyObjectArray()
	{
		return null;
	}
}
