using System;

namespace Data
{
    public class Package
    {
        public string packageName;
        /// <summary>
        /// Set to packageName on load when the data gives none.
        /// </summary>
        public string name;
        public int page;
        public int difficulty;
        public string description;
        public bool listedOnPackageScene;
        public UnlockCondition unlockCondition = new UnlockCondition();
        public Level[] levelArray;
        public PackageRecord record = new PackageRecord();

        string RecordKey { get { return "record.packages." + packageName; } }

        public int GetClearCount()
        {
            return Array.FindAll(levelArray, level => level.record.isCleared).Length;
        }

        public int GetTotalCount()
        {
            return levelArray.Length;
        }

        /// <summary>
        /// The shop item id that unlocks this package.
        /// </summary>
        public string GetIAPKey()
        {
            return "unlock_" + packageName;
        }

        public void SaveContext()
        {
            Records.Save(RecordKey, record);
        }

        /// <summary>
        /// Numbers the levels by their position and reads the saved records.
        /// </summary>
        internal void LoadContext()
        {
            if (name == null)
                name = packageName;
            record = Records.Load(RecordKey, new PackageRecord());
            for (int i = 0; i < levelArray.Length; i++)
            {
                Level level = levelArray[i];
                level.levelIndex = i;
                level.num = i + 1;
                level.key = "packages." + packageName + ".levels." + i;
                level.LoadContext();
            }
        }
    }

    /// <summary>
    /// A package starts locked; PackageUnlocker opens it.
    /// </summary>
    public class PackageRecord
    {
        public bool isCleared;
        public bool isLocked = true;
    }

    /// <summary>
    /// Without useIAPOrTime the package is opened at once; with it, by buying GetIAPKey() or by
    /// clearing the package unlockPackageName. starCount is the figure the unlock popup shows.
    /// </summary>
    public class UnlockCondition
    {
        public bool useIAPOrTime;
        public string unlockPackageName;
        public int starCount;
    }
}
