/// <summary>
/// "DailyPuzzlePlayMorePopup": offers today's second daily puzzle. It closes with "bool" true to
/// play it, false to go home.
/// </summary>
public class DailyPuzzlePlayMorePopupHandler : UGUIPopup
{
	public static void OpenDailyPuzzlePlayMorePopup(UGUIRoot.UGUIParamDelegate onExit)
	{
		UGUIPopup.ShowPopup("DailyPuzzlePlayMorePopup", null, onExit);
	}

	public override void DoDataExchange()
	{
	}

	public override void OnEscape()
	{
		HandleOnClickHomeButton();
	}

	public override void OnEnterView(Parameter enterParameter)
	{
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

	public void HandleOnClickPlayMoreButton()
	{
		Close(new Parameter().Set("bool", true));
	}

	public void HandleOnClickHomeButton()
	{
		Close(new Parameter().Set("bool", false));
	}
}
