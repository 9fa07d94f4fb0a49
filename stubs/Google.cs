// Stand-in for the Google Play Games, Google Mobile Ads and Google Play services (Com.Google.Android.Gms) types
// that the game's copies of those SDKs' declaration files name. Empty shells: nothing in the game uses them.
using System;

namespace GooglePlayGames
{
	internal interface TokenClient { }
}

namespace GooglePlayGames.Native.PInvoke
{
	internal class PlatformConfiguration { }
}

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration { }
	public enum CommonStatusCodes { }
	public class PlayerStats { }
	public enum ResponseStatus { }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }
	public class TurnBasedMatch { }
}

namespace GooglePlayGames.BasicApi.Events
{
	public interface IEvent { }
}

namespace GooglePlayGames.BasicApi.Nearby
{
	public struct EndpointDetails { }
}

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs { }
	public class CustomNativeEventArgs : EventArgs { }
	public class AdRequest { }
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class PendingResult<R> { }
	public class GoogleApiClient { }
	public class Status { }
}

namespace Com.Google.Android.Gms.Games.Stats
{
	public class Stats_LoadPlayerStatsResultObject { }
	public interface PlayerStats { }
}
