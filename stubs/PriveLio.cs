// Stand-in for the vendor SDK (namespaces PriveLio, PriveLio.Store, PriveLio.Diagnostics, PriveLio.Json,
// PriveLio.PriteMex, AlleLix.DWATT, DataBuilder, MovableObject, SeltaVex, and its global helpers): platform,
// wallet, billing, ads, analytics, terms/GDPR, daily reward, local push, sound, share. State lives in PlayerPrefs
// or in memory. Billing answers unpaid, no ad is available, terms are agreed and the player is not in the EU;
// analytics record nothing that leaves the machine; local push records what is scheduled; nothing is shown.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace PriveLio
{
	/// <summary>Owned count per item key, kept in PlayerPrefs under "PriveLioWallet.{item}".</summary>
	public static class Wallet
	{
		public static Action<InventoryItem, int> itemChangedCallback;

		static string Key(string item) { return "PriveLioWallet." + item; }

		public static int GetItemCount(string item) { return PlayerPrefs.GetInt(Key(item), 0); }

		/// <summary>Null when the item was never owned.</summary>
		public static InventoryItem Get(string item) { return PlayerPrefs.HasKey(Key(item)) ? new InventoryItem(item) : null; }

		/// <summary>Adds count (negative spends) and reports the new total.</summary>
		public static void Gain(string item, int count, string reason = null)
		{
			int total = GetItemCount(item) + count;
			PlayerPrefs.SetInt(Key(item), total);
			if (itemChangedCallback != null) itemChangedCallback(new InventoryItem(item), total);
		}

		public static void Save() { PlayerPrefs.Save(); }
	}

	public class InventoryItem
	{
		public string name;
		public InventoryItem(string name) { this.name = name; }
	}

	public static class Profile
	{
		/// <summary>The stage last started (DWATTHelper.startStageEvent).</summary>
		public static string LastStageName;
		public static bool IsEnableCheat { get { return false; } }
		/// <summary>The app version at install; the stand-in has no bundle version, so it is the first one.</summary>
		public static string InstallVersion { get { return "1.0.0"; } }
	}

	public static class Platform
	{
		const string StartedKey = "PriveLioPlatform.started";

		/// <summary>No consent dialog is shown here, so nothing agrees.</summary>
		public static bool IsGDPRAgreed { get; }

		/// <summary>
		/// Fills Context once per process. The first start is recorded at once, so the next process start sees
		/// isFirstRun false while this one keeps true.
		/// </summary>
		public static void Init()
		{
			if (Context.BMPlatform != null) return;
			Context.BMPlatform = new PlatformContext(!PlayerPrefs.HasKey(StartedKey));
			PlayerPrefs.SetInt(StartedKey, 1);
			Context.UncleBill = new UncleBillContext();
			Context.Flurry = new FlurryHelper();
			Context.DWATT = new DWATTHelper();
			Context.AdManager = new AdManager();
			Context.AppsFlyerHelper = new AppsFlyerManager();
		}
	}

	public class PlatformContext
	{
		public readonly bool isFirstRun;
		public PlatformContext(bool isFirstRun) { this.isFirstRun = isFirstRun; }
	}

	public class UncleBillContext
	{
		/// <summary>Null when the catalogue has no such item.</summary>
		public ShopItem GetShopItemByID(string id) { return Store.UncleBill.GetShopItemByID(id); }
	}

	public class ShopItem
	{
		public string id;
		public string name;
		public string price;
		/// <summary>The store's localised price; empty, as no store is reached.</summary>
		public string serverPrice = string.Empty;
		public bool consumable;

		public string GetServerPrice() { return string.IsNullOrEmpty(serverPrice) ? price : serverPrice; }
	}

	/// <summary>Purchases and restores answer unpaid: the callback gets false and nothing is credited.</summary>
	public static class StoreService
	{
		public static void ProcessBuyItem(ShopItem item, Action<bool> onComplete) { if (onComplete != null) onComplete(false); }
		public static void ProcessRestoreAllPurchases(Action<bool> onComplete) { if (onComplete != null) onComplete(false); }
	}

	/// <summary>Ads: no ad is ever available on this device.</summary>
	public class AdManager
	{
		int __mode;
		float __skipInterstitialSeconds;

		public void Run(int mode) { __mode = mode; }
		public void SkipInterstitial(float seconds) { __skipInterstitialSeconds = seconds; }
		public void Stop() { __mode = 0; }

		public static void ShowVideo(string zone, Action<bool> onClose, int level) { if (onClose != null) onClose(false); }
		public static bool IsPossibleToShowVideo() { return false; }
		public static int GetBannerHeightInPixel() { return 0; }
	}

	public static class BMTerms
	{
		public static bool IsTermsAgree() { return true; }
		/// <summary>The terms are agreed already; nothing is shown.</summary>
		public static void ShowTerms() { }
	}

	public static class BMGDPR
	{
		public static bool IsEU() { return false; }
		/// <summary>No dialog: answers with the current consent.</summary>
		public static void ShowGDPR(object owner, Action<bool> onResult) { if (onResult != null) onResult(Platform.IsGDPRAgreed); }
	}

	/// <summary>
	/// Attendance reward: day i (1-based) claimed is the PlayerPrefs key "PriveLioDailyReward{i}", holding the
	/// calendar day number (DateTime.Now) of the claim. A new day is due once the calendar day changed after the
	/// last claim, until limit days are claimed (then it starts over only when isRepeatDailyReward).
	/// isProgressive and timeType are kept; every step is one calendar day.
	/// </summary>
	public static class DailyReward
	{
		public enum TIME_TYPE { HOUR_24 }

		public static bool isRepeatDailyReward;
		public static bool isProgressive;
		public static TIME_TYPE timeType;
		public static int limit = 7;

		const string Key = "PriveLioDailyReward";

		static int Today { get { return (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay); } }

		static int LastDay()
		{
			for (int i = limit; i >= 1; --i)
				if (PlayerPrefs.HasKey(Key + i)) return i;
			return 0;
		}

		public static bool IsRewardDay()
		{
			int last = LastDay();
			if (last == 0) return true;
			if (PlayerPrefs.GetInt(Key + last) >= Today) return false;
			return last < limit || isRepeatDailyReward;
		}

		public static int GetRewardDay()
		{
			int last = LastDay();
			return last >= limit ? 1 : last + 1;
		}

		public static void MarkTodayReward()
		{
			int day = GetRewardDay();
			if (day == 1)
				for (int i = 1; i <= limit; ++i) PlayerPrefs.DeleteKey(Key + i);
			PlayerPrefs.SetInt(Key + day, Today);
			PlayerPrefs.Save();
		}

		public static bool HasRecivedReward(int day) { return PlayerPrefs.HasKey(Key + day); }
	}

	/// <summary>Local notifications: what is scheduled is kept in <see cref="scheduled"/> by key.</summary>
	public static class Alarm
	{
		public class Push
		{
			public string title, message;
			public DateTime fireTime;
			public bool repeat;
		}

		public static readonly Dictionary<string, Push> scheduled = new Dictionary<string, Push>();

		public static void Register(string key, string title, string message, DateTime fireTime, bool repeat)
		{
			scheduled[key] = new Push { title = title, message = message, fireTime = fireTime, repeat = repeat };
		}

		public static void Unregister(string key) { scheduled.Remove(key); }
		public static void AllUnregister() { scheduled.Clear(); }
	}

	public class ControlCenter
	{
		public class Msg { }
	}

	public class FlurryHelper { }

	public class AppsFlyerManager { }
}

