/*
 * Gives static access to the general localization object kept in LocalDataCenter, loading it and
 * looking up keys.
 */
using UnityEngine;

public class LocalizationGeneral : LocalizationRoot
{
    public override string GetResourceFileName()
    {
        return "LocalizationGeneral";
    }

    public static void LoadGeneralTable()
    {
        LocalDataCenter.localizationGeneral.Load();
    }

    public static string GetGeneralTable(string key)
    {
        return LocalDataCenter.localizationGeneral.Get(key);
    }
}
