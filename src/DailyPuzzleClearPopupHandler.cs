/*
 * Shows the "DailyPuzzleClearPopup" for one difficulty and titles it with that difficulty's
 * daily-puzzle name; OK or escape closes it, and onExit is handed to ShowPopup.
 */
using TMPro;

/// <summary>
/// "DailyPuzzleClearPopup": tells that today's puzzle of a difficulty is cleared.
/// </summary>
public class DailyPuzzleClearPopupHandler : UGUIPopup
{
	public TextMeshProUGUI lblTitle;

	public static void OpenDailyClearPopup(int difficulty, UGUIRoot.UGUIParamDelegate onExit)
	{
		UGUIPopup.ShowPopup("DailyPuzzleClearPopup", new Parameter().Set("difficulty", difficulty), onExit);
	}

	public override void DoDataExchange()
	{
	}

	public override void OnEscape()
	{
		// Escape behaves exactly like the OK button.
		HandleOnClickOkButton();
	}

	public override void OnEnterView(Parameter enterParameter)
	{
		// The boxed int from OpenDailyClearPopup indexes Root.dailyPuzzle directly, so it must be
		// a position in that array.
		int difficulty = (int)enterParameter["difficulty"];
		lblTitle.text = Data.root.dailyPuzzle[difficulty].dailyPuzzleName + " clear!";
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
		Close();
	}
}
