namespace Data
{
    /// <summary>
    /// One difficulty of the daily puzzle: its levels come from the named packages, and it opens
    /// at unlockStarCount stars. difficulty equals the position in Root.dailyPuzzle.
    /// </summary>
    public class DailyPuzzleCondition
    {
        public int difficulty;
        public string dailyPuzzleName;
        public StringData[] packageNameArray;
        public int unlockStarCount;
    }

    public class StringData
    {
        public string str;
    }

    public class SevenDayReward
    {
        public SevenDayRewardPerDay[] rewardArray;
    }

    /// <summary>
    /// The reward of one day and the local push that announces it.
    /// </summary>
    public class SevenDayRewardPerDay
    {
        public string itemKey;
        public int itemCount;
        public string pushTitle;
        public string pushMessage;
    }

    /// <summary>
    /// One store row: itemKey is a shop item id, or "VIDEO" for the rewarded video.
    /// </summary>
    public class StorePopupItem
    {
        public string itemKey;
        public string displayName;
        /// <summary>
        /// A StoreItemType value.
        /// </summary>
        public int itemType;
    }

    public enum StoreItemType
    {
        normal,
        hot,
        best,
        special,
        special_type2,
        video,
    }
}