namespace PriveLio.Store
{
	/// <summary>Billing facade. The catalogue is Resources "ShopItems" (a JSON array of id, name, price, consumable).</summary>
	public static class UncleBill
	{
		static ShopItem[] __items;

		/// <summary>False: nothing was bought. Only a test may set it.</summary>
		public static bool IsRich { get; set; }

		/// <summary>Would open the app's store page; nothing is shown here.</summary>
		public static void OpenStore() { }

		/// <summary>Null when the catalogue has no such item.</summary>
		public static ShopItem GetShopItemByID(string id)
		{
			if (__items == null)
			{
				TextAsset asset = Resources.Load<TextAsset>("ShopItems");
				__items = asset == null ? new ShopItem[0]
					: JsonSerializer.Deserialize<ShopItem[]>(asset.text, new JsonSerializerOptions { IncludeFields = true });
			}
			return Array.Find(__items, item => item.id == id);
		}
	}
}

namespace PriveLio.Diagnostics
{
	/// <summary>Logging; a failed assert only logs, callers go on.</summary>
	public static class Debugger
	{
		public static void Log(string message) { UnityEngine.Debug.Log(message); }
		public static void LogError(string message) { UnityEngine.Debug.LogError(message); }
		public static void Assert(bool condition) { Assert(condition, "assertion failed"); }
		public static void Assert(bool condition, string message) { if (!condition) UnityEngine.Debug.LogError("Assert: " + message); }
	}

