/*
 * Draws a level preview inside an edit row. It initializes once with the scene camera, clears and
 * loads a new level on each Set, then finishes the load a few frames later in Update.
 */
using PriveLio.PriteMex;
using Data;
using UnityEngine;

public class PackageEditCtrl : MiniCtrl
{
    bool __isAlloc = false;
    void Alloc(PackageEditSceneHandler sceneHandler)
    {
        if (__isAlloc)
            return;
        __isAlloc = true;

        Initialize(sceneHandler.sceneMainCamera);
    }
    public void Set(Data.Level level, PackageEditSceneHandler sceneHandler, TMPro.TextMeshProUGUI lblLevelNumber)
    {
        Alloc(sceneHandler);

        // 기존 정보를 정리하고, 
        // 다른 정보를 로드한다.
        ProcessLeaveOrClear();
        LoadLevel(level, false);
        // The countdown goes 2, 1, 0, -1, so post-processing runs on the fourth Update after Set;
        // null means nothing is pending.
        __waitFrameCount = 2;

        lblLevelNumber.text = level.levelIndex.ToString();
    }

    int? __waitFrameCount = null;
    private void Update()
    {
        if (__waitFrameCount == null)
            return;

        if (__waitFrameCount.Value > -1)
        {
            --(__waitFrameCount);
        }
        else
        {
            PostProcessOfLoadLevel(false);
            CachingDotScreenPos();
            __waitFrameCount = null;
        }
    }
}
