/*
 * Walks the package scene and the level scene through World's scripted commands, checking the
 * printed labels and the package and level records. Each test starts from OnMainScene, a start
 * followed by a restart. Package looks a package up by name in DataContainer<Root>. Unlock and
 * Clear change records through that lookup and call SaveContext, so the changes are saved before
 * the scenes read them. Expected text often ends a match with "\n", which pins the exact list of
 * objects a line shows.
 */
using Data;
using Xunit;

/// <summary>The package scene and the level scene: choosing a package, a page and a level.</summary>
public class PackageLevelTests
{
	/// <summary>A player past the first start, on the main scene, with nothing cleared.</summary>
	static void OnMainScene()
	{
		World.Start();
		World.Restart();
	}

	static Package Package(string name)
	{
		// Each call repeats the lookup, so Unlock and Clear fetch the same package twice rather
		// than holding a reference.
		return DataContainer<Root>.Data.FindPackage(name);
	}

	static void Unlock(string package)
	{
		Package(package).record.isLocked = false;
		Package(package).SaveContext();
	}

	static void Clear(string package)
	{
		// Marks every level cleared and unlocked and saves each one, so a package counts as fully
		// done.
		foreach (Level level in Package(package).levelArray)
		{
			level.record.isCleared = true;
			level.record.isLocked = false;
			level.SaveContext();
		}
	}

	[Fact]
	public void ThePackageSceneOpensOnTheNextLevelsPageAndPagesBetweenTheEnds()
	{
		OnMainScene();
		Package infant = Package("Infant");
		// Makes Infant's first level the next one to play, so the package scene opens on the page
		// that holds Infant.
		LocalDataCenter.nextPlayLevel.SetNextLevel(true, infant, infant.levelArray[0]);

		string page1 = World.Run("press HandleOnClickPackageButton", "wait 1", "show");
		Assert.Contains("scene: PackageScene", page1);
		Assert.Contains("PackageScene/lblPackageTitle: Elementary School", page1);
		// Tile 0 is the first package on the page; Infant starts locked, so its tile shows the
		// locked parts.
		Assert.Contains("PackageScene/0 shows objLockedParent, objLockedBG", page1);
		Assert.Contains("PackageScene/lblPackageName: Infant\nPackageScene/lblStarCount: 0/4", page1);
		// The trailing newline makes this the whole line, so the last page shows the left arrow
		// and no right arrow.
		Assert.Contains("PackageScene/PackageScene shows objLeftArrow\n", page1);
		Assert.DoesNotContain("New Born", page1);

		string page0 = World.Run("press HandleOnClickShowLeftArrow", "wait 1", "show");
		Assert.Contains("PackageScene/lblPackageTitle: Kindergarten", page0);
		Assert.Contains("PackageScene/PackageScene shows objRightArrow\n", page0);
		// New Born is in progress and Toddler is locked, with star counts of 0/2 and 0/4.
		Assert.Contains("PackageScene/0 shows objDoingParent", page0);
		Assert.Contains("PackageScene/lblPackageName: New Born\nPackageScene/lblStarCount: 0/2", page0);
		Assert.Contains("PackageScene/1 shows objLockedParent", page0);
		Assert.Contains("PackageScene/lblPackageName: Toddler\nPackageScene/lblStarCount: 0/4", page0);
		Assert.DoesNotContain("Infant", page0);

		Assert.Contains("Elementary School", World.Run("press HandleOnClickShowRightArrow", "wait 1", "show"));
		// The back key leaves the package scene; the back button does the same in the next line.
		Assert.Contains("scene: MainScene", World.Run("back", "wait 1", "show"));
		Assert.Contains("scene: MainScene", World.Run("press HandleOnClickPackageButton", "wait 1", "press HandleOnClickBackButton", "wait 1", "show"));
	}

	[Fact]
	public void ALockedPackageOffersItsUnlockPopupAndAnUnlockedOneOpensItsLevels()
	{
		OnMainScene();
		// Package #2 on the first page is Toddler, which is locked, so it opens the unlock popup
		// with its star count and price.
		string locked = World.Run("press HandleOnClickPackageButton", "wait 1", "press HandleOnClickPackage #2", "wait 1", "show");
		Assert.Contains("scene: PackageScene", locked);
		Assert.Contains("popups: UnlockPackagePopup", locked);
		Assert.Contains("UnlockPackagePopup/lblStarCount: 2", locked);
		Assert.Contains("UnlockPackagePopup/lblPrice: $0.99", locked);

		// The unlock button leaves the popup open and Toddler still locked.
		Assert.Contains("popups: UnlockPackagePopup", World.Run("press HandleOnClickUnlockButton", "wait 1", "show"));
		Assert.True(Package("Toddler").record.isLocked);
		// An empty list after "popups: " means closing removed the only popup.
		Assert.Contains("popups: \n", World.Run("press HandleOnClickCloseButton", "wait 1", "show"));

		string levels = World.Run("press HandleOnClickPackage #1", "wait 1", "show");
		Assert.Contains("scene: LevelScene", levels);
		Assert.Contains("LevelScene/lblTitle: NewBorn", levels);
		// NewBorn's first level shows its number and the second shows objClearedPack, with nothing
		// else on those lines.
		Assert.Contains("LevelScene/lblLevel: 01\nLevelScene/Level2 shows objClearedPack\n", levels);
	}

