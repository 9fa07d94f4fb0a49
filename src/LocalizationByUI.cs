/*
 * Gives static access to the UI localization object kept in LocalDataCenter, loading it and
 * looking up keys.
 */
using UnityEngine;

public class LocalizationByUI : LocalizationRoot
{
    public override string GetResourceFileName()
    {
        return "Localization/LocalizationByUI";
    }

    public static void LoadUITable()
    {
        LocalDataCenter.localizationByUI.Load();
    }

    public static string GetUITable(string key)
    {
        return LocalDataCenter.localizationByUI.Get(key);
    }
}
