/*
 * Shows a pulsing new-content mark on the daily button until it is clicked that day, using a
 * player-prefs key suffixed with today's date.
 */
using UnityEngine;


using Holoville.HOTween;

public class NotifyByMark
{
    private const string DAILY_KEY = "daily.clicked";

    public void UpdateDailyButtonMark(GameObject objTarget)
    {
        string key = string.Format("key.newcontent.{0}", DAILY_KEY) + System.DateTime.Now.ToString("yyyy/MM/dd");
        bool checkVisit = PlayerPrefsHelper.HasKey(key);
        // The tween starts only while the mark is hidden, so repeated calls on a shown mark do not
        // stack endless 1.1x scale loops.
        if (checkVisit == false && objTarget.activeSelf == false)
        {
            objTarget.transform.localScale = Vector3.one;
            TweenParms tp = new TweenParms().
                Prop("localScale", new Vector3(1.1f, 1.1f, 1), false).
                Loops(-1);
            HOTween.To(objTarget.transform, 1f, tp);
        }

        CBUtility.SetActiveOptimizely(objTarget, checkVisit == false);
    }

    public void SetDailyMarkAsClicked()
    {
        string key = string.Format("key.newcontent.{0}", DAILY_KEY) + System.DateTime.Now.ToString("yyyy/MM/dd");
        PlayerPrefsHelper.intValue[key] = 1;
    }
}
