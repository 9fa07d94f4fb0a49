using Xunit;

public class StartTests
{
	[Fact]
	public void AFirstStartTeachesTheFirstMoveAndALaterStartShowsTheMainScene()
	{
		World.Start();
		string first = World.Run("show");
		Assert.Contains("scene: BasicTutorialScene", first);
		Assert.Equal("A", DataContainer<Data.Root>.GetPostfix());
		Assert.True(PriveLio.Context.BMPlatform.isFirstRun);
		Assert.False(PriveLio.Store.UncleBill.IsRich);

		World.Restart();
		string later = World.Run("show");
		Assert.Contains("scene: MainScene", later);
		Assert.Contains("MainScene/lblCoinCount: 0", later);
	}
}
