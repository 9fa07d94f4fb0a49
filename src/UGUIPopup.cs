using System.Collections.Generic;

/// <summary>
/// A view shown over the current scene. Popups stack; the last one opened is on top.
/// </summary>
public abstract class UGUIPopup : UGUIViewController
{
	private static readonly List<UGUIPopup> __openPopupList = new List<UGUIPopup>();

	/// <summary>
	/// The open popups in the order they were opened; the last one is on top.
	/// </summary>
	public static IReadOnlyList<UGUIPopup> openPopups
	{
		get { return __openPopupList; }
	}

	/// <summary>
	/// The open popup on top, or null.
	/// </summary>
	public static UGUIPopup TopPopup
	{
		get { return __openPopupList.Count > 0 ? __openPopupList[__openPopupList.Count - 1] : null; }
	}

	private UGUIParamDelegate __onExit;

	/// <summary>
	/// Opens the named popup on top: OnPreEnterView, OnPreShowAnim, OnEnterView, OnShowAnim.
	/// onExit runs after it has closed.
	/// </summary>
	public static void ShowPopup(string popupName, Parameter parameter = null, UGUIParamDelegate onExit = null)
	{
		UGUIPopup popup = (UGUIPopup)SingletonMonoBehaviour<UGUIRoot>.Instance.GetView(popupName);

		__openPopupList.Remove(popup);
		__openPopupList.Add(popup);
		popup.__onExit = onExit;
		popup.TfmCached.SetAsLastSibling();
		popup.ObjCached.SetActive(true);

		popup._storedOpenParameter = parameter;
		popup.OnPreEnterView(parameter);
		popup.OnPreShowAnim();
		popup.OnEnterView(parameter);
		popup.OnShowAnim();
	}

	public static bool IsOpen()
	{
		return __openPopupList.Count > 0;
	}

	/// <summary>
	/// Closes the popup (OnHideAnim, OnLeaveView, hidden), then calls paramDelegate and the onExit
	/// given to ShowPopup, both with parameter. Closing a popup that is not open does nothing.
	/// </summary>
	public void Close(Parameter parameter = null, UGUIParamDelegate paramDelegate = null)
	{
		if (!__openPopupList.Contains(this))
			return;

		UGUIParamDelegate onExit = __onExit;
		__onExit = null;
		StartClose(parameter, (Parameter closeParameter) =>
		{
			if (paramDelegate != null)
				paramDelegate(closeParameter);
			if (onExit != null)
				onExit(closeParameter);
		});
	}

	private protected override void CloseView()
	{
		OnHideAnim();
		base.CloseView();
		__openPopupList.Remove(this);
	}

	/// <summary>
	/// Before the show animation: sets the first frame of the popup's look.
	/// </summary>
	public virtual void OnPreShowAnim()
	{
	}

	public abstract void OnShowAnim();
	public abstract void OnHideAnim();

	/// <summary>
	/// Forgets every open popup, for when the UI root goes away.
	/// </summary>
	internal static void ForgetAll()
	{
		__openPopupList.Clear();
	}
}
