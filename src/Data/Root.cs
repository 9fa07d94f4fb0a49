using System;

namespace Data
{
    /// <summary>
    /// The game data: packages of levels, the daily puzzle, the seven-day reward and the store
    /// rows, plus the saved game option.
    /// </summary>
    public class Root
    {
        public Package[] packageArray;
        /// <summary>
        /// Indexed by difficulty.
        /// </summary>
        public DailyPuzzleCondition[] dailyPuzzle;
        public SevenDayReward sevenDayReward;
        public StorePopupItem[] storePopupItemArray;
        public GameOption gameOption = new GameOption();

        public Package currentPackage;
        public Level currentLevel;

        /// <summary>
        /// Null when no package has that name.
        /// </summary>
        public Package FindPackage(string packageName)
        {
            return Array.Find(packageArray, package => package.packageName == packageName);
        }

        /// <summary>
        /// Null when the package or the level does not exist.
        /// </summary>
        public Level FindLevel(string packageName, int levelIndex)
        {
            Package package = FindPackage(packageName);
            if (package == null)
                return null;
            return Array.Find(package.levelArray, level => level.levelIndex == levelIndex);
        }

        /// <summary>
        /// The packages listed on that page of the package scene, in data order; null for a page
        /// with none.
        /// </summary>
        public Package[] GetPackageByPage(int page)
        {
            Package[] result = Array.FindAll(packageArray, package => package.listedOnPackageScene && package.page == page);
            return result.Length == 0 ? null : result;
        }

        public int GetPackagePageCount()
        {
            int count = 0;
            foreach (Package package in packageArray)
            {
                if (package.listedOnPackageScene)
                    count = Math.Max(count, package.page + 1);
            }
            return count;
        }

        /// <summary>
        /// One star per cleared level.
        /// </summary>
        public int GetTotalStarCount()
        {
            int count = 0;
            foreach (Package package in packageArray)
                count += package.GetClearCount();
            return count;
        }

        internal void LoadContext()
        {
            foreach (Package package in packageArray)
                package.LoadContext();
            gameOption.LoadContext();
        }
    }

    /// <summary>
    /// Data.root.X is DataContainer&lt;Root&gt;.Data.X.
    /// </summary>
    public static class root
    {
        static Root Current { get { return DataContainer<Root>.Data; } }

        public static DailyPuzzleCondition[] dailyPuzzle { get { return Current.dailyPuzzle; } }
        public static StorePopupItem[] storePopupItemArray { get { return Current.storePopupItemArray; } }
        public static GameOption gameOption { get { return Current.gameOption; } }

        public static Package FindPackage(string packageName)
        {
            return Current.FindPackage(packageName);
        }

        public static int GetTotalStarCount()
        {
            return Current.GetTotalStarCount();
        }
    }

    public class GameOption
    {
        const string RECORD_KEY = "record.gameOption";

        public GameOptionRecord record = new GameOptionRecord();

        public void SaveContext()
        {
            Records.Save(RECORD_KEY, record);
        }

        internal void LoadContext()
        {
            record = Records.Load(RECORD_KEY, new GameOptionRecord());
        }
    }

    /// <summary>
    /// Music, sound effects and notifications; all on until the player turns them off.
    /// </summary>
    public class GameOptionRecord
    {
        public bool bgm = true;
        public bool sfx = true;
        public bool noti = true;
    }
}