	public static class ColorLog
	{
		public static void LogBlue(string message) { UnityEngine.Debug.Log(message); }
	}
}

namespace PriveLio.Json { }
namespace PriveLio.PriteMex { }
namespace AlleLix.DWATT { }
namespace DataBuilder { }
namespace MovableObject { }

namespace SeltaVex
{
	public static class Share
	{
		/// <summary>Would open a mail composer; nothing is shown here.</summary>
		public static void SendFeedback() { }
		/// <summary>Would open the privacy policy page; nothing is shown here.</summary>
		public static void ShowPrivacyPolicyNotice() { }
	}

	public static class BMTool
	{
		/// <summary>A per-install index in [0, count), from a number drawn once and kept in PlayerPrefs.</summary>
		public static int GetUniqueIndex(int count)
		{
			const string key = "PriveLioUniqueIndex";
			if (!PlayerPrefs.HasKey(key)) PlayerPrefs.SetInt(key, (int)(DateTime.Now.Ticks & 0x7fffffff));
			return PlayerPrefs.GetInt(key) % count;
		}
	}
}

/// <summary>Analytics (DWATT): nothing leaves the machine; the stage started is kept in Profile.LastStageName.</summary>
public class DWATTHelper
{
	public static string Prefix { get; set; }

	public static void logEvent(string category, params object[] args) { }
	public static void startStageEvent(string stageName) { PriveLio.Profile.LastStageName = stageName; }
	public static void endStageEvent(bool cleared, int starCount) { }
}

/// <summary>Light analytics: nothing leaves the machine.</summary>
public static class DWATTLight
{
	public static void logEvent(string category, string action, string label) { }
}

/// <summary>Typed PlayerPrefs access; every write is saved at once.</summary>
public static class PlayerPrefsHelper
{
	public class IntValues
	{
		public int this[string key]
		{
			get { return PlayerPrefs.GetInt(key); }
			set { PlayerPrefs.SetInt(key, value); PlayerPrefs.Save(); }
		}
	}

	public class StrValues
	{
		public string this[string key]
		{
			get { return PlayerPrefs.GetString(key); }
			set { PlayerPrefs.SetString(key, value); PlayerPrefs.Save(); }
		}
	}

	public static readonly IntValues intValue = new IntValues();
	public static readonly StrValues strValue = new StrValues();

	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
}

/// <summary>
/// Sound: nothing is played. Keeps the current music and the on/off flags (saved in PlayerPrefs as
/// "PriveLioSound.bgm" / "PriveLioSound.sfx", on by default). Music asked for while off is not kept.
/// </summary>
public static class BMSoundHelper
{
	public static string CurrentBGM { get; private set; }

	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt("PriveLioSound.bgm", 1) == 1; }
		set { PlayerPrefs.SetInt("PriveLioSound.bgm", value ? 1 : 0); if (!value) CurrentBGM = null; }
	}

	public static bool EnableSFX
	{
		get { return PlayerPrefs.GetInt("PriveLioSound.sfx", 1) == 1; }
		set { PlayerPrefs.SetInt("PriveLioSound.sfx", value ? 1 : 0); }
	}

	public static void Play(string key, bool loop = false, float volume = 1f) { }

	public static void PlayBGM(string key, int channel = 0, bool loop = true, bool fade = true)
	{
		if (EnableBGM) CurrentBGM = key;
	}

	public static void StopBGMAll(bool fade) { CurrentBGM = null; }
}
