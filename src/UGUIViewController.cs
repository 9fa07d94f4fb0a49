using System.Collections;
using UnityEngine;

/// <summary>
/// Common base of scenes and popups. A view is a child object of UGUIRoot named by the view name.
/// </summary>
public abstract class UGUIViewController : CachedMonoBehaviour, IHandlerBase
{
	/// <summary>
	/// The scene shown now, null before the first scene.
	/// </summary>
	public static UGUIViewController currentHandler;

	public Camera sceneMainCamera;
	public Canvas sceneMainCanvas;

	/// <summary>
	/// The parameter the view was opened with.
	/// </summary>
	protected Parameter _storedOpenParameter;

	private bool __isLocked;

	/// <summary>
	/// True between LockImpl and UnlockImpl: the view takes no input (taps, back key).
	/// </summary>
	public bool IsLocked
	{
		get { return __isLocked; }
	}

	public abstract void DoDataExchange();
	public abstract void OnEscape();
	public abstract void OnEnterView(Parameter enterParameter);
	public abstract void OnLeaveView();

	public virtual void OnPreEnterView(Parameter enterParameter)
	{
		_storedOpenParameter = enterParameter;
	}

	public virtual UGUITransitionBase.TransitionType GetTransitionInType()
	{
		return UGUITransitionBase.TransitionType.FADE;
	}

	public virtual UGUITransitionBase.TransitionType GetTransitionOutType()
	{
		return UGUITransitionBase.TransitionType.FADE;
	}

	/// <summary>
	/// Blocks input to the view. A flag, not a counter: one UnlockImpl undoes any number of locks.
	/// </summary>
	public void LockImpl(string message)
	{
		__isLocked = true;
	}

	public void UnlockImpl()
	{
		__isLocked = false;
	}

	/// <summary>
	/// Closes the view (see CloseView), then calls onClose with the parameter.
	/// </summary>
	protected virtual IEnumerator CoClose(Parameter parameter, UGUIParamDelegate onClose)
	{
		CloseView();
		if (onClose != null)
		{
			onClose(parameter);
		}
		yield break;
	}

	/// <summary>
	/// Runs CoClose on the UI root, which stays active while the view itself may not be.
	/// </summary>
	private protected void StartClose(Parameter parameter, UGUIParamDelegate onClose)
	{
		SingletonMonoBehaviour<UGUIRoot>.Instance.StartCoroutine(CoClose(parameter, onClose));
	}

	/// <summary>
	/// Leaves the view, drops its lock and hides it.
	/// </summary>
	private protected virtual void CloseView()
	{
		OnLeaveView();
		__isLocked = false;
		ObjCached.SetActive(false);
	}
}
