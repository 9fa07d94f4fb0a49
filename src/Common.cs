/*
 * Shared delegates, interfaces and enums for the UI layer. Callback delegates take zero to three
 * arguments. Overlays, scenes and popups each get an enter hook taking a loosely typed parameter
 * and a leave hook, and all of them inherit DoDataExchange from IHandlerBase. Animation, paged
 * scroll and infinite scroll hooks follow, with small direction, recycling-state and stretch-side
 * enums.
 */
using UnityEngine;
using UnityEngine.UI;

public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);
public delegate void Callback<T, U, V>(T arg1, U arg2, V arg3);

public interface IUIOverlay : IHandlerBase
{
    void OnEnterUIOveray(object param);
    void OnLeaveUIOveray();
}

public interface IGameScene : IHandlerBase
{
    void OnEnterScene(object param);
    void OnLeaveScene();
}

public interface IPopupWnd : IHandlerBase
{
    void OnEnterPopup(object param);
    void OnLeavePopup();
}


public interface IHandlerBase
{
    void DoDataExchange();
}

public interface IAnimationHandler
{
    /// <summary>
    /// Both return IEnumerator, so they can be run step by step as Unity coroutines.
    /// </summary>
    System.Collections.IEnumerator CoShowAnimation();
    System.Collections.IEnumerator CoHideAnimation();
}

public interface IScrollPage
{
    void OnChangedPage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
    void OnUpdatePage(tk2dUIScrollPage scrollPage, GameObject page, int pageIndex);
}

public interface IScrollLevel : IScrollPage
{
    /// <summary>
    /// Since enable is an out parameter, every implementation must assign it before returning.
    /// </summary>
    void OnUpdateLevel(tk2dUIScrollPage scrollPage, GameObject level, int pageIndex, int levelIndex, out bool enable);
}

public interface IInfiniteScrollSetup
{
    void OnPostSetupItems(InfiniteScroll scroll);
    void OnUpdateItem(int index, ScrollItem obj);
}

public enum DIRECTION
{
    NONE,
    UP,
    DOWN,
    LEFT,
    RIGHT,
    RANDOM
};

public enum RECYCLE_STATE
{
    ABANDONED,
    PREPARED,
    OCCUPIED
};

public enum STRETCH_SIDE
{
    VIRTICAL,
    HORIZONTAL,
    BOTH
};
