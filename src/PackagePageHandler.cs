/*
 * Builds one page of the package scene's outer scroll: its width is set from outside and reported
 * as its scroll length, and each bind to a page index sets up or refreshes its inner scroll, sized
 * to the packages on that page.
 */
using UnityEngine;

public class PackagePageHandler : ScrollItem
{
    [System.NonSerialized]
    public int packagePage;

    public SnapScrollRect scrollRect = null;
    public PackageSceneHandler sceneHandler = null;

    public float    width                   = 0;

    public void SetWidth(float width)
    {
        this.width          = width;
        RtfmCached.sizeDelta = CBUtility.SetX(RtfmCached.sizeDelta, width);
    }

    public override float GetVirtualLength(int index)
    {
        return width;
    }

    public override void UpdateItemImpl(int index)
    {
        this.packagePage = index;
        // The maximum is set before both Set and Refresh so the inner list always matches
        // GetPackagePage(index).Length.
        if (!scrollRect.infiniteScroll.started)
        {
            scrollRect.infiniteScroll.limited.max = sceneHandler.GetPackagePage(index).Length;
            scrollRect.infiniteScroll.Set();
            scrollRect.infiniteScroll.started = true;
        }
        else
        {
            scrollRect.infiniteScroll.limited.max = sceneHandler.GetPackagePage(index).Length;
            scrollRect.infiniteScroll.Refresh();
        }
    }
}
