using UnityEngine;

public class TutorialManager
{
	/// <summary>
	/// 실행 가능한 기본 튜토리얼인
	/// </summary>
	public static bool IsLaunchableBasicTutorial()
	{
		// The static entry points forward to the single instance held by LocalDataCenter.
		return LocalDataCenter.tutorialManager.IsLaunchableBasicTutorialInternal();
	}

	/// <summary>
	/// Launchable only while the tutorial has not run and a last step other than Invalid is
	/// recorded.
	/// </summary>
	private bool IsLaunchableBasicTutorialInternal()
	{
		// 튜토리얼을 이미 보여줬나?
		if( BasicTutorialSceneHandler.IsExecuted ) return false;

		// 마지막 BasicTutorial 스텝이 있나?
		return (BasicTutorialSceneHandler.LastStep != (int)BasicTutorialSceneHandler.CommanStep.Invalid);
	}

	/// <summary>
	/// BasicTutorialScene을 하는 정석 절차
	/// </summary>
	public static void BeginBasicTutorial(
		string zone, string lastPackageName, int lastLevelIndex)
	{
		LocalDataCenter.tutorialManager.BeginBasicTutorialInternal(
			zone, lastPackageName, lastLevelIndex);
	}

	private void BeginBasicTutorialInternal(string zone, string lastPackageName, int lastLevelIndex)
	{
		// Level and startStep are always 0, so the tutorial replays from its start. Zone and the
		// last package and level are passed through unchanged.
		UGUIRoot.Parameter param = new UGUIRoot.Parameter()
			.Set("gameMode", GameMode.BASIC_TUTORIAL)
			.Set("levelData", null)
			.Set("package", "NewBorn")
			.Set("level", 0)		// basic tutorial의 level index는 항상 0
			.Set("startStep", 0)	// 마지막으로 수행한 스텝이 아닌, 보여줘야 됨!
			.Set("zone", zone)
			.Set( "lastPackageName", lastPackageName )
			.Set( "lastLevelIndex", lastLevelIndex );

		UGUIScene.ChangeTo("BasicTutorialScene", param, null);
	}
}
