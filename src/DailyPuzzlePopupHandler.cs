using TMPro;

/// <summary>
/// "DailyPuzzlePopup": one row per difficulty of the data's daily-puzzle conditions, locked until
/// enough stars; choosing an unlocked one plays today's puzzle of that difficulty.
/// </summary>
public class DailyPuzzlePopupHandler : UGUIPopup
{
	public TextMeshProUGUI[] lblDifficultyArray;

	public static void OpenDailyPuzzlePopup()
	{
		UGUIPopup.ShowPopup("DailyPuzzlePopup");
	}

	public override void DoDataExchange()
	{
		Data.DailyPuzzleCondition[] conditionArray = Data.root.dailyPuzzle;
		for (int i = 0; i < lblDifficultyArray.Length; i++)
		{
			bool used = i < conditionArray.Length;
			CBUtility.SetActiveOptimizely(lblDifficultyArray[i].gameObject, used);
			if (!used)
				continue;
			int difficulty = conditionArray[i].difficulty;
			string state = !LocalDataCenter.dailyPuzzle.IsUnlocked(difficulty) ? "locked"
				: (LocalDataCenter.dailyPuzzle.GetClearStatus(difficulty) >= 2 ? "cleared" : "unlocked");
			lblDifficultyArray[i].text = string.Format("{0} {1} ({2})", conditionArray[i].dailyPuzzleName, state, conditionArray[i].unlockStarCount);
		}
	}

	public override void OnEscape()
	{
		Close();
	}

	public override void OnEnterView(Parameter enterParameter)
	{
		DoDataExchange();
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

	/// <summary>
	/// A locked difficulty, or one whose two puzzles are cleared today, does nothing.
	/// </summary>
	public void HandleOnClickDifficulty(int difficulty)
	{
		if (!LocalDataCenter.dailyPuzzle.IsUnlocked(difficulty) || LocalDataCenter.dailyPuzzle.GetClearStatus(difficulty) >= 2)
			return;

		// The play scene reads the level from LocalDataCenter.dailyPuzzle and the difficulty from
		// the package name "Daily{difficulty}".
		LocalDataCenter.dailyPuzzle.Select(difficulty);
		Close(paramDelegate: (Parameter parameter) =>
		{
			PlaySceneHandler.MoveToPlayScene(GameMode.MODE_DAILY_PUZZLE, LocalDataCenter.dailyPuzzle.GetStageName(), LocalDataCenter.dailyPuzzle.currentLevel.levelIndex);
		});
	}

	public void HandleOnClickCloseButton()
	{
		Close();
	}
}
