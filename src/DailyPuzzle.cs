/*
 * Picks and tracks one daily puzzle per difficulty. Select gathers every level of the difficulty's
 * packages, reads today's clear status from player prefs, and maps the day of the year through a
 * difficulty-seeded shuffle to a level index. ClearStage advances the status. The first clear
 * swaps in a second, half-year-offset level for the same day, and a later clear ends the session
 * by resetting the selected difficulty to -1, which IsProgress checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Debug = PriveLio.Diagnostics.Debugger;

public class DailyPuzzle
{
	public Data.DailyPuzzleCondition lastSelectedCondition = null;

	public int lastSelectedDifficulty = -1;

    public Data.Level currentLevel = null;

    public int currentLevelClearStatus;

    public int currentLevelIndex;

    public List<Data.Level> allLevelList = new List<Data.Level>();

    public void Select(int difficulty)
    {
        this.lastSelectedDifficulty = difficulty;

        // difficulty is used both as a position in Data.root.dailyPuzzle and as a key into the map
        // built from each condition's difficulty field, so the two must match.
        this.lastSelectedCondition = Data.root.dailyPuzzle[difficulty];        
        this.currentLevelClearStatus = this.GetClearStatus(difficulty);
        this.allLevelList = this.GetAllDailyPuzzleList()[difficulty];

        // A status of 1 picks the retry level, so reopening after the first clear shows the second
        // puzzle.
        this.currentLevelIndex = this.GetTodaysLevelIndex(difficulty, this.currentLevelClearStatus == 1);

        // NOTE: puzzle의 개수가 오늘 갯수의 총 개수를 넘어설수는 없기 때문에 이만큼 나눈다
        this.currentLevelIndex = this.currentLevelIndex % this.allLevelList.Count;

        this.currentLevel = this.allLevelList[this.currentLevelIndex];
	}
	
	public string GetStageName()
	{
		return string.Format("Daily{0}", this.lastSelectedDifficulty);
	}

    public void ClearStage()
    {
        this.currentLevelClearStatus++;
        this.SetClearStatus(this.lastSelectedDifficulty, this.currentLevelClearStatus);

        // Only the step from 0 to 1 loads another level; clearing the second puzzle exits.
        if (this.currentLevelClearStatus != 1)
        {
            this.Exit();
            return;
        }

        this.allLevelList = this.GetAllDailyPuzzleList()[this.lastSelectedDifficulty];
        this.currentLevelIndex = this.GetTodaysLevelIndex(this.lastSelectedDifficulty, true);
        this.currentLevelIndex = this.currentLevelIndex % this.allLevelList.Count; 
        this.currentLevel = this.allLevelList[this.currentLevelIndex];
    }

    public void Exit()
    {
        this.lastSelectedDifficulty = -1;
    }

    public bool IsProgress()
    {
        return this.lastSelectedDifficulty != -1;
    }

    /// <summary>
    /// Packages missing from Data.root are skipped, and a difficulty gets a key only once one of
    /// its packages is found. Conditions that share a difficulty value append to the same list.
    /// </summary>
    private Dictionary<int, List<Data.Level>> GetAllDailyPuzzleList()
    {
        Dictionary<int, List<Data.Level>> result = new Dictionary<int, List<Data.Level>>();

        for (int i = 0; i < Data.root.dailyPuzzle.Length; ++i)
        {
            int difficulty = Data.root.dailyPuzzle[i].difficulty;

            for (int j = 0; j < Data.root.dailyPuzzle[i].packageNameArray.Length; ++j)
            {
                string packageName = Data.root.dailyPuzzle[i].packageNameArray[j].str;
                Data.Package package = Data.root.FindPackage(packageName);
                if (package == null)
                {
                    continue;
                }

                if (result.ContainsKey(difficulty) == false)
                {
                    result.Add(difficulty, new List<Data.Level>());
                }

                for (int k = 0; k < package.levelArray.Length; ++k)
                {
                    result[difficulty].Add(package.levelArray[k]);
                }
            }
        }

        return result;
    }

    private int GetTodaysLevelIndex(int difficulty, bool retry)
    {
        // 난수의 초기화 시드 (시간에 상관없이 난이도마다 일정한 시드값)
        int seed = difficulty;

        // 랜덤 위치 뽑기
        System.Random random = new System.Random(seed);

        // 0~365의 숫자 리스트 만들기 (366개인 이유는 윤년 고려)
        List<int> numberList = new List<int>();

        for (int i = 0; i < 366; ++i)
        {
            numberList.Add(i);
        }

        // 숫자 리스트 섞기
        numberList = this.ShuppleList<int>(random, numberList);

        // 오늘 날짜에 해당하는 레벨
        int dayIndex = DateTime.Today.DayOfYear - 1;
        // Retry moves half a year ahead: day index 300 becomes (300 + 183) % 366 = 117, so the
        // same difficulty-seeded order yields a different value on the same day.
        if (retry)
        {
            dayIndex = (dayIndex + 183) % 366;
        }

        // The value ranges from 0 to 365, and callers reduce it modulo the level count; for
        // example, 250 with 100 levels gives index 50.
        return numberList[dayIndex];
    }

    /// <summary>
    /// Empties the list it is given, moving elements to the result in an order drawn from the
    /// passed generator, so a fixed seed gives a fixed order.
    /// </summary>
    private List<T> ShuppleList<T>(System.Random random, List<T> suppleTarget)
    {
        List<T> result = new List<T>();

        while (suppleTarget.Count > 0)
        {
            int pos = random.Next(0, suppleTarget.Count);
            result.Add(suppleTarget[pos]);

            suppleTarget.RemoveAt(pos);
        }

        return result;
    }

    public bool IsUnlocked(int difficulty)
    {
        Data.DailyPuzzleCondition condition = System.Array.Find(
            Data.root.dailyPuzzle, (Data.DailyPuzzleCondition puzzle) => puzzle.difficulty == difficulty);
        Debug.Assert(condition != null, "dailyPuzzleCondition is null");

        return Data.root.GetTotalStarCount() >= condition.unlockStarCount;
    }

    public int GetClearStatus(int difficulty)
    {
        string today = DateTime.Now.ToString("yyyy/MM/dd");
        string key = string.Format("dailypuzzle.clearstatus.{0}.{1}", difficulty, today);
        if (PlayerPrefsHelper.HasKey(key) == false)
        {
            // With no record for today, a locked difficulty reports 1 and an unlocked one reports
            // 0. The key includes the date, so the status restarts each day.
            return this.IsUnlocked(difficulty) ? 0 : 1;
        }

        return PlayerPrefsHelper.intValue[key];
    }

    public void SetClearStatus(int difficulty, int value)
    {
        string today = DateTime.Now.ToString("yyyy/MM/dd");
        string key = string.Format("dailypuzzle.clearstatus.{0}.{1}", difficulty, today);
        PlayerPrefsHelper.intValue[key] = value;
    }
}
