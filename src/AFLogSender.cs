/*
 * Reports a few milestone events to AppsFlyer: early attendance days, and clearing one specific
 * level. The static entry points forward to the instance held in LocalDataCenter.afLogSender. That
 * instance builds the event name, logs it in the editor, and drops any case outside its filter
 * before calling trackRichEvent with the name as the only key.
 */
using System;
using PriveLio;
using System.Collections.Generic;

public class AFLogSender
{
    public static void SendDayEvent(int day)
    {
        LocalDataCenter.afLogSender.SendDayEventInternal(day);
    }

    private void SendDayEventInternal(int day)
    {
        // The incoming day is shifted down by one, so day 1 becomes af_d0; for example, day 3
        // gives af_d2.
        day--;

        string eventName = string.Format("af_d{0}", day);

        if (DefineHelper.IsEditor)
        {
            UberDebug.LogChannel("apssflyer log", string.Format("[dayevent.eventName:{0}]", eventName));
        }

        // Only shifted days 0 to 2 are sent; day 4 builds af_d3 and returns here.
        switch (day)
        {
            case 0:
            case 1:
            case 2:
                break;
            default:
                return;
        }

        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            { eventName, "1" },
        });
    }

    public static void SendClearEvent(string packageName, int levelIndex)
    {
        LocalDataCenter.afLogSender.SendClearEventInternal(packageName, levelIndex);
    }

    public void SendClearEventInternal(string packageName, int levelIndex)
    {        
        string eventName = string.Format("af_level{0}_clear", levelIndex);

        if (DefineHelper.IsEditor)
        {
            UberDebug.LogChannel("apssflyer log", string.Format(
                "[clearevent.eventName:{0}], [packageName:{1}], [levelIndex:{2}]",
                eventName, packageName, levelIndex));
        }

        // Both filters must pass: the package name must be Oak after trimming, and the level index
        // must be 30, which gives af_level30_clear.
        switch (packageName.Trim())
        {
            case "Oak": break;
            default: return;
        }

        switch (levelIndex)
        {
            case 30: break;
            default: return;
        }

        if (DefineHelper.IsEditor)
        {
            UberDebug.LogChannel("apssflyer log", "clear level oak.30 : " + eventName);
        }

        AppsFlyer.trackRichEvent(eventName, new Dictionary<string, string>()
        {
            { eventName, "1" },
        });
    }
}
