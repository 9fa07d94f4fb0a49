using System;
using UnityEngine;

/// <summary>
/// "ExitPopup": asks the player to confirm leaving. Confirming quits the app, or, when a callback
/// was given, closes the popup and runs the callback.
/// </summary>
public class ExitPopupHandler : UGUIPopup
{
	private Action __onExit;

	public static void ShowExitPopup(string zone)
	{
		ShowExitPopup(zone, null, null);
	}

	/// <summary>
	/// zone and packageName tell where the player is leaving from; onExit replaces quitting.
	/// </summary>
	public static void ShowExitPopup(string zone, string packageName, Action onExit)
	{
		UGUIPopup.ShowPopup("ExitPopup", new Parameter()
			.Set("zone", zone)
			.Set("packageName", packageName)
			.Set("onExit", onExit));
	}

	public override void DoDataExchange()
	{
	}

	public override void OnEscape()
	{
		HandleOnClickCancelButton();
	}

	public override void OnEnterView(Parameter enterParameter)
	{
		__onExit = enterParameter["onExit"] as Action;
	}

	public override void OnLeaveView()
	{
	}

	public override void OnShowAnim()
	{
	}

	public override void OnHideAnim()
	{
	}

	public void HandleOnClickOkButton()
	{
		Action onExit = __onExit;
		if (onExit == null)
		{
			Application.Quit();
			return;
		}
		Close(paramDelegate: (Parameter parameter) =>
		{
			onExit();
		});
	}

	public void HandleOnClickCancelButton()
	{
		Close();
	}
}
