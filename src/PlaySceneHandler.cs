/*
 * Runs the puzzle play scene. On entry it reads package, level and game mode, loads the level into
 * the puzzle and minimap controls, and then answers buttons, board steps, wallet changes and level
 * clears. LoadLevel is the hub for the first load, replays, hint purchases and next-level loads,
 * and isHintAction picks its closing coroutine. A normal clear saves unlock state, plays a zoomed
 * line-shine effect that a tap can cut short, then shows the clear popup; daily clears use their
 * own popups instead. Entering subscribes to wallet changes and leaving unsubscribes.
 */
using Data;
using PriveLio;
using PriveLio.Diagnostics;
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public partial class PlaySceneHandler : UGUIScene {
    /// <summary>
    /// 퍼즐 컨트롤 프리팹
    /// </summary>
    public PuzzleCtrl puzzleCtrl;

    /// <summary>
    /// 미니맵 컨트롤 프리팹
    /// </summary>
    public MiniCtrl minimapCtrl;

    /// <summary>
    /// Grid Scale, pivot rect
    /// </summary>
    public RectTransform[] rtfmGridArray;

    /// <summary>
    /// 현재 레벨 인덱스
    /// </summary>
    [NonSerialized]
    public int currentLevelIndex = 0;

    /// <summary>
    /// play_scene 한번만 초기화 하는 플래그 변수
    /// </summary>
    private bool __isInitScene = false;

    /// <summary>
    /// replay 버튼
    /// </summary>
    public UGUIButton btnReplay;

    /// <summary>
    /// hint 버튼
    /// </summary>
    public UGUIButton btnHint;

    /// <summary>
    /// 코인 갯수
    /// </summary>
    public TMPro.TextMeshProUGUI lblCoinCount;

    /// <summary>
    /// 힌트 갯수
    /// </summary>
    public TMPro.TextMeshProUGUI lblTotalHintCount;

    /// <summary>
    /// Level 갯수 Text
    /// </summary>
    public TMPro.TextMeshProUGUI lblLevelText;

    private UnityEngine.Coroutine coLoadLevel;
    /// <summary>
    /// Minimap card animator: set to idle on entry and played on the intro and hint-press paths.
    /// </summary>
    public Animator TopMiniCard;

    /// <summary>
    /// Set by the replay button. It makes PostProcessOfLoadLevel run the puzzle post-process at
    /// once, and CoStartMinMapAct clears it.
    /// </summary>
    public bool isReplay = false;

    public bool isCurrentClearpackage = false;

    public bool isWaitHintDisplay = false;

    private float GamestartTime;

    [NonSerialized]
    public int gameMode;

    protected Level _currentLevel;
    protected string _currentPackageName = "Test";

    /// <summary>
    /// Hint moves in play order, filled from the level data by hintListCpy or built by
    /// HintSolution.
    /// </summary>
    private List<DotHintData> hintDatalist = new List<DotHintData>();
    /// <summary>
    /// Moves whose target lies on a start shape's first two points; HintSolution appends them after
    /// all the others.
    /// </summary>
    private List<DotHintData> hintDatalist_NextStep = new List<DotHintData>();

    public static void MoveToPlayScene(int gameMode, string packageName, int levelIndex) {
        // When the play scene is already the current handler, the root is only asked for the play
        // scene and the given mode, package and level are not applied; otherwise a scene change
        // carries them as parameters.
        if (UGUIViewController.currentHandler != null && UGUIViewController.currentHandler.ObjCached.name.Equals("PlayScene")) {
            SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
            return;
        }

        UGUIScene.ChangeTo("PlayScene", new UGUIRoot.Parameter().Set("gameMode", gameMode).Set("package", packageName).Set("level", levelIndex), null);
    }

    /// <summary>
    /// play_scene 초기화 함수
    /// </summary>
    private void Initialize() {
        // Runs once per handler instance; later entries reuse the controls already set up.
        if (__isInitScene) {
            return;
        }

        __isInitScene = true;

        //퍼즐 컨트롤 초기화
        puzzleCtrl.Initialize(sceneMainCamera);
        // Clearing the board calls HandleOnClearLevel.
        puzzleCtrl.handleOnClear = HandleOnClearLevel;
        puzzleCtrl.cursor.Initialize(sceneMainCamera, sceneMainCanvas, puzzleCtrl);

        //미니맵 컨트롤 초기화
        minimapCtrl.Initialize(sceneMainCamera);

        // 힌트 숨김
        HideHint();
    }

    public override void OnPreEnterView(UGUIRoot.Parameter enterParameter) {
        base.OnPreEnterView(enterParameter);
        // Setup happens before entry so that OnEnterView can use the controls.
        this.Initialize();
    }

    /// <summary>
    /// play_scene 시작
    /// </summary>
    /// <param name="enterParameter"></param>
    public override void OnEnterView(UGUIRoot.Parameter enterParameter) {
        TopMiniCard.Play("idle");

        BMSoundHelper.StopBGMAll(true);
        BMSoundHelper.PlayBGM("2_play scene", 0, true, true);

        _currentPackageName = (string)enterParameter["package"];
        Level level = null;
        // Parsing the string form accepts both a boxed int and a numeric string.
        gameMode = int.Parse(enterParameter["gameMode"].ToString());

        int levelIndex = 0;
        // Normal and basic-tutorial modes look the level up by package and index, and daily mode
        // takes the daily puzzle's current level. Any other mode asserts and returns before
        // anything is loaded or subscribed.
        switch (gameMode) {
            case GameMode.MODE_NORMAL:
            case GameMode.BASIC_TUTORIAL:
                levelIndex = int.Parse(enterParameter["level"].ToString());
                level = DataContainer<Root>.Data.FindLevel(_currentPackageName, levelIndex);
                break;

            case GameMode.MODE_DAILY_PUZZLE:
                level = LocalDataCenter.dailyPuzzle.currentLevel;
                break;

            default:
                Debugger.Assert(false, "invalid game mode");
                return;
        }

        // Hint counters are zeroed before loading so the level starts with no steps;
        // InitCurrentUseHintStep also enables the hint button.
        TestCountHint = 0;
        ProcessHintStep = 0;
        HintUseCount = 0;
        CurHintStepCnt = 0;
        CurrentUsedHint = 0;

        TotalUsedHintCnt = 0;

        InitCurrentUseHintStep();

        DoDataExchange();

        
        LoadLevel(level, true);

        StopCoroutine("CoPostProcessShowingClearedLevel");
        // Paired with the removal in OnLeaveView; += adds the handler again on each entry.
        Wallet.itemChangedCallback += HandleOnChangedWalletItem;
    }
    /// <summary>
    /// Rebuilds the board after a hint-mode reload: it clears the dots, waits 0.2 s and reruns the
    /// puzzle post-process, then replays earlier hints and shows the next one. When more hints
    /// exist than were used, three steps are granted; otherwise the last hint is chosen and its
    /// index becomes the step count. With 5 hints and 0 used, it grants 3 steps and shows hint 0.
    /// With an empty list the index is 0, which NewProcessUseHint finds out of range, so it zeroes
    /// the steps.
    /// </summary>
    private System.Collections.IEnumerator CoHintReStartAct() {
        puzzleCtrl.AllClearDot();

        yield return new WaitForSeconds(0.2f);
        puzzleCtrl.PostProcessOfLoadLevel(true);
        UnityEngine.Canvas.ForceUpdateCanvases();

        int cnts = TotalUsedHintCnt;

        int HintCnt = hintDatalist.Count;
        if (HintCnt <= cnts)
        {   //solution count over
            cnts = HintCnt - 1;
            if (cnts < 0) cnts = 0;
            CurHintStepCnt = cnts;
        }
        else
        {
            CurHintStepCnt = 3;
        }

        CurrentUsedHint = 0;
        initHintState(cnts);
        NewProcessUseHint(true, cnts);

        TestCountHint++;
        ProcessHintStep++;
        // Clearing the flag lets later loads take the normal intro path.
        isHintAction = false;
    }

    private System.Collections.IEnumerator CoStartMinMapAct(bool replay) {
        // On a replay the puzzle post-process already ran in PostProcessOfLoadLevel, so only the
        // flag is cleared. Otherwise the dots are cleared and rebuilt after a 0.3 s pause and the
        // 0.7 s card animation.
        if (replay)
        {
            isReplay = false;
        }
        else {
            puzzleCtrl.AllClearDot();
            yield return new WaitForSeconds(0.3f);
            TopMiniCard.Play("play");
            yield return new WaitForSeconds(0.7f);
            puzzleCtrl.PostProcessOfLoadLevel(true);
            UnityEngine.Canvas.ForceUpdateCanvases();
        }
   }

    // hintData solution 알고리즘
    private void HintSolution(int levelIndex) {
        // Builds hintDatalist from the level's start and answer shapes, examining only the first
        // two points of each shape. Passes k = 1 to 4 take points whose dot has exactly k
        // connected lines, so moves are ordered by line count. Moves whose target is a start point
        // are held back and appended last. Points already at their answer are skipped, and
        // duplicate moves are dropped.
        Level _level = DataContainer<Root>.Data.FindLevel(_currentPackageName, levelIndex);

        int cnt = _level.startPointArray.Length;

        hintDatalist.Clear();
        hintDatalist_NextStep.Clear();

        for (int k = 1; k < 5; k++)
        {
            for (int i = 0; i < _level.startPointArray.Length; i++)
            {
                Data.DrawPoint item = _level.startPointArray[i];

                int[] st = item.drawPointArray;

                Data.DrawPoint item2 = _level.answerPointArray[i];

                int[] end = item2.drawPointArray;

                int index = 0;

                // The flat index gives dotArray[row, column]; with width 4, index 6 is row 1,
                // column 2.
                int X_scr = st[index] % puzzleCtrl.board.width;
                int Y_scr = st[index] / puzzleCtrl.board.width;

                int X_dest = st[index + 1] % puzzleCtrl.board.width;
                int Y_dest = st[index + 1] / puzzleCtrl.board.width;

                int LineCount_1 = puzzleCtrl.board.dotArray[Y_scr, X_scr].connectedLineList.Count;
                int LineCount_2 = puzzleCtrl.board.dotArray[Y_dest, X_dest].connectedLineList.Count;

                if (LineCount_1 == k)
                {
                    // The target decides the list: a target on any start shape's first two points
                    // goes to the held-back list.
                    bool isTargetEndOfStartLine = IsEndOfStartLine(_level, end[index]);

                    if (isTargetEndOfStartLine == true)
                    {
                        if (st[index] != end[index])
                        {
                            Data.DotHintData newDatalist = new DotHintData();
                            newDatalist.scrDotIndex = st[index];
                            newDatalist.dstDotIndex = end[index];

                            if(ContainsNextStepHint(newDatalist.scrDotIndex, newDatalist.dstDotIndex) == false)
                                hintDatalist_NextStep.Add(newDatalist);
                        }
                    }
                    else
                    {
                        if (st[index] != end[index])
                        {
                            Data.DotHintData newDatalist = new DotHintData();
                            newDatalist.scrDotIndex = st[index];
                            newDatalist.dstDotIndex = end[index];

                            if(ContainsHint(newDatalist.scrDotIndex, newDatalist.dstDotIndex) == false) {
                                hintDatalist.Add(newDatalist);
                            }
                        }
                    }

                }
                if (LineCount_2 == k)
                {
                    bool isTargetEndOfStartLine = IsEndOfStartLine(_level, end[index + 1]);
                    if (isTargetEndOfStartLine == true)
                    {
                        if (st[index + 1] != end[index + 1])
                        {
                            Data.DotHintData newDatalist = new DotHintData();
                            newDatalist.scrDotIndex = st[index + 1];
                            newDatalist.dstDotIndex = end[index + 1];

                            if (ContainsNextStepHint(newDatalist.scrDotIndex, newDatalist.dstDotIndex) == false)
                                hintDatalist_NextStep.Add(newDatalist);
                        }
                    }
                    else
                    {
                        if (st[index + 1] != end[index + 1])
                        {
                            Data.DotHintData newDatalist = new DotHintData();
                            newDatalist.scrDotIndex = st[index + 1];
                            newDatalist.dstDotIndex = end[index + 1];

                            if(ContainsHint(newDatalist.scrDotIndex, newDatalist.dstDotIndex) == false) {
                                hintDatalist.Add(newDatalist);
                            }
                        }
                    }

                }

            }
        }
        // Held-back moves are appended after all the others, skipping any that are already
        // present.
        for (int w=0;w< hintDatalist_NextStep.Count;w++)
        {
            if(ContainsHint(hintDatalist_NextStep[w].scrDotIndex, hintDatalist_NextStep[w].dstDotIndex) == false) {
                hintDatalist.Add(hintDatalist_NextStep[w]);
            }
        }

        // A move whose target is where the following move starts is shifted to the end of the
        // list. The move that slides into slot v is checked too, unless the next one is the move
        // just shifted; moves that form a cycle stop after Count * Count shifts.
        for (int v = 0, shifted = 0; v < hintDatalist.Count - 1; v++)
        {
            if (hintDatalist[v].dstDotIndex == hintDatalist[v + 1].scrDotIndex)
            {
                Data.DotHintData dataCpy = hintDatalist[v];
                hintDatalist.Remove(hintDatalist[v]);
                hintDatalist.Add(dataCpy);
                if (v < hintDatalist.Count - 2 && ++shifted < hintDatalist.Count * hintDatalist.Count) v--;
            }
        }
        // 왕복운동의 문제 해결
        for (int v=0;v < hintDatalist.Count - 1; v++)
        {
            // A pair where the second move reverses the first (a to b, then b to a) is split. The
            // first move is redirected to an empty dot, and a move from that dot to the old target
            // is appended at the end.
            if (hintDatalist[v].dstDotIndex == hintDatalist[v + 1].scrDotIndex
             && hintDatalist[v].scrDotIndex == hintDatalist[v + 1].dstDotIndex)
            {
                Data.DotHintData dataSecondCpy = new DotHintData();

                int width = puzzleCtrl.board.width;
                int height = puzzleCtrl.board.height;
                int emptyDotIndex= 0;
                // Scans rows for a dot with no connected lines. The break leaves only the column
                // loop, and the emptyDotIndex == 0 test keeps later rows from overwriting a
                // nonzero hit.
                for (int i = 0; i < height; i++) {
                    for (int k = 0; k < width; k++) {
                        int lineCount = puzzleCtrl.board.dotArray[i, k].connectedLineList.Count;
                        if(lineCount == 0 && emptyDotIndex == 0)
                        {
                            emptyDotIndex = i * width + k;
                            break;
                        }
                    }
                }

                dataSecondCpy.scrDotIndex = emptyDotIndex;
                dataSecondCpy.dstDotIndex = hintDatalist[v].dstDotIndex;
                // This assigns through the list element, so DotHintData is a reference type and
                // the stored move changes in place.
                hintDatalist[v].dstDotIndex = emptyDotIndex;
                hintDatalist.Add(dataSecondCpy);
            }
        }
        for (int i = 0; i < hintDatalist.Count; i++)
        {
            Debug.Log("Solution_End :" + i + "Ayy:(scr):"+hintDatalist[i].scrDotIndex +"dst:" + hintDatalist[i].dstDotIndex);
        }
    }

    /// <summary>
    /// True when index is one of the first two points of any start shape.
    /// </summary>
    private bool IsEndOfStartLine(Level lv, int index) {
        for (int i = 0; i < lv.startPointArray.Length; i++)
        {
            Data.DrawPoint item = lv.startPointArray[i];

            int[] st = item.drawPointArray;

            if (st[0] == index || st[1] == index) { return true; }
        }
        return false;
    }

    /// <summary>
    /// A duplicate must match both source and destination, so a-to-b and b-to-a count as different
    /// moves.
    /// </summary>
    private bool ContainsNextStepHint(int index_a, int index_b) {
        for (int i = 0; i < hintDatalist_NextStep.Count; i++)
        {
            if (hintDatalist_NextStep[i].scrDotIndex == index_a && hintDatalist_NextStep[i].dstDotIndex == index_b)
                return true;
        }
        return false;
    }

    private bool ContainsHint(int index_a, int index_b) {
        for (int i = 0; i < hintDatalist.Count; i++)
        {
            if (hintDatalist[i].scrDotIndex == index_a && hintDatalist[i].dstDotIndex == index_b)
                return true;
        }
        return false;
    }

    private void RemoveHint(int index_a, int index_b) {
        // Removes entries that match both indices and logs each removal.
        for (int i = 0; i < hintDatalist.Count; i++)
        {
            if (hintDatalist[i].scrDotIndex == index_a && hintDatalist[i].dstDotIndex == index_b)
            {
                hintDatalist.RemoveAt(i);
                Debug.Log("Remove :"+"Index = " + i+"a,b :" +index_a+","+index_b );
            }
        }
    }

    /// <summary>
    /// 그랩 이벤트 핸들러
    /// </summary>
    /// <param name="item"></param>
    /// <param name="count"></param>
    private void HandleOnChangedWalletItem(PriveLio.InventoryItem item, int count) {
        // The coin label refreshes on every change, even when the item is null.
        DoDataExchange();

        if (item == null) {
            return;
        }

        // Only the hint item affects the hint button, which is enabled while the wallet holds at
        // least one hint.
        switch (item.name.Trim()) {
        case "hint":
            int tempHint = PriveLio.Wallet.GetItemCount("hint");
            isEnabledClickHint = (tempHint > 0);
            UpdateHintButtonStatus(isEnabledClickHint);
            break;
        }
        CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);
    }

    public override void OnLeaveView() {
        // Pooled lines, dots and shine effects are cleared first; LeaveLevel then closes any open
        // stage event as a failure.
        LineObject.ClearAll(true);
        DotObject.ClearAll(true);
        LineShineEffect.ClearAll(true);
        Wallet.itemChangedCallback -= HandleOnChangedWalletItem;

        LeaveLevel();

        BMSoundHelper.StopBGMAll(true);
        BMSoundHelper.PlayBGM("1_mainscene", 0, true, true);
    }

    public override void OnEscape() {
        // Ignored while any popup is open. Otherwise it opens the settings popup, as the settings
        // button does, and also resets the reward box and the replay counters.
        if (UGUIPopup.IsOpen()) {
            return;
        }

        puzzleCtrl.ClearCursor();
        puzzleCtrl.ResetRewardBoxActionPos();

        CurPlayerMoveNeedHintCnt = 0;
		RePlayBtnClickCount= 0;

        Debug.Log("HandleOnClickSettingButton");
        UGUIPopup.ShowPopup("SettingPopup", new UGUIRoot.Parameter() {
            paramMap = new Dictionary<string, object>() {
                {"isPlayScene", true},
                {"lastPlayPackageName", _currentPackageName },
                {"lastPlayLevelIndex", currentLevelIndex},
                {"playSceneGameMode", gameMode},
            }
        });
    }

    /// <summary>
    /// 컬러 인덱스 설정 함수
    /// </summary>
    private void ConfigureColor() {
        // Cycles through 0 to 4. The static starts at -1, so the first load uses color 0 and each
        // later load takes the next color.
        colorIndex++;

        if (colorIndex >= 5) {
            colorIndex = 0;
        }

        puzzleCtrl.currentColorIndex = colorIndex;
        puzzleCtrl.cursor.colorIndex = colorIndex;
    }

    #region Load / Leave
    /// <summary>
    /// 레벨 로드 함수
    /// </summary>
    /// <param name="level"></param>
    /// <param name="refresh"> 갱신 유무</param>
    public void LoadLevel(Level level, bool refresh = true, bool isStageEventCall = true) {
        _currentLevel = level;
        // Resetting the window means ProcessUseHint shows nothing until an undo path opens it
        // again.
        lastHintIndexPossibleToShow = -1;

        // Both flags are cleared first, so the checks below always run and each tutorial is
        // decided afresh for this level.
        isTutorial03Press = false;
        isTutorial05Press = false;

        if(isTutorial03Press == false)
            DisDirectTutorial(_currentPackageName, level.levelIndex, level.record.isCleared);

        // The data postfix picks the 05 tutorial: A or B uses the Infant level 3 variant, and
        // anything else uses the Toddler level 0 variant.
        if (DataContainer<Root>.GetPostfix() == "A" || DataContainer<Root>.GetPostfix() == "B") {
            if(isTutorial05Press == false)
                DisDirectTutorial05_B(_currentPackageName, level.levelIndex, level.record.isCleared);
        }
        else {
            if (isTutorial05Press == false)
                DisDirectTutorial05_A(_currentPackageName, level.levelIndex, level.record.isCleared);
        }
        // Input is locked here. PostProcessOfLoadLevel unlocks only when refresh is false, so with
        // refresh true this method leaves input locked.
        LockImpl(string.Empty);
        Debugger.Log("level is loaded : " + level.key + "(" + level.levelIndex + ")");

        ConfigureColor();
        puzzleCtrl.LoadLevel(level, refresh);
        minimapCtrl.LoadLevel(level, refresh);
        isEnabledClickHint = true;
        CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);

        Canvas.ForceUpdateCanvases();

        // refresh is passed as the animation flag.
        PostProcessOfLoadLevel(refresh, isReplay);
        
        currentLevelIndex = level.levelIndex;
        // Replays and hint reloads pass false and keep the stage event that is already open.
        if (isStageEventCall) StartStageEvent(level);

        SetLevelText(level);
        // Skipped on hint reloads, which keep the list from the earlier load or from
        // TutorialHintPress.
        if (!isHintAction) hintListCpy();

        if (!isHintAction) StartCoroutine(CoStartMinMapAct(isReplay));
        else StartCoroutine(CoHintReStartAct());
    }

    private void hintListCpy() {
        // Copies the level's hint array into the list, or leaves the list empty when the array is
        // null. The elements are shared with the level, not cloned.
        hintDatalist.Clear();

        if (_currentLevel.DothintDataArray != null) {
            for (int i = 0; i < _currentLevel.DothintDataArray.Length; i++)
            {
                hintDatalist.Add(_currentLevel.DothintDataArray[i]);
            }
        }
    }
    #endregion

    #region Load Level Func
    
    /// <summary>
    /// 레벨 로드 후 공통 기능 실행 함수
    /// </summary>
    /// <param name="animation"></param>
    private void PostProcessOfLoadLevel(bool animation = false, bool replay = false) {
        // Reads the isReplay field, not the replay parameter. Loads that are not replays run the
        // puzzle post-process later, in a coroutine.
        if (isReplay){
            puzzleCtrl.PostProcessOfLoadLevel(animation);
        }
        minimapCtrl.PostProcessOfLoadLevel();

        // Screen positions are cached before ReCalculatePuzzleMeter reads them.
        puzzleCtrl.CachingDotScreenPos();
        minimapCtrl.CachingDotScreenPos();
        ReCalculatePuzzleMeter();

        // Input is unlocked here only when there is no animation.
        if (!animation) {
            UnlockImpl();
        }
    }

    private void ReCalculatePuzzleMeter()
    {
        // Screen-space distance between the first two dots of row 0, written to a static constant.
        // The board needs at least two columns.
        Vector3 pos1 = puzzleCtrl.board.dotArray[0, 0].dotObject.cachedScreenSpacePos;
        Vector3 pos2 = puzzleCtrl.board.dotArray[0, 1].dotObject.cachedScreenSpacePos;
        Constants.PlayScene.PUZZLE_METER = Vector2.Distance(pos1, pos2);
    }

    /// <summary>
    /// 캐싱 컨테이너 정리 함수
    /// </summary>
    public void LeaveLevel(bool isClear = false, bool sendStageEvent = true) {

        lastHintIndexPossibleToShow = -1;

        puzzleCtrl.ProcessLeaveOrClear();
        minimapCtrl.ProcessLeaveOrClear();

        if (sendStageEvent) {
            // The star count is 1 for a clear and -1 otherwise; EndStageEvent does nothing when no
            // event is open.
            EndStageEvent(isClear, (isClear) ? 1 : -1);
        }
    }
    #endregion

    #region Call
    /// <summary>
    /// 설정 버튼
    /// </summary>
    public void HandleOnClickSettingButton() {
        puzzleCtrl.ClearCursor();

        Debug.Log("HandleOnClickSettingButton");

        UGUIPopup.ShowPopup("SettingPopup", new UGUIRoot.Parameter() {
            paramMap = new Dictionary<string, object>() {
                {"isPlayScene", true},
                {"lastPlayPackageName", _currentPackageName },
                {"lastPlayLevelIndex", currentLevelIndex},
                {"playSceneGameMode", gameMode},
            }
        });
    }

    /// <summary>
    /// 리트라이 버튼
    /// </summary>
    public void HandleOnClickReplayButton() {
        // Set before LoadLevel, so PostProcessOfLoadLevel runs the puzzle post-process
        // immediately.
        isReplay = true;
        int cachedLastHintIndexPossibleToShow = lastHintIndexPossibleToShow;

        puzzleCtrl.ClearCursor();

        Debug.Log("HandleOnClickReplayButton");
        LockImpl(string.Empty);

        LeaveLevel(false, false);
        Level level = null;
        // Only MODE_NORMAL looks the level up by index; every other mode reloads the daily
        // puzzle's current level.
        if (gameMode == GameMode.MODE_NORMAL) {
            level = DataContainer<Root>.Data.FindLevel(_currentPackageName, currentLevelIndex);
        } else {
            level = LocalDataCenter.dailyPuzzle.currentLevel;
        }

        // No stage event is started, so the open one stays open; the replay is logged directly
        // below as a REPLAY failure.
        LoadLevel(level, true, false);

        BMSoundHelper.Play("13_refresh", false);
        CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);
        InitCurrentUseHintStep();

        HideHint();

        #region 리셋되면 무조건 플레이 시간 초기화
        int HintCnt = 1;
        if (hintDatalist != null)
            HintCnt = hintDatalist.Count;
        logFailState(_currentPackageName, _currentLevel.levelIndex, HintCnt, CurPlayMoveTotalCnt, "REPLAY");

        // Replays made after more than 5 counted moves are tallied. The second such replay sets
        // the count to 16 and restarts the tally, and any other replay zeroes the count. For two
        // replays, each after 6 counted moves, the first leaves the tally at 1 and the count at 0,
        // and the second gives 16.
        if (CurPlayerMoveNeedHintCnt > 5) RePlayBtnClickCount++;

        if(RePlayBtnClickCount > 1) {
            CurPlayerMoveNeedHintCnt = 16;
			RePlayBtnClickCount = 0;
		}
        else {
            CurPlayerMoveNeedHintCnt = 0;
		}

        CurPlayMoveTotalCnt = 0;

        isWaitHintDisplay = false;

        BtnScaleLoopStop(btnHint.gameObject);
        // Play time restarts from the replay.
        GamestartTime = Time.time;
        #endregion

    }

    /// <summary>
    /// 뒤로가기 버튼
    /// </summary>
    public void HandleOnClickBackButton() {
        puzzleCtrl.ClearCursor();
        puzzleCtrl.ResetRewardBoxActionPos();

        // Normal mode returns to the package's level scene; all other modes go to the main scene
        // with the daily popup.
        if (gameMode == GameMode.MODE_NORMAL) {
            LevelSceneHandler.ChangeToLevelScene(_currentPackageName);
        } else {
            MainSceneHandler.MoveToMainSceneWithDailyPuzzlePopup();
        }
    }

    /// <summary>
    /// 퍼즐에서 step을 진행할 때 발생하는 이벤트 콜백
    /// </summary>
    public void HandleOnStep(PuzzleCtrl.ActionType actionType) {
        // After each board step the hint is cleared. If a hint can be shown from the current board
        // it is shown, and hint clicks are disabled while it shows. The undo path is never taken
        // here.
        HideHint();
        isEnabledClickHint = true;

        if (ProcessUseHint(false)) {
            isEnabledClickHint = false;
        }

        CheckButtonStatus(actionType);
    }

    /// <summary>
    /// Button 상태 체크
    /// </summary>
    /// <param name="actionType"></param>
    public virtual void CheckButtonStatus(PuzzleCtrl.ActionType actionType) {
        // Enables replay whatever the action type; subclasses may override.
        btnReplay.ChangeInteractableTo(true);
    }

    /// <summary>
    /// Player에 따른 hintButton UI 변경
    /// </summary>
    /// <param name="enableHintButton"></param>
    public virtual void UpdateHintButtonStatus(bool enableHintButton)
    {
        // Subclasses may override how the hint button reacts.
        btnHint.ChangeInteractableTo(enableHintButton);
    }

    /// <summary>
    /// 패키지 이름 토대로 dailyPuzzleName 리턴 함수
    /// </summary>
    /// <returns></returns>
    private string GetStageNameIfDailyPuzzle()
    {
        int diff = 0;
        // "Daily3" gives 3 and the daily puzzle at index 3; a name without a number gives an empty
        // string.
        string purePackageName = _currentPackageName.Replace("Daily", string.Empty);

        if (!int.TryParse(purePackageName, out diff)) {
            return string.Empty;
        }

        return DataContainer<Root>.Data.dailyPuzzle[diff].dailyPuzzleName;
    }

    /// <summary>
    /// 패키지 이름 토대로 dailyPuzzle lastSelectedDiffculty 리턴 함수
    /// </summary>
    /// <returns></returns>
    private int GetDifficultyIfDailyPuzzle()
    {
        int diff = 0;
        // Same parse as GetStageNameIfDailyPuzzle, returning -1 for a name without a number.
        string purePackageName = _currentPackageName.Replace("Daily", string.Empty);

        if (!int.TryParse(purePackageName, out diff)) {
            return -1;
        }

        return diff;
    }

    /// <summary>
    /// 모든 돗이 이어줄때 실행됨
    /// </summary>
    public virtual void HandleOnClearLevel() {

        // All hint state is reset and the hint button enabled before any clear handling.
        HideHint();
        TestCountHint = 0;
        ProcessHintStep = 0;
        HintUseCount = 0;
        CurHintStepCnt = 0;
        CurrentUsedHint = 0;

        TotalUsedHintCnt = 0;

        InitCurrentUseHintStep();
        // Sends the clear event for the level number recorded at stage start.
        EndAFEvent();

        puzzleCtrl.ClearCursor();
        puzzleCtrl.ResetRewardBoxActionPos();

        CurPlayerMoveNeedHintCnt = 0;
		RePlayBtnClickCount = 0;

		// Closes the stage event as a clear, so the later LeaveLevel(true) calls find it already
		// closed.
		EndStageEvent(true, 1);

       
        // Daily clears grant one hint and go straight to the daily popups; the record update, line
        // effect and clear popup below are skipped.
        if (gameMode == GameMode.MODE_DAILY_PUZZLE) {
            StopCoroutine("CoShowClearedEffect");

            CBUtility.Gain("hint", 1);

            // Read before ClearStage changes the daily state.
            int difficulty = LocalDataCenter.dailyPuzzle.lastSelectedDifficulty;
            LocalDataCenter.dailyPuzzle.ClearStage();
            
            DailyPuzzleClearPopupHandler.OpenDailyClearPopup(difficulty, (param) => {
                // Another puzzle is offered only when the clear status is 1; declining, or any
                // other status, returns to the main scene.
                if (LocalDataCenter.dailyPuzzle.currentLevelClearStatus == 1) {
                    DailyPuzzlePlayMorePopupHandler.OpenDailyPuzzlePlayMorePopup((parameter) => {
                        bool state = (bool)parameter["bool"];
                        if (!state) {
                            puzzleCtrl.ClearCursor(); // 타일 보여지는 상태일 때 클릭 시 에러 방지차
                            MainSceneHandler.MoveToMainSceneWithDailyPuzzlePopup();
                        } else {
                            LeaveLevel(true);
                            LoadLevel(LocalDataCenter.dailyPuzzle.currentLevel, true);
                        }
                    });
                } else {
                    puzzleCtrl.ClearCursor(); // 타일 보여지는 상태일 때 클릭 시 에러 방지차
                    MainSceneHandler.MoveToMainSceneWithDailyPuzzlePopup();
                }
            });

            return;
        }

        // Captured before the record changes, so a first clear can be told apart from a repeat.
        bool oldCleared = _currentLevel.record.isCleared;
        isAlreadyClearLevel = oldCleared;

        // mark as clear
        _currentLevel.record.isCleared = true;
        _currentLevel.SaveContext();

        Package package = DataContainer<Root>.Data.FindPackage(_currentPackageName);

        // package localy unlock
        if (_currentLevel.levelIndex + 1 <= package.levelArray.Length - 1) {
            Level nextLevel = package.levelArray[_currentLevel.levelIndex + 1];
            nextLevel.record.isLocked = false;
            nextLevel.SaveContext();

            // Only a first clear sets the next-play target.
            if (oldCleared == false)
                if (nextLevel.record.isLocked == false)
                    LocalDataCenter.nextPlayLevel.SetNextLevel(true, package, nextLevel);
        }
        else {
            int page = package.page;
            Package[] packageArray = DataContainer<Root>.Data.GetPackageByPage(page);
            // Position of this package on its page; the package after it is the candidate.
            int currentPackageIndex = Array.FindIndex(packageArray, (pack) => {
                return (pack == package);
            });
            currentPackageIndex++;

            if (oldCleared == false && currentPackageIndex < packageArray.Length) {
                Package nextPackage = packageArray[currentPackageIndex];
                Level firstLevel = nextPackage.levelArray[0];

                // An unlocked package whose first level is unlocked simply becomes the target. A
                // locked package whose first level is unlocked also becomes the target, and is
                // then unlocked and saved.
                if ((nextPackage.record.isLocked == false) && (firstLevel.record.isLocked == false)) {
                    LocalDataCenter.nextPlayLevel.SetNextLevel(true, nextPackage, firstLevel);
                    UGUIDirector<Director>.Instance.nextClearPackage = nextPackage;
                } else if((nextPackage.record.isLocked == true) && (firstLevel.record.isLocked == false)){
                    LocalDataCenter.nextPlayLevel.SetNextLevel(true, nextPackage, firstLevel);
                    UGUIDirector<Director>.Instance.nextClearPackage = nextPackage;

                    UGUIDirector<Director>.Instance.nextClearPackage = nextPackage;
                    nextPackage.record.isLocked = false;
                    nextPackage.SaveContext();
                }

            } else {
                // Reached when the level was already cleared or this is the last package on its
                // page. The first package of the next page is tried, but still only on a first
                // clear.
                page = package.page + 1;
                packageArray = DataContainer<Root>.Data.GetPackageByPage(page);

                if (packageArray != null) {

                    currentPackageIndex = 0;

                    if (oldCleared == false && currentPackageIndex < packageArray.Length) {
                        Package nextPackage = packageArray[currentPackageIndex];

                        Level firstLevel = nextPackage.levelArray[0];

                        //Next 페이지 무조건 락 해제 되있음...
                        if ((nextPackage.record.isLocked == false) && (firstLevel.record.isLocked == false)) {
                            LocalDataCenter.nextPlayLevel.SetNextLevel(true, nextPackage, firstLevel);
                            UGUIDirector<Director>.Instance.nextClearPackage = nextPackage;
                        } else if((nextPackage.record.isLocked == true) && (firstLevel.record.isLocked == false)){
                            LocalDataCenter.nextPlayLevel.SetNextLevel(true, nextPackage, firstLevel);
                            UGUIDirector<Director>.Instance.nextClearPackage = nextPackage;

                            UGUIDirector<Director>.Instance.nextClearPackage = nextPackage;
                            nextPackage.record.isLocked = false;
                            nextPackage.SaveContext();
                        }
                    }
                }
            }
        }

        // Lock and clear status are recomputed after the saved changes.
        LocalDataCenter.levelUnlocker.UpdateLevelLockingStatus();
        LocalDataCenter.packageUnlocker.UpdatePackageLockingStatus();
        LocalDataCenter.packageUnlocker.UpdatePackageClearStatus();

        if (isVisbleTutorial05_B == true) TutorialHide05_B();
        if (isVisbleTutorial05_A == true) TutorialHide05_A();

        StopCoroutine("CoShowClearedEffect");
        // Restarting by name ensures that only one clear effect runs.
        StartCoroutine("CoShowClearedEffect");
    }

    private IEnumerator CoReceiveHint() {
        // Shows the hint popup and waits frame by frame until no popup is open.
        UGUIPopup.ShowPopup("HintPopup");
        YieldInstruction waitFrame = new WaitForEndOfFrame();

        while (UGUIPopup.IsOpen()) {
            yield return waitFrame;
        }
    }

    private IEnumerator CoPostProcessShowingClearedLevel() {
        LockImpl(string.Empty);

        // The gift is given once per level: the flag is set and saved before the 10 coins are
        // added.
        if (_currentLevel != null && _currentLevel.canBeReceivedGift && !_currentLevel.record.isReceivedGift) {
            _currentLevel.record.isReceivedGift = true;
            _currentLevel.SaveContext();

            CBUtility.Gain("coin", 10);

            yield return StartCoroutine("CoReceiveHint");
        }

        Package pack = DataContainer<Root>.Data.FindPackage(_currentPackageName);

        // On the last level of the package a package-style popup opens. Its next action leaves
        // with a clear and goes to the package scene, and it has no replay action.
        if (currentLevelIndex + 1 >= pack.levelArray.Length) {
            Action handleOnClickNextPackage = () => {
                LeaveLevel(true);
                UGUIScene.ChangeTo("PackageScene");
            };

            UGUIPopup.ShowPopup("ClearPopup", new UGUIRoot.Parameter() {
                paramMap = new Dictionary<string, object>() {
                    {"replay", null},
                    {"next", handleOnClickNextPackage},
                    {"levelIndex", 0},
                    {"packageName", _currentPackageName},
                    {"style", ClearPopupHandler.Style.PACKAGE},
                }
            }, HandleOnCloseClearPopup);

            yield break;
        }

        // Captured before the increment below, so replay reloads the cleared level while next
        // loads currentLevelIndex after it has moved on. After clearing index 3, replay loads 3,
        // and next and the popup both use 4.
        int replayLevelIndex = currentLevelIndex;

        Action handleOnClickReplay = () => {
            LeaveLevel(true);
            LoadLevel(DataContainer<Root>.Data.FindLevel(_currentPackageName, replayLevelIndex));
        };

        Action handleOnClickNext = () =>
        {
            LineObject.ClearAll(true);
            DotObject.ClearAll(true);

            BMSoundHelper.Play("11_nextlevel", false);
            LeaveLevel(true);

            LoadLevel(DataContainer<Root>.Data.FindLevel(_currentPackageName, currentLevelIndex));
        };	

		currentLevelIndex++;

        UGUIPopup.ShowPopup("ClearPopup", new UGUIRoot.Parameter() {
            paramMap = new Dictionary<string, object>() {
                {"replay", handleOnClickReplay},
                {"next", handleOnClickNext},
                {"levelIndex", currentLevelIndex},
                {"packageName", _currentPackageName},
                {"style", ClearPopupHandler.Style.LEVEL},
            }
        }, HandleOnCloseClearPopup);
    }

    private void HandleOnCloseClearPopup(UGUIRoot.Parameter parameter) {
        SetBackgroundTransparent(false);
    }

    private void SetBackgroundTransparent(bool isTransparent) {
        // true fades the dim overlay from clear to half black over 0.5 s; false fades it back to
        // clear and deactivates it when the tween completes.
        if (isTransparent) {
            CBUtility.SetActiveOptimizely(sprClearEffectBackground.gameObject, true);
            sprClearEffectBackground.color = new Color(0, 0, 0, 0);

            HOTween.To(sprClearEffectBackground, 0.5f, "color", new Color(0, 0, 0, 0.5f));
        } else {
            TweenParms parms = new TweenParms()
                .Prop("color", new Color(0, 0, 0, 0))
                .OnComplete(() => {
                    CBUtility.SetActiveOptimizely(sprClearEffectBackground.gameObject, false);
                });

            HOTween.To(sprClearEffectBackground, 0.5f, parms);
        }
    }

    public Transform tfmClearEffectParent;
    public Image sprClearEffectBackground;

    public RectTransform rtfmBoardBackground;

    /// <summary>
    /// 클리어 했을 때 이펙트 함수
    /// </summary>
    /// <returns></returns>
    private IEnumerator CoShowClearedEffect() {

        // A tap on the global curtain cuts the effect short through StopClearedEffectImmediately.
        SingletonMonoBehaviour<EventCallbackManager>.Instance.RegisterGlobalCurtainClickEvent(StopClearedEffectImmediately);

        SetBackgroundTransparent(true);

        yield return new WaitForSeconds(0.5f);
        
        #region 사이즈 계산 후 스케일링
        Vector3[] boardCornerArray = new Vector3[4];
        rtfmBoardBackground.GetWorldCorners(boardCornerArray);
        float boardLength = Mathf.Abs(boardCornerArray[2].x - boardCornerArray[0].x);

        Vector3[] screenCornerArray = SingletonMonoBehaviour<UGUIRoot>.Instance.GetScreenWorldCornerCameraSpace();
        float screenLength = Mathf.Abs(screenCornerArray[2].x - screenCornerArray[0].x);

        // The zoom is 1.5, capped by how many times the board fits across the screen. A board 4
        // units wide on a 5-unit screen gives max 1.25 and scale 1.25; an 8-unit screen gives max
        // 2 and scale 1.5. When max is below 1, Clamp returns max.
        float max = screenLength / boardLength;
        float scale = Mathf.Clamp(1.5f, 1, max);
        #endregion

        ScalePuzzleTo(new Vector3(scale, scale, 1), 0.3f);
        BMSoundHelper.Play("15_clear_level", false);
        yield return new WaitForSeconds(0.3f);

        // Waits for the whole shine animation, whose length CoDraw computes.
        yield return StartCoroutine("CoDraw");

        yield return new WaitForSeconds(0.7f);

        #region Clear Tutorial
        // 퍼즐 클리어 튜토리얼(임시)
        bool isStartedTutorial = PlayScreenTutorialPointer();

        if (isStartedTutorial) {
            yield break;
        }
        #endregion

        ClearScreenTutorial();
        ClearSequences();

        this.ScalePuzzleTo(Vector3.one, 0.3f);
        yield return new WaitForSeconds(0.3f);

        // Removes the curtain tap handler before the follow-up popup step starts.
        SingletonMonoBehaviour<EventCallbackManager>.Instance.Clear();

        StopCoroutine("CoPostProcessShowingClearedLevel");
        StartCoroutine("CoPostProcessShowingClearedLevel");
    }

    /// <summary>
    /// Always returns false, so CoShowClearedEffect never stops at this point.
    /// </summary>
    private bool PlayScreenTutorialPointer() {

        return false;
    }

    public void HandleOnClickStoreButton() {
        UGUIPopup.ShowPopup("StorePopup");
    }

    private void ClearScreenTutorial() {
        CBUtility.SetActiveOptimizely(objPlaySceneTutorialParent, false);
    }

    /// <summary>
    /// Objects created by the clear effect, kept so that ClearSequences can end them early or at
    /// the end.
    /// </summary>
    private List<LineShineEffect> __effectList = new List<LineShineEffect>();
    private List<Sequence> __sequenceList = new List<Sequence>();
    private List<Tweener> __tweenList = new List<Tweener>();

    private void ClearSequences() {
        // Every effect is abandoned, and stored sequences and tweens are completed before they are
        // killed, so objects end at their final values before the lists are emptied.
        __effectList.ForEach(effect => {
            effect.Abandon(true);
        });

        __effectList.Clear();

        __sequenceList.ForEach(seq => {
            if (seq != null) {
                HOTween.Complete(seq);
                HOTween.Kill(seq);
            }
        });

        __sequenceList.Clear();

        __tweenList.ForEach(tween => {
            if (tween != null) {
                HOTween.Complete(tween);
                HOTween.Kill(tween);
            }
        });

        __tweenList.Clear();
    }

    /// <summary>
    /// 이펙트 보류중인 화면 터치하면 강제로 이펙트 종료 시키는 함수
    /// </summary>
    private void StopClearedEffectImmediately() {
        // Writes 0 to the skip-clear-screen pref. It then stops the effect and drawing coroutines,
        // which were both started by name, and runs the same cleanup and follow-up as the normal
        // ending.
        PlayerPrefsHelper.intValue["key.tutorial.skipclearscreen"] = 0;

        StopCoroutine("CoShowClearedEffect");
        StopCoroutine("CoDraw");

        SingletonMonoBehaviour<EventCallbackManager>.Instance.Clear();

        ClearSequences();

        this.ScalePuzzleTo(Vector3.one, 0.3f);
        ClearScreenTutorial();

        StopCoroutine("CoPostProcessShowingClearedLevel");
        StartCoroutine("CoPostProcessShowingClearedLevel");
    }

    

    private void ScalePuzzleTo(Vector3 scale, float duration) {
        // Scales the puzzle and its fixed dot grid together, so the two stay aligned.
        HOTween.To(this.puzzleCtrl.transform, duration, "localScale", scale);
        HOTween.To(this.puzzleCtrl.rtfmFixedDotGrid, duration, "localScale", scale);
    }

    /// <summary>
    /// Groups lines by diagonal distance from the top-left corner: the key is column plus rows from
    /// the top, with row height - 1 at the top. With height 5, dot (2, 4) gets key 2. A line is
    /// added under the key of each of its two dots.
    /// </summary>
    private Dictionary<int, List<Line>> CollectLineEffectOrder(Board board) {
        Dictionary<int, List<Line>> resultMap = new Dictionary<int, List<Line>>();
        for (int j = board.height - 1; j > -1; j--) {
            for (int i = 0; i < board.width; i++) {
                int rowFromTop = board.height - j - 1;
                int currentIndex = i + rowFromTop;

                List<Line> currentLineList = board.allLineList.FindAll(line => {
                    if (line.dot1.x == i && line.dot1.y == j) {
                        return true;
                    }

                    if (line.dot2.x == i && line.dot2.y == j) {
                        return true;
                    }

                    return false;
                });

                if (currentLineList.Count < 1) {
                    continue;
                }

                if (!resultMap.ContainsKey(currentIndex)) {
                    resultMap.Add(currentIndex, new List<Line>());
                }

                currentLineList.ForEach(line => {
                    resultMap[currentIndex].Add(line);
                });
            }
        }

        return resultMap;
    }

    private IEnumerator CoDraw() {
        // Copies the line list and calls BuildNextDots until every line is used. Each call removes
        // at least the line it picks at random, so the loop ends. All tweens start at once with
        // delays, and the coroutine then waits for the longest returned duration.
        float waitTime = 0;
        List<Line> lineList = new List<Line>(puzzleCtrl.board.allLineList);

        while (lineList.Count > 0) {
            waitTime = Mathf.Max(waitTime, BuildNextDots(lineList));
        }

        yield return new WaitForSeconds(waitTime);
    }

    private float BuildNextDots(List<Line> lineList) {
        // Spreads outward in waves from a random end of a random line. Each wave takes every
        // remaining line that touches the current dots, removes it and records a move to its far
        // dot; those far dots form the next wave. Wave i gets shine effects tweened for 0.25 s
        // after an i * 0.25 s delay, so 3 waves return 0.75 s. The list must not be empty.
        float maxDelay = 0;

        int ind = UnityEngine.Random.Range(0, lineList.Count);
        Dot startPoint = UnityEngine.Random.Range(0, 2) > 0 ? lineList[ind].dot1 : lineList[ind].dot2;

        List<Dot> dotList = new List<Dot>() { startPoint };
        List<List<DoublePoint<Vector3, Vector3>>> actionList = new List<List<DoublePoint<Vector3, Vector3>>>();

        while(lineList.Count > 0)
        {
            List<DoublePoint<Vector3, Vector3>> currentPosList = new List<DoublePoint<Vector3, Vector3>>();
            List<Dot> willBeAddedDotList = new List<Dot>();

            dotList.ForEach(srcDot => {
                var resultList = lineList.FindAll(line => {
                    return line.dot1.Equals(srcDot) || line.dot2.Equals(srcDot);
                });

                resultList.ForEach(find => {
                    lineList.Remove(find);
                    Dot dstDot = find.dot1.Equals(srcDot) ? find.dot2 : find.dot1;

                    currentPosList.Add(new DoublePoint<Vector3,Vector3>(srcDot.dotObject.TfmCached.position, dstDot.dotObject.TfmCached.position));
                    willBeAddedDotList.Add(dstDot);
                });
            });

            // No remaining line touches this wave, so this connected group is finished.
            if (willBeAddedDotList.Count < 1) {
                Debug.Log("search failed");
                break;
            }

            dotList.Clear();
            willBeAddedDotList.ForEach(willBeAdded => {
                dotList.Add(willBeAdded);
            });

            actionList.Add(currentPosList);
        }

        for(int i = 0; i < actionList.Count; ++i) {
            List<DoublePoint<Vector3, Vector3>> posList = actionList[i];
            posList.ForEach(pos => {
                LineShineEffect effect = LineShineEffect.GetOrCreateItem("effect", this.tfmClearEffectParent);
                __effectList.Add(effect);

                effect.TfmCached.position = pos.item1;

                TweenParms parms = new TweenParms()
                    .Prop("position", pos.item2)
                    .Delay(i * 0.25f);

                maxDelay = Mathf.Max(maxDelay, i * 0.25f);

                __tweenList.Add(HOTween.To(effect.TfmCached, 0.25f, parms));
            });
        }

        return maxDelay + 0.25f;
    }

    #endregion
}
