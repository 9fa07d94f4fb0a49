/*
 * Draws a cleared level inside a scroll item, on the camera taken once from the active
 * AboutUsPopupHandler. Set clears the previous level and loads the new one, then waits two frame
 * ends before post-processing and caching dot screen positions.
 */
using UnityEngine;
using System.Collections;

public class ClearedPuzzleCtrl : MiniCtrl
{
    bool __isAlloc = false;

    void Alloc()
    {
        if (__isAlloc == true)
        {
            return;
        }
        __isAlloc = true;

        AboutUsPopupHandler popup = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPopupFromCanvasView<AboutUsPopupHandler>();
        Initialize(popup.sceneMainCamera);
    }

    public void Set(Data.Level level)
    {
        Alloc();

        ProcessLeaveOrClear();
        LoadLevel(level, false);

        // Restarting cancels a pending load when the item is reused before the previous one
        // finished.
        StopCoroutine("CoLoad");
        StartCoroutine("CoLoad");
    }

    IEnumerator CoLoad()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        PostProcessOfLoadLevel(false);

        // Completed
        CachingDotScreenPos();
    }

}
