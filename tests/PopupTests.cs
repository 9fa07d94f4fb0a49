/*
 * Drives the game through World's host commands and checks the printed scene and popup state, the
 * sound switches, the wallet and the scheduled alarms for the settings, store, seven-day reward
 * and about-us popups. Most tests reach the main scene with SecondStart, which plays the tutorial
 * on a first start and then restarts on the same data folder. ClaimedYesterday backdates the
 * stored day-1 claim so that the next restart counts as a new reward day. Each World.Start picks a
 * new data folder, and World.Run returns only what its own commands printed.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Settings, store, seven-day reward and about-us popups, and the main scene's popup chain.</summary>
public class PopupTests
{
	/// <summary>The first start's tutorial, after which the game is in the play scene.</summary>
	static readonly string[] Tutorial = { "wait 2", "drag 0,0 0,1", "wait 3", "press HandleOnClickNextButton", "wait 2" };

	/// <summary>
	/// Key under which the seven-day reward push sits in PriveLio.Alarm.scheduled; the tests read
	/// its title to see which day it announces.
	/// </summary>
	const string Push = "localpush..7dayrewardalarm";

	/// <summary>A first start played through the tutorial, then a restart: the main scene.</summary>
	static void SecondStart(bool editor = false)
	{
		World.Start(editor);
		World.Run(Tutorial);
		// The restart keeps the data folder, so the cleared tutorial level is read back and the
		// start goes to the main scene instead of the tutorial.
		World.Restart(editor);
	}

	/// <summary>The claim of day 1 moved to yesterday, as if the first start had been a day ago.</summary>
	static void ClaimedYesterday()
	{
		// Ticks divided by TicksPerDay give whole days since year 1, so if today's day number is N
		// this stores N - 1, as though day 1 had been claimed yesterday; the int cast holds
		// because day numbers stay in the hundreds of thousands.
		PlayerPrefs.SetInt("PriveLioDailyReward1", (int)(DateTime.Now.Date.AddDays(-1).Ticks / TimeSpan.TicksPerDay));
	}

	/// <summary>
	/// The rows of whichever popup is on top, in the order GetComponentsInChildren returns them;
	/// the store tests index them 0 to 4, matching the row names asserted below.
	/// </summary>
	static StoreItemHandler[] StoreRows()
	{
		return UGUIPopup.TopPopup.GetComponentsInChildren<StoreItemHandler>();
	}

	#region Settings

	[Fact]
	public void SettingsFromTheMainSceneSwitchTheOptionsOffAndKeepThemAfterARestart()
	{
		SecondStart();
		// Each switch is pressed with false; show then lists index 1 of each on/off array, where
		// the play-scene test with everything on shows index 0.
		World.Run("press HandleOnClickSettingButton", "press HandleOnClickMusic false", "press HandleOnClickSound false", "press HandleOnClickNotification false");
		string off = World.Run("show");
		Assert.Contains("popups: SettingPopup", off);
		Assert.Contains("SettingPopup/SettingPopup shows objMusicArray[1], objSoundArray[1], objNotificationArray[1], objBtnOnlyMain_Tutorial", off);
		Assert.False(BMSoundHelper.EnableBGM);
		Assert.False(BMSoundHelper.EnableSFX);

		// The restart resets process state but keeps the data folder, so the switches can only
		// come back off from saved data.
		World.Restart();
		World.Run("press HandleOnClickSettingButton");
		Assert.Contains("SettingPopup shows objMusicArray[1], objSoundArray[1], objNotificationArray[1]", World.Run("show"));
		Assert.False(BMSoundHelper.EnableBGM);

		World.Run("press HandleOnClickMusic true");
		// Turning music back on in the main scene starts the main scene's track again.
		Assert.Equal("1_mainscene", BMSoundHelper.CurrentBGM);
		Assert.Contains("popups: \n", World.Run("press HandleOnClickCloseButton", "show"));
	}

	[Fact]
	public void TheBackKeyInPlayOpensTheSettingsWhoseAboutUsListsTheClearedLevelsAndTheBackKeyClosesBoth()
	{
		World.Start();
		World.Run(Tutorial);
		// In the play scene the back key opens settings, which show the leave button instead of
		// the main scene's tutorial button.
		string settings = World.Run("back", "show");
		Assert.Contains("scene: PlayScene", settings);
		Assert.Contains("SettingPopup/SettingPopup shows objMusicArray[0], objSoundArray[0], objNotificationArray[0], objBtnPlayScene_Leave", settings);

		string aboutUs = World.Run("press HandleOnClickAboutUs", "wait 3", "show");
		Assert.Contains("popups: SettingPopup, AboutUsPopup", aboutUs);
		// The one level cleared, the tutorial's, as its preview board.
		Assert.Single(aboutUs.Split('\n'), l => l.StartsWith("AboutUsPopup/clearedPuzzleCtrl lines: "));
		Assert.Contains("AboutUsPopup/clearedPuzzleCtrl lines: 0,1-1,1 1,1-2,2", aboutUs);

		Assert.Contains("popups: SettingPopup\n", World.Run("back", "show"));
		string play = World.Run("back", "show");
		Assert.Contains("popups: \n", play);
		// The board still shows level 2's lines, the same as right after the tutorial, so closing
		// both popups left the level as it was.
		Assert.Contains("lines: 1,3-3,3 0,0-1,1", play);
	}

	[Fact]
	public void TheSevenDayPushIsScheduledInTheBackgroundOnlyWhileNotificationsAreOnAndSwitchingOffRemovesIt()
	{
		World.Start();
		World.Run(Tutorial);
		ClaimedYesterday();
		// Claiming day 2 schedules the push for day 3.
		World.Restart();
		// Reset empties the schedule on every restart, so this entry was made by the start that
		// gave day 2's reward.
		Assert.Equal("Day 3 reward", PriveLio.Alarm.scheduled[Push].title);

		World.Run("press HandleOnClickGetButton", "press HandleOnClickSettingButton", "press HandleOnClickNotification false");
		Assert.Empty(PriveLio.Alarm.scheduled);
		World.Run("pause", "resume");
		// With notifications off, going to the background and back schedules nothing.
		Assert.Empty(PriveLio.Alarm.scheduled);

		World.Run("press HandleOnClickNotification true", "pause");
		Assert.Equal("Day 3 reward", PriveLio.Alarm.scheduled[Push].title);
		World.Run("resume");
		// Resuming removes the push again, so it is only pending while the game is in the
		// background.
		Assert.Empty(PriveLio.Alarm.scheduled);
	}

	[Fact]
	public void AboutUsFromTheMainSceneListsTheClearedLevelsAgainWhenReopened()
	{
		SecondStart();
		World.Run("press HandleOnClickSettingButton", "press HandleOnClickAboutUs", "wait 3", "press HandleOnClickScreen");
		string again = World.Run("press HandleOnClickAboutUs", "wait 3", "show");
		Assert.Contains("popups: SettingPopup, AboutUsPopup", again);
		// Single fails if reopening appends the cleared list a second time instead of replacing
		// it.
		Assert.Single(again.Split('\n'), l => l.StartsWith("AboutUsPopup/clearedPuzzleCtrl lines: 0,1-1,1 1,1-2,2"));
	}

	#endregion

	#region Store

	[Fact]
	public void TheStoreListsTheDataItemsWithNamesAndPricesAndNothingIsPaidOnADevice()
	{
		SecondStart();
		string store = World.Run("press HandleOnClickStoreButton", "show");
		Assert.Contains("popups: StorePopup", store);
		// Five rows, named by their position in the data.
		Assert.Equal(new[] { "0", "1", "2", "3", "4" }, StoreRows().Select(r => r.name));
		Assert.Contains("StorePopup/0 shows objHint, objVideo\nStorePopup/lblCountArray: 20\n", store);
		Assert.Contains("StorePopup/1 shows objNormalItem, objHint\nStorePopup/lblPriceArray: $0.99\n", store);
		Assert.Contains("StorePopup/lblCountArray: 100\n", store);
		Assert.Contains("StorePopup/2 shows objNormalItem, objHint, objHotRibbon\nStorePopup/lblPriceArray: $3.99\n", store);
		Assert.Contains("StorePopup/3 shows objNormalItem, objHint, objBestRibbon\nStorePopup/lblPriceArray: $7.99\n", store);
		Assert.Contains("StorePopup/4 shows objSpecialOffer, objAdfree\nStorePopup/lblPriceArray: $2.99\n", store);
		Assert.Contains("StorePopup/lblCountArray: No Ads\n", store);

		// No video is ready on a device: the video row cannot be bought.
		Assert.False(StoreRows()[0].btnPurchaseArray[0].interactable);
		Assert.True(StoreRows()[1].btnPurchaseArray[0].interactable);
		// The suffix picks one of the matching buy buttons; the editor test below shows @1
		// reaching the video row, StoreRows()[0], so @5 is the ads-free row.
		string bought = World.Run("press HandleOnClickBuyButton@1", "press HandleOnClickBuyButton@2", "press HandleOnClickBuyButton@5", "press HandleOnClickRestoreButton", "show");
		Assert.Contains("popups: StorePopup\n", bought);
		// No coins, no ads-free item and an unlocked store: none of the presses paid out outside
		// the editor.
		Assert.Contains("MainScene/lblCoinCount: 0", bought);
		Assert.Equal(0, PriveLio.Wallet.GetItemCount("adsfree"));
		Assert.False(UGUIPopup.TopPopup.IsLocked);

		Assert.Contains("popups: \n", World.Run("back", "show"));
	}

	[Fact]
	public void InTheEditorTheVideoRowPaysTwentyCoinsAndOpensTheHintPopup()
	{
		SecondStart(editor: true);
		World.Run("press HandleOnClickStoreButton");
		// In the editor a video counts as ready, so the video row becomes buyable.
		Assert.True(StoreRows()[0].btnPurchaseArray[0].interactable);
		string paid = World.Run("press HandleOnClickBuyButton@1", "show");
		Assert.Contains("popups: StorePopup, HintPopup", paid);
		// Watching pays the row's count of 20 coins, and the hint popup opens on top of the store.
		Assert.Contains("MainScene/lblCoinCount: 20", paid);
	}

	[Fact]
	public void AnOwnedAdsFreeCannotBeBoughtAgain()
	{
		SecondStart();
		PriveLio.Wallet.Gain("adsfree", 1);
		World.Run("press HandleOnClickStoreButton");
		Assert.Equal("adsfree", StoreRows()[4].popupItem.itemKey);
		// Only the owned row is disabled; row 3, a row whose item isn't owned, stays buyable.
		Assert.False(StoreRows()[4].btnPurchaseArray[0].interactable);
		Assert.True(StoreRows()[3].btnPurchaseArray[0].interactable);
	}

	[Fact]
	public void TheStoreOpensFromThePackageLevelAndPlayScenes()
	{
		SecondStart();
		string play = World.Run("press HandleOnClickPlayButton", "wait 2", "press HandleOnClickStoreButton", "show");
		Assert.Contains("scene: PlayScene\npopups: StorePopup\n", play);
		Assert.Contains("StorePopup/lblPriceArray: $0.99", play);
		// Left through the settings to the level scene, then back to the packages.
		string level = World.Run("press HandleOnClickClose", "back", "press HandleOnClickLeaveGameButton", "wait 1", "press HandleOnClickStoreButton", "show");
		Assert.Contains("scene: LevelScene\npopups: StorePopup\n", level);
		Assert.Contains("StorePopup/lblPriceArray: $0.99", level);
		// From the level scene the back key leads to the package scene.
		string package = World.Run("press HandleOnClickClose", "back", "wait 1", "press HandleOnClickStoreButton", "show");
		Assert.Contains("scene: PackageScene\npopups: StorePopup\n", package);
		Assert.Contains("StorePopup/lblPriceArray: $0.99", package);
	}

	#endregion

	#region Seven-day reward

	[Fact]
	public void OnTheFirstStartOfARewardDayTheMainSceneGivesThatDaysRewardOnce()
	{
		World.Start();
		World.Run(Tutorial);
		ClaimedYesterday();
		int hints = PriveLio.Wallet.GetItemCount("hint");

		World.Restart();
		string reward = World.Run("show");
		Assert.Contains("scene: MainScene\npopups: SevenDayRewardPopup\n", reward);
		// Day 1 shows as rewarded, day 2 as today with one hint, and day 3 as an unopened gift.
		Assert.Contains("SevenDayRewardPopup/ItemSource(Clone) shows objHintParent, objRewarded, objBlank\nSevenDayRewardPopup/lblDay: Day 1\n", reward);
		Assert.Contains("SevenDayRewardPopup/ItemSource(Clone) shows objHintParent, objToday\nSevenDayRewardPopup/lblDay: Day 2\nSevenDayRewardPopup/lblHintCount: 1\n", reward);
		Assert.Contains("SevenDayRewardPopup/ItemSource(Clone) shows objGift\nSevenDayRewardPopup/lblDay: Day 3\n", reward);
		// The hint is added when the popup is shown, before its get button is pressed.
		Assert.Equal(hints + 1, PriveLio.Wallet.GetItemCount("hint"));

		Assert.Contains("popups: \n", World.Run("press HandleOnClickGetButton", "show"));
		World.Restart();
		Assert.Contains("scene: MainScene\npopups: \n", World.Run("show"));
		// A second start on the same day shows no popup and adds no hint.
		Assert.Equal(hints + 1, PriveLio.Wallet.GetItemCount("hint"));
	}

	[Fact]
	public void TheVeryFirstStartKeepsDayOneForTheMainSceneOfThatRunOnly()
	{
		World.Start();
		World.Run(Tutorial);
		int hints = PriveLio.Wallet.GetItemCount("hint");
		// From play: the back key's settings, leave to the level scene, back to the packages, back to the main scene.
		string main = World.Run("back", "press HandleOnClickLeaveGameButton", "wait 1", "back", "wait 1", "back", "wait 1", "show");
		Assert.Contains("scene: MainScene\npopups: SevenDayRewardPopup\n", main);
		Assert.Contains("SevenDayRewardPopup/ItemSource(Clone) shows objHintParent, objToday\nSevenDayRewardPopup/lblDay: Day 1\n", main);
		// Day 1 is given on the first return to the main scene in the same run as the tutorial.
		Assert.Equal(hints + 1, PriveLio.Wallet.GetItemCount("hint"));

		// A new data folder and tutorial again, but this time a restart reaches the main scene: no
		// popup, because day 1 was meant for the first run only.
		World.Start();
		World.Run(Tutorial);
		World.Restart();
		Assert.Contains("scene: MainScene\npopups: \n", World.Run("show"));
	}

	#endregion
}
