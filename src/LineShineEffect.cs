using UnityEngine;

public class LineShineEffect : RecycledPrefab {

    #region Other methods.

    /// <summary>
    /// The scale is reset to one because the item may be reused from the pool under a different
    /// parent.
    /// </summary>
    public static LineShineEffect GetOrCreateItem(string alias, Transform tfmParent) {
        LineShineEffect item = PrefabRoot.GetItem("LineShineEffect", alias, tfmParent) as LineShineEffect;
        item.TfmCached.localScale = Vector3.one;
        return item;
    }

    /// <summary> Abandon All Item </summary>
    /// <param name="removeAllItems">If true then, gameObject will destroy </param>
    public static void ClearAll(bool removeAllItems = false) {
        // Passing true destroys the pooled objects rather than just releasing them.
        PrefabRoot.AbandonAll("LineShineEffect", removeAllItems);
    }

    #endregion
}
