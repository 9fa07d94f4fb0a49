using System.Text.Json;
using UnityEngine;

/// <summary>
/// Holds the game data root, loaded on first use from the text asset "Data/{type name}{postfix}"
/// (e.g. "Data/RootA"). The postfix picks the A/B/C data variant. After every load the saved
/// records are applied, so the data always shows the player's progress.
/// </summary>
public class DataContainer<T> where T : class
{
    static string __postfix = "A";
    static T __data;

    public static T Data
    {
        get
        {
            if (__data == null)
                Reload();
            return __data;
        }
    }

    public static string GetPostfix()
    {
        return __postfix;
    }

    /// <summary>
    /// A different postfix drops the loaded data, so the next access loads that variant.
    /// </summary>
    public static void SetPostfix(string postfix)
    {
        if (postfix == __postfix)
            return;
        __postfix = postfix;
        __data = null;
    }

    public static void Reload()
    {
        TextAsset asset = Resources.Load<TextAsset>("Data/" + typeof(T).Name + __postfix);
        __data = JsonSerializer.Deserialize<T>(asset.text, global::Data.Records.jsonOptions);

        global::Data.Root root = __data as global::Data.Root;
        if (root != null)
            root.LoadContext();
    }
}

namespace Data
{
    /// <summary>
    /// The same static data under the name Data.DataContainer.
    /// </summary>
    public class DataContainer<T> : global::DataContainer<T> where T : class
    {
    }
}
