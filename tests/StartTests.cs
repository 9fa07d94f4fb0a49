/*
 * Checks what a first start and later starts do with saved data: the tutorial scene versus the
 * main scene, package and level unlocking, the data selector, the exit popup, and records read
 * back after a restart. Each test begins with World.Start or World.Fresh, so it gets its own empty
 * data folder, and World.Restart stands for a new process on that folder.
 */
using System.Linq;
using Xunit;

public class StartTests
{
	[Fact]
	public void AFirstStartTeachesTheFirstMoveAndALaterStartShowsTheMainScene()
	{
		World.Start();
		Assert.Contains("scene: BasicTutorialScene", World.Run("show"));
		// On a first start the first package and Toddler's first level are already open.
		Assert.False(Data.root.FindPackage("NewBorn").record.isLocked);
		Assert.False(DataContainer<Data.Root>.Data.FindLevel("Toddler", 0).record.isLocked);

		World.Restart();
		PriveLio.Wallet.Gain("coin", 7);
		// The coins are gained after the start has run, so the label's 7 shows it follows wallet
		// changes rather than only what it read at start.
		string later = World.Run("wait 0.1", "show");
		Assert.False(PriveLio.Context.BMPlatform.isFirstRun);
		Assert.Contains("scene: MainScene", later);
		Assert.Contains("MainScene/lblCoinCount: 7", later);
	}

	[Fact]
	public void TheDataSelectorCyclesThePostfixAndReloadsTheData()
	{
		World.Start();
		World.Restart();
		Data.Package before = Data.root.FindPackage("NewBorn");

		World.Run("press OnClickDataSelector");
		// Reset sets the postfix to A, so one press moves it to B and loads new data objects.
		Assert.Equal("B", DataContainer<Data.Root>.GetPostfix());
		Assert.NotSame(before, Data.root.FindPackage("NewBorn"));
		Assert.StartsWith("Drag", Data.root.FindPackage("NewBorn").description);

		World.Run("press OnClickDataSelector");
		Assert.Equal("C", DataContainer<Data.Root>.GetPostfix());
		World.Run("press OnClickDataSelector");
		// Three presses bring the postfix back to A.
		Assert.Equal("A", DataContainer<Data.Root>.GetPostfix());
	}

	[Fact]
	public void TheBackKeyAsksBeforeLeavingTheGame()
	{
		World.Start();
		World.Restart();

		Assert.Contains("popups: ExitPopup", World.Run("back", "show"));
		// Carriage returns are stripped so the "\n" match holds whatever line endings the output
		// uses.
		Assert.Contains("popups: \n", World.Run("press HandleOnClickCancelButton", "show").Replace("\r", ""));
		Assert.False(UnityEngine.Application.quitRequested);

		World.Run("back", "press HandleOnClickOkButton");
		Assert.True(UnityEngine.Application.quitRequested);
	}

	[Fact]
	public void RecordsAndTheNextPlayLevelAreReadBackAfterARestart()
	{
		World.Start();
		Data.Level level = DataContainer<Data.Root>.Data.FindLevel("Toddler", 2);
		level.record.isCleared = true;
		level.SaveContext();
		LocalDataCenter.nextPlayLevel.SetNextLevel(true, Data.root.FindPackage("Toddler"), level);

		// Reset replaces every public static LocalDataCenter field with a new instance, so the
		// next level below is read back from storage, not from memory.
		World.Restart();
		Assert.True(DataContainer<Data.Root>.Data.FindLevel("Toddler", 2).record.isCleared);
		// Records are kept per level: clearing level 2 leaves level 1 uncleared.
		Assert.False(DataContainer<Data.Root>.Data.FindLevel("Toddler", 1).record.isCleared);
		LocalDataCenter.NextPlayLevel next = LocalDataCenter.nextPlayLevel.Load();
		Assert.Equal("Toddler", next.packageName);
		Assert.Equal(2, next.levelIndex);
	}

	[Fact]
	public void PackagesUnlockWhenTheirUnlockPackageIsClearedOrItsPurchaseIsOwned()
	{
		World.Start();
		Data.Package newBorn = Data.root.FindPackage("NewBorn");
		Data.Package toddler = Data.root.FindPackage("Toddler");
		Data.Package infant = Data.root.FindPackage("Infant");
		Assert.True(toddler.record.isLocked);

		newBorn.levelArray[0].record.isCleared = true;
		// Clear status is updated before locking status, because Toddler's unlock reads whether
		// NewBorn is cleared.
		LocalDataCenter.packageUnlocker.UpdatePackageClearStatus();
		LocalDataCenter.packageUnlocker.UpdatePackageLockingStatus();
		// One cleared level is not enough for NewBorn to count as cleared.
		Assert.False(newBorn.record.isCleared);
		Assert.True(toddler.record.isLocked);

		newBorn.levelArray[1].record.isCleared = true;
		LocalDataCenter.packageUnlocker.UpdatePackageClearStatus();
		LocalDataCenter.packageUnlocker.UpdatePackageLockingStatus();
		Assert.True(newBorn.record.isCleared);
		Assert.False(toddler.record.isLocked);
		Assert.True(infant.record.isLocked);

		// Owning the package's purchase key unlocks Infant without any package being cleared.
		PriveLio.Wallet.Gain(infant.GetIAPKey(), 1);
		LocalDataCenter.packageUnlocker.UpdatePackageLockingStatus();
		Assert.False(infant.record.isLocked);

		World.Restart();
		Assert.False(Data.root.FindPackage("Infant").record.isLocked);
		Assert.True(Data.root.FindPackage("NewBorn").record.isCleared);
	}

	[Fact]
	public void OnlyTheFirstLevelOfEachListedPackageIsUnlocked()
	{
		World.Fresh();
		// World.Fresh starts nothing, so only this call sets the lock flags checked below.
		LocalDataCenter.levelUnlocker.UpdateLevelLockingStatus();

		foreach (Data.Package package in DataContainer<Data.Root>.Data.packageArray)
		{
			Assert.False(package.levelArray[0].record.isLocked);
			Assert.All(package.levelArray.Skip(1), level => Assert.True(level.record.isLocked));
		}
	}
}
