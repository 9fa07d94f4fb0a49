/*
 * Fills one level button on a level page. It shows the level number as two digits, 1-based, and
 * writes the index and lock marker into the button parameters read by
 * LevelSceneHandler.HandleOnClickLevelButton. It also picks one state overlay by priority:
 * cleared, last level, gift, locked, then plain.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelWidgetHandler : CachedMonoBehaviour
{
    public LevelPageHandler pageHandler;
    public TextMeshProUGUI lblLevel;
    public ParameterizedButton btnParameterized;
    public GameObject objCleared;
    public GameObject objGift;
    public GameObject objClearedPack;
    public GameObject objLocked;

    public void SetLevel(Data.Level level, bool isLastLevel)
    {
        // "{0:00}" pads to two digits: index 4 shows "05", and index 99 shows "100".
        lblLevel.text = string.Format("{0:00}", level.levelIndex + 1);
        btnParameterized.parameterNameList[0] = level.levelIndex.ToString();
        // Only the exact string "levelWidgetIsLocked" blocks entry; the other value simply fails
        // that comparison.
        btnParameterized.parameterNameList[1] = level.record.isLocked ? "levelWidgetIsLocked" : "levelWdigetIsUnlocked";

        // The number starts hidden; only the cleared and plain branches show it again.
        CBUtility.SetActiveOptimizely(lblLevel.gameObject, false);

        // 클리어
        if (level.record.isCleared)
        {
            CBUtility.SetActiveOptimizely(lblLevel.gameObject, true);
            CBUtility.SetActiveOptimizely(objCleared, true);
            CBUtility.SetActiveOptimizely(objLocked, false);
            CBUtility.SetActiveOptimizely(objGift, false);
            CBUtility.SetActiveOptimizely(objClearedPack, false);
        }
        else if (isLastLevel)
        {
            CBUtility.SetActiveOptimizely(objClearedPack, true);
            CBUtility.SetActiveOptimizely(objCleared, false);
            CBUtility.SetActiveOptimizely(objLocked, false);
            CBUtility.SetActiveOptimizely(objGift, false);
        }

        else if (level.canBeReceivedGift)
        {
            CBUtility.SetActiveOptimizely(objGift, true);
            CBUtility.SetActiveOptimizely(objCleared, false);
            CBUtility.SetActiveOptimizely(objLocked, false);
            CBUtility.SetActiveOptimizely(objClearedPack, false);
        }
        else if (level.record.isLocked)
        {
            CBUtility.SetActiveOptimizely(objLocked, true);
            CBUtility.SetActiveOptimizely(objCleared, false);
            CBUtility.SetActiveOptimizely(objClearedPack, false);
            CBUtility.SetActiveOptimizely(objGift, false);
        }
        else
        {
            CBUtility.SetActiveOptimizely(lblLevel.gameObject, true);
            // isCleared is always false in this branch, so this turns objCleared off.
            CBUtility.SetActiveOptimizely(objCleared, level.record.isCleared);
            CBUtility.SetActiveOptimizely(objLocked, false);
            CBUtility.SetActiveOptimizely(objGift, false);
            CBUtility.SetActiveOptimizely(objClearedPack, false);
        }
    }
}
