/*
 * Holds one shared instance of each per-device helper as a static field, so static entry points
 * such as AFLogSender and KeepAssertPoint reach their state here. It also nests two small helpers.
 * Attendance wraps DailyReward's seven-day check-in and reports early days to AppsFlyer.
 * NextPlayLevel stores the level to resume as one '#'-joined player-prefs string.
 */
using System;
using PriveLio.Diagnostics;

using PriveLio;

public static class LocalDataCenter
{
    /// <summary>
    /// The localization by user interface.
    /// </summary>
    public static LocalizationByUI localizationByUI = new LocalizationByUI();

    /// <summary>
    /// The localization general.
    /// </summary>
    public static LocalizationGeneral localizationGeneral = new LocalizationGeneral();

    public static Attendance attendance = new Attendance();

    /// <summary>
    /// The daily puzzle.
    /// </summary>
    public static DailyPuzzle dailyPuzzle = new DailyPuzzle();

    /// <summary>
    /// The next play level.
    /// </summary>
    public static NextPlayLevel nextPlayLevel = new NextPlayLevel();

    /// <summary>
    /// The package unlocker.
    /// </summary>
    public static PackageUnlocker packageUnlocker = new PackageUnlocker();

    /// <summary>
    /// The level unlocker.
    /// </summary>
    public static LevelUnlocker levelUnlocker = new LevelUnlocker();

    /// <summary>
    /// The assert point.
    /// </summary>
	public static KeepAssertPoint assertPoint = new KeepAssertPoint();

    /// <summary>
    /// The tutorial manager.
    /// </summary>
    public static TutorialManager tutorialManager = new TutorialManager();


    public static RealtimeDB realtimeDB = new RealtimeDB();

    /// <summary>
    /// The facebook helper.
    /// </summary>
    public static FacebookHelper facebookHelper = new FacebookHelper();

    /// <summary>
    /// The Apps Flyer log sender.
    /// </summary>
    public static AFLogSender afLogSender = new AFLogSender();

    /// <summary>
    /// The notifier.
    /// </summary>
    public static NotifyByMark notifyByMark = new NotifyByMark();

    public class Attendance
    {
        public int willBeReceived = -1;

        /// <summary>
        /// Configures DailyReward's statics for a seven-day, non-repeating cycle on a 24-hour
        /// period; Visit relies on these settings, so call this before Visit.
        /// </summary>
        public void Initialize()
        {
            DailyReward.isRepeatDailyReward = false;
            DailyReward.isProgressive = false;
            DailyReward.timeType = DailyReward.TIME_TYPE.HOUR_24;
            DailyReward.limit = 7;
        }

        /// <summary>
        /// today stays 0 when it is not a reward day. Otherwise the reward day is marked as taken
        /// and passed to AFLogSender, which sends only days 1 to 3.
        /// </summary>
        public bool Visit(out int today)
        {
            today = 0;
            bool visited = DailyReward.IsRewardDay();
            Debugger.Log("Attendance.Visit:" + visited);
            if (visited == true)
            {
                today = DailyReward.GetRewardDay();
                DailyReward.MarkTodayReward();

                // A.F Log
                AFLogSender.SendDayEvent(today);
            }
            return visited;
        }

        public bool HasRecivedReward(int day)
        {
            return DailyReward.HasRecivedReward(day);
        }

        // 
        // DailyReward가 읽는 PlayerPrefs Key를 빌려 사용합니다.
        // 
        // Key             : PriveLioDailyReward### 
        public int GetNextDay()
        {
            int result = -1;

            // Scans from day 7 down and returns the highest stored day plus one: keys for days 1
            // to 3 give 4, day 7 gives 8, and no key at all gives -1.
            for (int i = 7; i >= 1; --i)
            {
                string key = string.Format("PriveLioDailyReward{0}", i);
                if (PlayerPrefsHelper.HasKey(key))
                {
                    result = i + 1;
                    break;
                }
            }

            return result;
        }
    }

    /// <summary>
    /// Records which package and level to resume; only the enabled path persists it.
    /// </summary>
    public class NextPlayLevel
    {
        public bool isExist = false;

        public string packageName;

        public int levelIndex;

        public void SetNextLevel(bool enable, Data.Package package, Data.Level level)
        {
            // Disabling clears the fields without calling Save, so the previously saved value
            // stays in player prefs.
            if (enable == false)
	        {
                this.isExist = false;
                this.packageName = "empty";
                this.levelIndex = 0;
	            return;
	        }

            this.isExist = true;
            this.packageName = package.packageName;
            this.levelIndex = level.levelIndex;

            this.Save();
        }

        public void Save()
        {
            const string key = "key.nextplaylevel";

            // Stored as isExist#packageName#levelIndex, for example True#Oak#30, so package names
            // must not contain '#'.
            PlayerPrefsHelper.strValue[key] = string.Format("{0}#{1}#{2}", this.isExist, this.packageName, this.levelIndex);
        }

        /// <summary>
        /// Returns null when nothing is stored or a field fails to parse. Fields parsed before a
        /// failure are already overwritten on this instance.
        /// </summary>
        public NextPlayLevel Load()
        {
            const string key = "key.nextplaylevel";
            if (PlayerPrefsHelper.HasKey(key) == false)
            {
                return null;
            }

            string packed = PlayerPrefsHelper.strValue[key];
            string[] sliced = packed.Split('#');

            bool parse1 = bool.TryParse(sliced[0], out this.isExist);
            Debugger.Assert(parse1 == true, "nextlevel.parse.failed.bool");
            if (parse1 == false)
            {
                return null;
            }

            this.packageName = sliced[1];
            bool parse2 = int.TryParse(sliced[2], out this.levelIndex);
            Debugger.Assert(parse2 == true, "nextlevel.parse.failed.int");
            if (parse2 == false)
            {
                return null;
            }

            return this;
        }
    }
}