	[Fact]
	public void TheLevelSceneShowsEachLevelsStatePlaysUnlockedLevelsAndGoesBackToThePackagesPage()
	{
		OnMainScene();
		Unlock("Infant");
		// Flags Infant's third level as a gift so its tile shows objGift.
		Package("Infant").levelArray[2].canBeReceivedGift = true;
		string levels = World.Run("press HandleOnClickPackageButton", "wait 1", "press HandleOnClickShowRightArrow", "wait 1",
			"press HandleOnClickPackage #1", "wait 1", "show");
		Assert.Contains("LevelScene/lblTitle: Infant", levels);
		Assert.Contains("LevelScene/lblLevel: 01\nLevelScene/Level2 shows objLocked\nLevelScene/Level3 shows objGift\nLevelScene/Level4 shows objClearedPack\n", levels);

		// Level 2 is locked, so pressing it stays in the level scene.
		Assert.Contains("scene: LevelScene", World.Run("press HandleOnClickLevelButton #2", "wait 1", "show"));

		string back = World.Run("press HandleOnClickBackButton", "wait 1", "show");
		Assert.Contains("scene: PackageScene", back);
		Assert.Contains("PackageScene/lblPackageTitle: Elementary School", back);

		// The back button returned to the Elementary School page, where package #1 is Infant.
		string play = World.Run("press HandleOnClickPackage #1", "wait 1", "press HandleOnClickLevelButton #1", "wait 1", "show");
		Assert.Contains("scene: PlayScene", play);
		Assert.Contains("PlayScene/lblLevelText: Level 1", play);
		// Infant's first level starts with the path of dots 0, 1, 3, 0 on a 3x3 board.
		Assert.Contains("lines: 0,0-1,0 1,0-0,1 0,1-0,0", play);
	}

	[Fact]
	public void ASwipeTurnsTheLevelScenesPageOfTwentyLevels()
	{
		OnMainScene();
		// Data set C holds 31 levels in Toddler.
		World.Run("press OnClickDataSelector", "press OnClickDataSelector");
		Unlock("Toddler");
		// Toddler is package #2 on the first page; unlocked, it opens its level scene.
		string page0 = World.Run("press HandleOnClickPackageButton", "wait 1", "press HandleOnClickPackage #2", "wait 1", "show");
		Assert.Contains("LevelScene/LevelScene shows objRightArrow\n", page0);
		Assert.Contains("LevelScene/Level20 shows", page0);
		// A page holds twenty levels, so Level21 is not on the first one.
		Assert.DoesNotContain("Level21", page0);

		// Swiping left turns to the second page, which holds levels 21 to 31 and only a left
		// arrow.
		string page1 = World.Run("swipe left", "wait 1", "show");
		Assert.Contains("LevelScene/LevelScene shows objLeftArrow\n", page1);
		Assert.Contains("LevelScene/Level21 shows", page1);
		Assert.Contains("LevelScene/Level31 shows", page1);
		Assert.DoesNotContain("Level20", page1);

		// Swiping right brings back the first page.
		Assert.Contains("LevelScene/Level20 shows", World.Run("swipe right", "wait 1", "show"));
	}

	[Fact]
	public void TheTutorialPackagesFirstLevelBeginsTheTutorialWhileUncleared()
	{
		OnMainScene();
		string tutorial = World.Run("press HandleOnClickPackageButton", "wait 1", "press HandleOnClickPackage #1", "wait 1",
			"press HandleOnClickLevelButton #1", "wait 1", "show");
		// NewBorn's first level is uncleared, so its button opens the basic tutorial scene instead
		// of the play scene.
		Assert.Contains("scene: BasicTutorialScene", tutorial);
	}

	[Fact]
	public void AClearedLevelShowsClearedAndUnlocksTheNextOne()
	{
		OnMainScene();
		Unlock("Toddler");
		World.Run("press HandleOnClickPackageButton", "wait 1", "press HandleOnClickPackage #2", "wait 1", "press HandleOnClickLevelButton #1", "wait 1");
		// Toddler's first level: dot 1 to 7, 0 to 3, 2 to 5.
		string cleared = World.Run("drag 1,0 1,2", "drag 0,0 0,1", "drag 2,0 2,1", "wait 3", "show");
		// These three drags clear the level, and the wait lets the clear effect end before the
		// popup is checked.
		Assert.Contains("popups: ClearPopup", cleared);

		// The home button in the clear popup goes back to Toddler's level scene.
		string levels = World.Run("press HandleOnClickHomeButton", "wait 2", "show");
		Assert.Contains("LevelScene/lblTitle: Toddler", levels);
		// Level 1 is cleared, level 2 now shows its number and can be played, and level 3 stays
		// locked.
		Assert.Contains("LevelScene/Level1 shows objCleared\nLevelScene/lblLevel: 01\nLevelScene/lblLevel: 02\nLevelScene/Level3 shows objLocked\n", levels);
	}

	[Fact]
	public void AClearedPackageShowsDoneAndOpensThePackageItUnlocks()
	{
		OnMainScene();
		Clear("NewBorn");
		Clear("Toddler");
		// A start marks the packages cleared; the next one opens the packages they unlock.
		World.Restart();
		World.Restart();
		string page0 = World.Run("press HandleOnClickPackageButton", "wait 1", "show");
		Assert.Contains("PackageScene/0 shows objDoneParent", page0);
		Assert.Contains("PackageScene/1 shows objDoneParent", page0);
		// Toddler has all four of its stars once every level is cleared.
		Assert.Contains("PackageScene/lblStarCount: 4/4", page0);

		string page1 = World.Run("press HandleOnClickShowRightArrow", "wait 1", "show");
		// Infant, unlocked by the cleared packages, is the one in progress on the second page.
		Assert.Contains("PackageScene/0 shows objDoingParent", page1);
		Assert.Contains("PackageScene/lblPackageName: Infant", page1);
	}
}
