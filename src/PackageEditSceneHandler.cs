/*
 * Provides an editor tool that moves levels from one package into another. Package names typed
 * into inspector fields are polled every frame, and a changed name found in the list built by
 * OnEnterView loads that package into the top (source) or bottom (destination) scroll. Rows fill
 * toBeInsertedList and insertTarget. Pressing Down Arrow inserts copies of the selected levels
 * before the target, renumbers the destination, replaces its level array and refreshes the bottom
 * list behind a fade.
 */
using System;
using System.Collections.Generic;
using PriveLio.PriteMex;
using Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Dradarex.UnityCommon;

/// <summary>
/// Scene 의 핸들링 관련 Class 구현
/// </summary>
public class PackageEditSceneHandler : UGUIScene
{
    // 기존 패키지에서 띄어낼 패키지 이름
    public Data.Package srcPackage      = null;
    public Data.Package dstPackage      = null;

    [Header("Top Package Name")]
    public string sourcePackageName = null;
    string __srcPackName            = null;

    [Header("Bottom Package Name")]
    public string destinationPackageName = null;
    string __dstPackName            = null;

    /// <summary>
    /// Filled in OnEnterView; until then no typed name matches, so no package loads.
    /// </summary>
    List<string>    packageNameList     = new List<string>();

    [Header("")]
    public SnapScrollRect scrollRootSrc = null;
    public SnapScrollRect scrollRootDst = null;

    public List<Data.Level> toBeInsertedList = new List<Data.Level>();
    public Data.Level insertTarget      = null;

    /// <summary>
    /// 화면 각종 데이터 초기화 함수 override
    /// </summary>
	public override void DoDataExchange()
    {
    }

    /// <summary>
    /// 에스케이프 콜백 
    /// </summary>
    public override void OnEscape()
    {
    }

    public override void OnLeaveView()
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        packageNameList.Clear();
        for (int i = 0; i < DataContainer<Data.Root>.Data.packageArray.Length; ++i)
        {
            packageNameList.Add(DataContainer<Data.Root>.Data.packageArray[i].packageName);
        }
    }

    private void Update()
    {
        // The cached copy in __srcPackName is passed by ref alongside the inspector value. A load
        // happens only when SetClass returns true and the name is a known package.
        if (SetPropUtil.SetClass<string>(ref __srcPackName, sourcePackageName))
        {
            if (packageNameList.Contains(sourcePackageName))
            {
                LoadSrcPackage(sourcePackageName);
            }
        }

        if (SetPropUtil.SetClass<string>(ref __dstPackName, destinationPackageName))
        {
            if (packageNameList.Contains(destinationPackageName))
            {
                LoadDstPackage (destinationPackageName);
            }
        }

        if (UnityEngine.Input.GetKeyDown (KeyCode.DownArrow)) {
            this.InsertTopItemsIntoBottomPackage ();
        }
    }

    void LoadSrcPackage(string packageName) {
        Debug.Log ("LoadSrcPackage");

        srcPackage = DataContainer<Data.Root>.Data.FindPackage(packageName);

        RefreshScrollSrc();
    }

    void LoadDstPackage(string packageName) {
        Debug.Log ("LoadDstPackage");

        dstPackage = DataContainer<Data.Root>.Data.FindPackage(packageName);

        RefreshScrollDst();
    }

    public void RefreshScrollSrc() {
        if (srcPackage == null) {
            return;
        }

        // One scroll item per level.
        scrollRootSrc.infiniteScroll.limited.max = this.srcPackage.levelArray.Length;


        if (!scrollRootSrc.infiniteScroll.started)
        {
            scrollRootSrc.infiniteScroll.started = true;
            scrollRootSrc.infiniteScroll.Set();
        }
        else
        {
            scrollRootSrc.infiniteScroll.Refresh();
        }
    }

    public void RefreshScrollDst() {
        if (dstPackage == null) {
            return;
        }

        scrollRootDst.infiniteScroll.limited.max = this.dstPackage.levelArray.Length;


        if (!scrollRootDst.infiniteScroll.started)
        {
            scrollRootDst.infiniteScroll.started = true;
            scrollRootDst.infiniteScroll.Set();
        }
        else
        {
            scrollRootDst.infiniteScroll.Refresh();
        }
    }

    public void SetAllTopContainerAsInactive() {
        var array = scrollRootSrc.GetComponentsInChildren<PackageEditContainer> (true);
        Array.ForEach (array, item => {
            item.SetColor (false);
        });
    }

    public void UpdateAllTopContainer() {
        var array = scrollRootSrc.GetComponentsInChildren<PackageEditContainer> (true);
        Array.ForEach (array, item => {
            item.UpdateItem();
        });
    }

    public void SetAllBottomContainerAsInactive() {
        var array = scrollRootDst.GetComponentsInChildren<PackageEditContainer> (true);
        Array.ForEach (array, item => {
            item.SetColor (false);
        });
    }


    const string LEVEL_KEY_FORMAT = "\"key\": \"packages.{0}.levels.";
    public void InsertTopItemsIntoBottomPackage() {
        // 조건이 맞지 않다.
        if (this.toBeInsertedList.Count < 1)
            return;
        if (this.insertTarget == null)
            return;


        // 넣어지는 순서 정렬
        this.toBeInsertedList.Sort((item1, item2) => {
            if (item1.levelIndex < item2.levelIndex) {
                return -1;
            } else if (item1.levelIndex > item2.levelIndex) {
                return 1;
            }
            return 0;
        });

        // 새롭게 만들어질 패키지 구조
        var newLevelList = new List<Data.Level>(dstPackage.levelArray);
        // Inserting from the last selected level backwards at one index keeps ascending order.
        // Example: levels 2 and 5 with target index 3 give [.., 2copy, 5copy, old 3, ..], so the
        // target ends up after them.
        var index    = this.insertTarget.levelIndex;

        // 우선 들어갈 위치를 잡아줽니다.


        for (int i = this.toBeInsertedList.Count - 1; i > -1; i--)
        {
            // A copy goes in, so renumbering it leaves the top package's level as it was.
            newLevelList.Insert(index, toBeInsertedList[i].Copy());
        }

        // insert 했으므로, list 를 비울 수 있다.
        this.toBeInsertedList.Clear();
        // Clears the top tints to match the now empty selection.
        SetAllTopContainerAsInactive();


        // index를 설정한다.
        for (int i = 0; i < newLevelList.Count; ++i)
        {
            // Renumbers 0 to n-1 so levelIndex matches position again; rows use it for labels,
            // ranges and the next insert. The old target's index changes too.
            newLevelList[i].levelIndex = i;
        }

        // Only the destination array is replaced, and the source package keeps its levels.
        this.dstPackage.levelArray = newLevelList.ToArray();

        // The bottom list is refreshed one frame later, between fade out and fade in.
        SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeOut ();

        MainThreadKeeper.AddQueueAfterSeveralFrames (1, () =>
        {
            // UI를 갱신한다.
            RefreshScrollDst();

            SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeIn ();
        });
    }
}
