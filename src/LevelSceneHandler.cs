/*
 * Shows one package's levels as a paged, snapping scroll of 20 levels per page, with page dots and
 * left/right arrows, and sends level taps to play or to the tutorial. OnEnterView stores the
 * "package" parameter, shows it as the title and sets up or refreshes the infinite scroll. It then
 * forces a canvas layout pass and, once per component, derives the scroll's move threshold from
 * the spacing of two level widgets. Each page change updates the dots and arrows through
 * HandleOnPageChanged, while GetLevelPage and GetLevelCount feed page contents from
 * CurrentPackage. The star and coin labels are rewritten every frame.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 의 핸들링 관련 Class 구현
/// </summary>
public class LevelSceneHandler : UGUIScene
{
    /// <summary>
    /// Set only in OnEnterView, and CurrentPackage looks the package up by this name on every
    /// access, so all paging reads follow it.
    /// </summary>
    string __currentPackageName = null;

    public LevelPageHandler pageSource = null;
    public SnapScrollRect scrollRoot = null;

    public TextMeshProUGUI lblTitle = null;

    public List<Toggle> toggleList = new List<Toggle>();
    public ToggleGroup toggleGroup = null;
    public Toggle original = null;
    public TextMeshProUGUI lblStarCount = null;
    public GameObject objLeftArrow = null;
    public GameObject objRightArrow = null;

    public TextMeshProUGUI lblCoinCount = null;

    public static void ChangeToLevelScene(string packageName)
    {
        UGUIScene.ChangeTo("LevelScene", new UGUIRoot.Parameter()
            .Set("package", packageName));
    }

    Data.Package CurrentPackage { get { return DataContainer<Data.Root>.Data.FindPackage(__currentPackageName); } }

    /// <summary>
    /// Stays true for the life of the component, so the threshold is measured on the first entry
    /// only, even if the scene is entered again later.
    /// </summary>
    bool __wasSetCriticalPoint = false;

    void SetScrollMovingCriticalPoint()
    {
        if (__wasSetCriticalPoint)
            return;
        __wasSetCriticalPoint = true;

        // Inactive pages are included in the search, but only the first active one is measured,
        // and it needs at least two widget children under tfmLevelWidgetParent. Example: widgets
        // 1.5 world units apart give a threshold of 150.
        var pageArray = GetComponentsInChildren<LevelPageHandler>(true);
        var pageFound = System.Array.Find(pageArray, (LevelPageHandler page) =>
        {
            return page.gameObject.activeSelf;
        });

        var tfmChild0 = pageFound.tfmLevelWidgetParent.GetChild(0);
        var tfmChild1 = pageFound.tfmLevelWidgetParent.GetChild(1);
        scrollRoot.moveCriticalPointSize = Vector3.Distance(
            tfmChild0.position,
            tfmChild1.position) * 100.0f;
    }

    public void HandleOnClickLevelButton(ParameterizedButton button)
    {
        // Slot 0 holds the level index and slot 1 the lock marker, both written by
        // LevelWidgetHandler.SetLevel; any value other than "levelWidgetIsLocked" counts as
        // unlocked.
        bool levelWidgetIsLocked = button.parameterNameList[1].Equals("levelWidgetIsLocked");
        // 에디터 키거나 치트 모드가 아니면서 levelWidgetIsLocked면 진입하지 않는다.
        if (!DefineHelper.IsEditor && !PriveLio.Profile.IsEnableCheat && levelWidgetIsLocked) {
            return;
        }

        // int.Parse throws if slot 0 is not a whole number.
        int levelIndex = int.Parse(button.parameterNameList[0]);

        // 튜토리얼 패키지 체크
        bool isTutorialPlay = false;
        if (__currentPackageName == "NewBorn" || __currentPackageName == "New Born")
        {
            isTutorialPlay = true;
        }
        // Only level 0 of the tutorial package takes this path; an uncleared one starts the
        // tutorial with the 1-based level number (levelIndex + 1).
        if (isTutorialPlay && levelIndex == 0)
        {
            Data.Level level = DataContainer<Data.Root>.Data.FindLevel(__currentPackageName, levelIndex);

            // 튜토리얼 레벨은 한번 도전으로 클리어 후 이동.
            if (!level.record.isCleared)
            {
                TutorialManager.BeginBasicTutorial("playscene", __currentPackageName, levelIndex + 1);
                return;
            }

            PlaySceneHandler.MoveToPlayScene(GameMode.MODE_NORMAL, __currentPackageName, levelIndex);
            return;
        }


        PlaySceneHandler.MoveToPlayScene(GameMode.MODE_NORMAL, __currentPackageName, levelIndex);
    }

    public override void DoDataExchange()
    {
        lblStarCount.text = DataContainer<Data.Root>.Data.GetTotalStarCount().ToString();
        lblCoinCount.text = PriveLio.Wallet.GetItemCount("coin").ToString();
    }

    public override void OnEscape()
    {
        if (UGUIPopup.IsOpen())
            return;

        UGUIScene.ChangeTo("PackageScene");
    }

    public override void OnLeaveView()
    {
    }

    /// <summary>
    /// Refreshing every frame keeps the labels current after purchases or popups, without needing
    /// change events.
    /// </summary>
    public void Update()
    {
        DoDataExchange();
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        __currentPackageName = ((string)enterParameter["package"]);

        lblTitle.text = __currentPackageName;

        // 페이지 갱신
        UpdateScroll();

        // Layout must be rebuilt first so the widget positions read by
        // SetScrollMovingCriticalPoint are final.
        Canvas.ForceUpdateCanvases();
        SetScrollMovingCriticalPoint();

        DoDataExchange();
    }

    void UpdateScroll()
    {
        // Rounds up with integer division: 45 levels give 44 / 20 + 1 = 3 pages, 40 give 39 / 20 +
        // 1 = 2, and 0 levels still give 1.
        int pageCount = (CurrentPackage.levelArray.Length - 1) / 20 + 1;
        scrollRoot.infiniteScroll.limited.max = pageCount;

        if (!scrollRoot.infiniteScroll.started)
        {
            // The first entry initializes the page source and registers the page callback; later
            // entries only call Refresh, so the callback is never registered twice.
            scrollRoot.infiniteScroll.started = true;
            pageSource.Initialize();
            scrollRoot.infiniteScroll.Set();
            scrollRoot.infiniteScroll.RegisterPageCallback(HandleOnPageChanged);
        }
        else
        {
            scrollRoot.infiniteScroll.Refresh();
        }

        // Resets the dot and arrow state to the first page whenever the scroll is rebuilt.
        HandleOnPageChanged(0, pageCount);
    }

    void HandleOnPageChanged(int page, int total)
    {
        SelectPageDot(page, total);
        ShowArrow(page, total);
    }

    public void SelectPageDot(int page, int total)
    {
        // Grows or shrinks the dot list to match total. Removal takes the group's last child and
        // the list entry at that same index, which relies on list order matching child order.
        while (toggleList.Count < total)
        {
            var toggle = GameObject.Instantiate<Toggle>(original, toggleGroup.transform);
            CBUtility.SetActiveOptimizely(toggle.gameObject, true);
            toggleList.Add(toggle);
        }
        while (toggleList.Count > total)
        {
            var childCount = toggleGroup.transform.childCount;
            var tog = toggleGroup.transform.GetChild(childCount - 1).GetComponent<Toggle>();
            toggleList.RemoveAt(childCount - 1);
            DestroyImmediate(tog.gameObject);
        }

        toggleGroup.SetAllTogglesOff();
        // page must be below total, or the indexer throws.
        toggleList[page].isOn = true;
    }

    void ShowArrow(int page, int total)
    {
        // With total 3, page 0 hides only the left arrow and page 2 hides only the right one.
        CBUtility.SetActiveOptimizely(objLeftArrow, page > 0);
        CBUtility.SetActiveOptimizely(objRightArrow, page < total - 1);
    }

    public int GetLevelCount()
    {
        return CurrentPackage.levelArray.Length;
    }

    public List<Data.Level> GetLevelPage(int page)
    {
        // Example with 45 levels, page 2: 45 - 40 = 5, so GetRange(40, 5). A page at or past the
        // page count gives a negative count, and GetRange throws.
        List<Data.Level> levelList = new List<Data.Level>(CurrentPackage.levelArray);

        const int LEVEL_PER_PAGE = 20;
        int levelListCount = (levelList.Count - (page * LEVEL_PER_PAGE));
        int pageLevelCount = Mathf.Min(LEVEL_PER_PAGE, levelListCount);
        return levelList.GetRange(page * LEVEL_PER_PAGE, pageLevelCount);
    }

    public void HandleOnClickStoreButton()
    {
        UGUIPopup.ShowPopup("StorePopup");
    }

    public void HandleOnClickBackButton()
    {
        // Returns to the package list on the page that holds this package.
        UGUIScene.ChangeTo("PackageScene", new UGUIRoot.Parameter()
            .Set("PackagePage", CurrentPackage.page));
    }

}
