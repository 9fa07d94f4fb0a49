/*
 * Drives the play scene's hints, tutorial overlays and stage analytics, as one part of the scene
 * handler. A hint is shown either from the puzzle's solution simulation (ProcessUseHint and its
 * undo path) or by indexing hintDatalist (NewProcessUseHint). Both end in ShowHint, which restarts
 * a looping coroutine that tweens a pointer from a source to a destination. Buying a hint costs 90
 * coins, sets isHintAction and reloads the level, so LoadLevel takes the hint-restart coroutine.
 * StartStageEvent opens a stage event and EndStageEvent closes it at most once, logging a clear or
 * a fail and then resetting the per-attempt counters.
 */
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using Holoville.HOTween;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PlaySceneHandler {
    #region Variables
    /// <summary>
    /// Set by HandleOnClearLevel to the cleared flag the level had before this clear, so it is true
    /// only for a repeat clear.
    /// </summary>
    public bool isAlreadyClearLevel;

    public GameObject Tutorial_highlightObject_TopMinimap;
    public GameObject Tutorial_highlightObject;

    public GameObject Tutorial_objHighlightBackground;
    /// <summary>
    /// True while the 05_A overlay is up; HandleOnClearLevel hides that overlay on a clear only
    /// when this is set.
    /// </summary>
    private bool isVisbleTutorial05_A;
    /// <summary>
    /// While true, Update calls TutorialStepUpdate every frame, so the 05_B highlight follows the
    /// remaining hint steps.
    /// </summary>
    private bool isVisbleTutorial05_B;
    /// <summary>
    /// Per-step highlight backgrounds for tutorial 05_B; TutorialStepUpdate indexes slots 0 to 2,
    /// so the array needs at least three entries.
    /// </summary>
    public GameObject[] Tutorial_objHighlightBackground_B;
    /// <summary>
    /// Set once TutorialStepUpdate lights a step; it makes the hide at zero remaining steps happen
    /// only once.
    /// </summary>
    private bool isStepTutorial = false;

    public bool isTutorial03Press = false;
    public bool isTutorial05Press = false;

    /// <summary>
    /// Guards EndStageEvent, so each started stage event is closed and logged only once.
    /// </summary>
    private bool __isStageEventOpen = false;
    /// <summary>
    /// One-based level number stored by StartAFEvent; it is null until then, and EndAFEvent sends
    /// nothing while it is null.
    /// </summary>
    private int? __lastPlayLevelNumber = null;

    public Sequence BtnHint_seq;
    #endregion

    #region Unity
    /// <summary>
    /// Runs every frame, so the coin label follows the wallet even between change callbacks.
    /// </summary>
    public void Update() {
        DoDataExchange();
        if (isVisbleTutorial05_B) TutorialStepUpdate();
    }
    #endregion

    #region UGUIScene
    /// <summary>
    /// Copies the wallet's coin count into the label; it is skipped when no label is assigned.
    /// </summary>
    public override void DoDataExchange() {
        if (lblCoinCount != null) {
            lblCoinCount.text = PriveLio.Wallet.GetItemCount("coin").ToString();
        }
    }
    #endregion

    #region Logic
    /// <summary>
    /// 현재 레벨 가져오기
    /// </summary>
    /// <returns></returns>
    public int GetCurrentLevel() {
        return _currentLevel.levelIndex;
    }

    /// <summary>
    /// 현재 레벨 패스명 가져오기
    /// </summary>
    /// <returns></returns>
    public string GetCurrentLevelPackName() {
        return _currentPackageName;
    }

    /// <summary>
    /// 현재 레벨 스테이지 페이지 수 가져오기
    /// </summary>
    /// <returns></returns>
    public int GetCurrentPackagePage() {
        // Looks the package up by name on every call and reads .page directly, so an unknown name
        // throws.
        Package pack = DataContainer<Root>.Data.FindPackage(_currentPackageName);
        return pack.page;
    }
    #endregion

    #region Tutorial 03
    /// <summary>
    /// Restarts the current level in hint mode. Counters return to their start values with three
    /// hint steps, the hint button is disabled and input is locked. Because isHintAction is set,
    /// the reload ends in CoHintReStartAct instead of the normal intro. Both the leave and the load
    /// skip stage events, so the stage that is already open stays open.
    /// </summary>
    public void ReFreshTutorial() {
        TestCountHint = 0;
        ProcessHintStep = 0;
        HintUseCount = 0;
        CurHintStepCnt = 3;
        CurrentUsedHint = 0;
        TotalUsedHintCnt = 0;

        UpdateHintButtonStatus(false);
        LockImpl(string.Empty);
        isHintAction = true;
        LeaveLevel(false, false);
        LoadLevel(_currentLevel, true, false);
    }

    /// <summary>
    /// PackageName: Toddler LV 2
    /// </summary>
    /// <param name="packageName"></param>
    /// <param name="level"></param>
    /// <param name="isCleared"></param>
    private void DisDirectTutorial(string packageName, int level, bool isCleared) {
        bool isOkPackage = false;
        // Both spellings of the package name are accepted.
        if (packageName == "NewBorn" || packageName == "New Born")
            isOkPackage = true;

        // Only level index 2 of that package shows the popup, and only before it is cleared; a
        // cleared level 2 leaves the flag as LoadLevel set it.
        if (isOkPackage && level == 2) {
            if (!isCleared) {
                isTutorial03Press = true;
                UGUIPopup.ShowPopup ("Tutorial3_Popup");
            }
        }
        else
            isTutorial03Press = false;
    }

    #endregion

    #region Tutorial 05
    /// <summary>
    /// Tutorial 05_A covers level index 0 of Toddler while it is not cleared. LoadLevel calls this
    /// before it chooses a hint list and a coroutine, so TutorialHintPress setting isHintAction
    /// sends that load down the hint-restart path.
    /// </summary>
    private void DisDirectTutorial05_A(string packageName, int level, bool isCleared){
        bool isOkPackage = false;
        if (packageName == "Toddler")
            isOkPackage = true;

        if (isOkPackage && level == 0)
        {
            if (!isCleared) {
                TutorialHintPress();
                isTutorial05Press = true;
                TutorialShow05_A();
            }
        }
        else
            isTutorial05Press = false;
    }

    /// <summary>
    /// Works like 05_A but for level index 3 of Infant; LoadLevel picks this variant when the data
    /// postfix is A or B.
    /// </summary>
    private void DisDirectTutorial05_B(string packageName, int level, bool isCleared){
        bool isOkPackage = false;
        if (packageName == "Infant")
            isOkPackage = true;

        if (isOkPackage && level == 3)
        {
            if (!isCleared) {
                TutorialHintPress();
                isTutorial05Press = true;
                TutorialShow05_B();
            }
        }
        else
            isTutorial05Press = false;
    }

    private void TutorialShow05_A() {
        isVisbleTutorial05_A = true;

        Tutorial_objHighlightBackground.SetActive(true);
        Tutorial_highlightObject.SetActive(true);
        Tutorial_highlightObject_TopMinimap.SetActive(true);
    }

    private void TutorialHide05_A() {
        isVisbleTutorial05_A = false;

        Tutorial_objHighlightBackground.SetActive(false);
        Tutorial_highlightObject.SetActive(false);
        Tutorial_highlightObject_TopMinimap.SetActive(false);
    }

    /// <summary>
    /// Maps remaining hint steps to a highlight slot with cntStep = 3 - CurHintStepCnt, floored at
    /// 0. Three steps left lights slot 0, two lights slot 1 and one lights slot 2. At zero steps
    /// cntStep is 3, and the overlay is hidden once.
    /// </summary>
    private void TutorialStepUpdate() {
        int cntStep = 3-GetCurrentHintStep();
        if(cntStep<0) cntStep = 0;

        // All three slots are cleared every frame before one is lit again, so at most one
        // highlight shows.
        for(int i=0;i<3;i++) {
            Tutorial_objHighlightBackground_B[i].SetActive(false);
        }

        if(cntStep>2) {
            if (isStepTutorial) {
                TutorialHide05_B();
                isStepTutorial = false;
            }
        }
        else{
            isStepTutorial = true;
            Tutorial_objHighlightBackground_B[cntStep].SetActive(true);
        }
    }

    private void TutorialShow05_B() {
        isVisbleTutorial05_B = true;

        // Unlike 05_A, no shared background is turned on here; TutorialStepUpdate lights a
        // per-step background instead.
        Tutorial_highlightObject.SetActive(true);
        Tutorial_highlightObject_TopMinimap.SetActive(true);
    }

    private void TutorialHide05_B() {
        isVisbleTutorial05_B = false;

        Tutorial_highlightObject.SetActive(false);
        for(int i=0;i<Tutorial_objHighlightBackground_B.Length;i++)
            Tutorial_objHighlightBackground_B[i].SetActive(false);

        Tutorial_highlightObject_TopMinimap.SetActive(false);
    }

    #endregion

    #region Tutorial Hint
    //case 힌트 스타트시에 애니매이션 플레이
    public void TutorialHintPress() {
        // Marks a hint action and refills hintDatalist from the level data, so the LoadLevel that
        // follows skips its own copy and runs the hint-restart coroutine.
        isHintAction = true;
        hintListCpy();

        TopMiniCard.Play("play");
    }
    #endregion

    #region Hint Button
    /// <summary>
    /// 힌트 버튼 클릭
    /// </summary>
    public void HandleOnClickHintButton() {
        // The sound plays even when the click is then refused.
        BMSoundHelper.Play("10_hint_use", false, 1f);

        // A hint costs 90 coins; below that the store popup opens and nothing is charged.
        if (PriveLio.Wallet.GetItemCount("coin") < 90) {
            UGUIPopup.ShowPopup("StorePopup");
            return;
        }

        // Refused while CurHintStepCnt is above 0; nothing is charged in that case.
        if (!UseHint()) {
            return;
        }

        CurPlayerMoveNeedHintCnt = 0;
        RePlayBtnClickCount = 0;
        isWaitHintDisplay = false;
        BtnScaleLoopStop(btnHint.gameObject);

        UpdateHintButtonStatus(false);

        // Coins are deducted and saved only after every check passes. The reload below then
        // replays earlier hints through CoHintReStartAct.
        PriveLio.Wallet.Gain ("coin", -90, null);
        PriveLio.Wallet.Save ();
        DoDataExchange ();
        LockImpl(string.Empty);
        isHintAction = true;

        LeaveLevel(false, false);
        LoadLevel(_currentLevel, true, false);
    }
    #endregion

    #region Hint Pointer
    /// <summary>
    /// 힌트오브젝트 포인터
    /// </summary>
    public GameObject objHintParent;
    public GameObject objPlaySceneTutorialParent;

    /// <summary>
    /// Not cached: each access asks the resource linker for the pointer under objHintParent.
    /// </summary>
    public GameObject HintPointer {
        get {
            return SingletonMonoBehaviour<UGUIResourceLinker>.Instance.GetHintPointer(objHintParent.transform);
        }
    }

    public GameObject PlaySceneTutorialPointer {
        get {
            return SingletonMonoBehaviour<UGUIResourceLinker>.Instance.GetPlaySceneHintPointer(objPlaySceneTutorialParent.transform);
        }
    }
    #endregion

    #region Hint Animator
    private UnityEngine.Animator __hintAnimator;

    public UnityEngine.Animator HintAnimator {
        get {
            // Fetched once from the hint pointer and then kept. A destroyed Unity component
            // compares equal to null, so in that case it is fetched again.
            if (__hintAnimator == null) {
                __hintAnimator = this.HintPointer.GetComponent<UnityEngine.Animator>();
            }

            return __hintAnimator;
        }
    }
    #endregion

    #region Next Step
    public void NextStepInitBoard() {
    }
    #endregion

    #region Hint Trail And Steps
    private TrailRenderer __trailRenderer;

    public TrailRenderer HintTrailRenderer {
        get {
            if (__trailRenderer == null) {
                // Cached the same way as HintAnimator, taken from the pointer's children.
                __trailRenderer = this.HintPointer.GetComponentInChildren<TrailRenderer>();
            }

            return __trailRenderer;
        }
    }

    /// <summary>
    /// Holds the position tweens that CoShowHint starts, so the next run can kill any that are
    /// still going.
    /// </summary>
    private Queue<Tweener> tweenerQueue = new Queue<Tweener>();

    private int TestCountHint;
    private int ProcessHintStep;
    public int HintUseCount;

    //힌트 사용횟수 : 화면에서 몇번 갈든지 -> 나중에 저장된 코인갯수 차감필요
    private int CurHintStepCnt; //Lv1: 3, n
    /// <summary>
    /// Counts the hints that initHintState has replayed onto the board.
    /// </summary>
    public int CurrentUsedHint;
    //초기화될 경우 보드 전체 사용 카운트
    public bool isHintAction;
    public int TotalUsedHintCnt;
    public int CurPlayMoveTotalCnt;
    /// <summary>
    /// Used by the replay button: a value above 5 counts toward forcing it to 16.
    /// </summary>
    public int CurPlayerMoveNeedHintCnt;
    private int RePlayBtnClickCount;

    /// <summary>
    /// 사용한 힌트 보드 카운트 리턴
    /// </summary>
    /// <returns></returns>
    public int GetCurrentHintStep() {
        // CurHintStepCnt is the number of remaining hint steps. CoHintReStartAct sets it to 3 when
        // hints remain, SubCurrentUseHintStep counts it down and InitCurrentUseHintStep zeroes it.
        // UseHint refuses paid hints while it is above 0.
        return CurHintStepCnt;
    }

    public void SubCurrentUseHintStep() {
        // Never goes below 0; a negative value is reset to 0.
        if(CurHintStepCnt>0) {
            CurHintStepCnt--;
        } else {
            CurHintStepCnt = 0;
        }
    }

    public void InitCurrentUseHintStep() {
        // Zero steps left means a new hint may be bought, so the button is enabled again here.
        CurHintStepCnt = 0;
        UpdateHintButtonStatus(true);
    }
    #endregion

    #region Show Hint
    /// <summary>
    /// Last pointer endpoints, kept so that ShowHintAgain can replay the same hint.
    /// </summary>
    private Vector3 __lastShownHintSrc;
    private Vector3 __lastShownHintDst;

    /// <summary>
    /// Runs the simulation with false as the third argument and returns 0, not -1, when it fails.
    /// </summary>
    private int PreCalculateHintDataIndex() {
        int hintDataIndex = -1;
        bool result = puzzleCtrl.solution.Simulation(puzzleCtrl.board, out hintDataIndex, false);

        if (!result) {
            return 0;
        }

        return hintDataIndex;
    }

    /// <summary>
    /// Simulates the solution from the current board. On failure it returns false, or, when undo is
    /// allowed, starts the undo path and returns true; the pointer then appears from that path's
    /// step callback. On success the hint shows only when its index is inside the unlocked window.
    /// </summary>
    public bool ProcessUseHint(bool undoIfIsImpossibleToClear = true) {
        puzzleCtrl.ClearCursor();
        HideHint();

        int hintDataIndex = -1;
        bool result = puzzleCtrl.solution.Simulation(puzzleCtrl.board, out hintDataIndex);
        Debugger.Log("result : " + result + ", hintDataIndex ; " + hintDataIndex);

        if (!result) {
            if (!undoIfIsImpossibleToClear) {
                return false;
            }

            // 각 도형마다 가능한 answerList들을 뽑아낸 뒤, 힌트까지 모두 도달하도록 누적 Undo 적용
            ProcessUndoAndShowHint();
            return true;
        }

        if (!IsPossibleToShowHint(hintDataIndex)) {
            return false;
        }

        int width = puzzleCtrl.board.width;

        Data.HintData data = puzzleCtrl.solution.hintDataList[hintDataIndex];
        // A flat dot index maps to column index % width and row index / width; with width 5, index
        // 7 is column 2, row 1.
        Dot src1 = puzzleCtrl.board[data.srcDotIndex1 % width, data.srcDotIndex1 / width];
        Dot src2 = puzzleCtrl.board[data.srcDotIndex2 % width, data.srcDotIndex2 / width];
        Dot dst = puzzleCtrl.board[data.dstDotIndex % width, data.dstDotIndex / width];

        // The pointer starts at the midpoint between the two source dots.
        Vector3 s = (src1.dotObject.TfmCached.position + src2.dotObject.TfmCached.position);
        s *= 0.5f;
        Vector3 d = dst.dotObject.TfmCached.position;

        ShowHint(s, d);

        return true;
    }

    /// <summary>
    /// True when the given dots are the source and destination of hint CountHint; the index is not
    /// range-checked.
    /// </summary>
    public bool isMatchHintAndDot(int CountHint, Dot sDotp, Dot dDotp) {
        int width = puzzleCtrl.board.width;
        Dot src = puzzleCtrl.board[hintDatalist[CountHint].scrDotIndex % width, hintDatalist[CountHint].scrDotIndex / width];
        Dot dst = puzzleCtrl.board[hintDatalist[CountHint].dstDotIndex % width, hintDatalist[CountHint].dstDotIndex / width];

        if(sDotp == src && dst ==dDotp)
            return true;

        return false;
    }

    public bool NewProcessUseHint(bool undoIfIsImpossibleToClear = true, int CountHint = 0) {
        puzzleCtrl.ClearCursor();
        HideHint();

        // An index past the end means no hint is left. The steps are zeroed, which enables the
        // hint button again, and false is returned.
        if(hintDatalist.Count <= CountHint)
        {
            Debug.Log("HintData Chkeck!!!!!- PackName:" + GetCurrentLevelPackName()+ "Level:" + currentLevelIndex);
            InitCurrentUseHintStep();
            HideHint();
            return false;
        }

        int width = puzzleCtrl.board.width;
        Dot src = puzzleCtrl.board[hintDatalist[CountHint].scrDotIndex % width, hintDatalist[CountHint].scrDotIndex / width];
        Dot dst = puzzleCtrl.board[hintDatalist[CountHint].dstDotIndex % width, hintDatalist[CountHint].dstDotIndex / width];

        // Unlike ProcessUseHint, this path starts from the single source dot, not from a midpoint.
        var s = src.dotObject.TfmCached.position;
        var d = dst.dotObject.TfmCached.position;

        ShowHint(s, d);

        return true;
    }

    /// <summary>
    /// Applies the first CountHint hints to the board as steps, counting each one in
    /// CurrentUsedHint, then refreshes line sizes; with 0 nothing is applied.
    /// </summary>
    private void initHintState(int CountHint) {
        puzzleCtrl.ClearCursor();
        HideHint();

        for(int i =0;i< CountHint;i++) {
            int width = puzzleCtrl.board.width;
            Dot src = puzzleCtrl.board[hintDatalist[i].scrDotIndex % width, hintDatalist[i].scrDotIndex / width];
            Dot dst = puzzleCtrl.board[hintDatalist[i].dstDotIndex % width, hintDatalist[i].dstDotIndex / width];

            // NewStep is given the destination dot first, then the source.
            puzzleCtrl.board.NewStep(dst, src);
            CurrentUsedHint++;
        }

        puzzleCtrl.SetOnlyLineSize();
    }

    /// <summary>
    /// A hint index can be shown only from 0 up to lastHintIndexPossibleToShow. Each load or leave
    /// resets that field to -1, so nothing shows until an undo path raises it.
    /// </summary>
    private bool IsPossibleToShowHint(int currentHintDataIndex) {
        if (currentHintDataIndex < 0) {
            return false;
        }

        if (currentHintDataIndex > lastHintIndexPossibleToShow) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Locks input and hands two callbacks to UndoWithoutAnimation: step for each hint index it
    /// reaches, and finish, which only refreshes the button states.
    /// </summary>
    private void ProcessUndoAndShowHint() {
        LockImpl(string.Empty);

        Action finish = () => {
            CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);
        };

        Action<int> step = (int hintDataIndex) => {
            //현재 인덱스 이후 인덱스까지는 참조 가능하다.
            lastHintIndexPossibleToShow = Mathf.Max(lastHintIndexPossibleToShow, hintDataIndex + Constants.PlayScene.SHOW_HINT_NUMBER - 1);
            // The window only grows. From hint index i it reaches i + SHOW_HINT_NUMBER - 1 and is
            // then clamped to the list's last index, so index 4 in a five-hint list never opens
            // past 4.
            lastHintIndexPossibleToShow = Mathf.Clamp(lastHintIndexPossibleToShow, 0, puzzleCtrl.solution.hintDataList.Count - 1);

            if (!IsPossibleToShowHint(hintDataIndex)) {
                return;
            }

            int width = puzzleCtrl.board.width;

            Data.HintData data = puzzleCtrl.solution.hintDataList[hintDataIndex];
            Dot src1 = puzzleCtrl.board[data.srcDotIndex1 % width, data.srcDotIndex1 / width];
            Dot src2 = puzzleCtrl.board[data.srcDotIndex2 % width, data.srcDotIndex2 / width];
            Dot dst = puzzleCtrl.board[data.dstDotIndex % width, data.dstDotIndex / width];

            Vector3 s = (src1.dotObject.TfmCached.position + src2.dotObject.TfmCached.position);
            s *= 0.5f;
            Vector3 d = dst.dotObject.TfmCached.position;

            ShowHint(s, d);
        };

        puzzleCtrl.UndoWithoutAnimation(finish, step);
    }

    /// <summary>
    /// Same flow as ProcessUndoAndShowHint, but positions come from hintDatalist while the window
    /// is still clamped against the solution's list size.
    /// </summary>
    private void NewProcessUndoAndShowHint() {
        LockImpl(string.Empty);

        Action finish = () => {
            CheckButtonStatus(PuzzleCtrl.ActionType.NORMAL);
        };

        Action<int> step = (int hintDataIndex) => {
            //현재 인덱스 이후 인덱스까지는 참조 가능하다.
            lastHintIndexPossibleToShow = Mathf.Max(lastHintIndexPossibleToShow, hintDataIndex + Constants.PlayScene.SHOW_HINT_NUMBER - 1);
            lastHintIndexPossibleToShow = Mathf.Clamp(lastHintIndexPossibleToShow, 0, puzzleCtrl.solution.hintDataList.Count - 1);

            if (!IsPossibleToShowHint(hintDataIndex)) {
                return;
            }

            int width = puzzleCtrl.board.width;

            Dot src = puzzleCtrl.board[hintDatalist[hintDataIndex].scrDotIndex % width, hintDatalist[hintDataIndex].scrDotIndex / width];
            Dot dst = puzzleCtrl.board[hintDatalist[hintDataIndex].dstDotIndex % width, hintDatalist[hintDataIndex].dstDotIndex / width];

            var s = src.dotObject.TfmCached.position;
            var d = dst.dotObject.TfmCached.position;
            ShowHint(s, d);
        };

        puzzleCtrl.UndoWithoutAnimation(finish, step);
    }

    public void ShowHintAgain() {
        // Replays whatever endpoints ShowHint stored last; before any hint these are zero vectors.
        ShowHint(__lastShownHintSrc, __lastShownHintDst);
    }

    public void ShowHint(Vector3 src, Vector3 dst) {
        this.__lastShownHintSrc = src;
        this.__lastShownHintDst = dst;

        UGUIRoot.Parameter parameter = new UGUIRoot.Parameter() {
            paramMap = new Dictionary<string, object>() {
				{"dst", dst},
				{"src", src},
            }
        };

        // Stopping by name before starting ends any running pointer loop, so only one loop drives
        // the pointer.
        StopCoroutine("CoShowHint");
        StartCoroutine("CoShowHint", parameter);
    }

    /// <summary>
    /// 힌트 보기
    /// </summary>
    /// <param name="parameter"></param>
    /// <returns></returns>
    private IEnumerator CoShowHint(UGUIRoot.Parameter parameter) {
        Vector3 dst = (Vector3)parameter["dst"];
        Vector3 src = (Vector3)parameter["src"];

        // Kills tweens left from the previous loop, so two tweens never move the pointer at the
        // same time.
        while (tweenerQueue.Count > 0) {
            Tweener next = tweenerQueue.Dequeue();
            HOTween.Kill(next);
        }

        CBUtility.SetActiveOptimizely(objHintParent, true);
        CBUtility.SetActiveOptimizely(this.HintPointer, true);

        Transform tfmTarget = this.HintPointer.transform;
        tfmTarget.position = src;

        #region 리베이크됐을 경우 가비지 쌓일 수 있다.
        yield return new WaitForEndOfFrame();
        #endregion

        float duration = 1f;
        // Loops until HideHint or ShowHint stops it by name. Each cycle moves the pointer from src
        // to dst in 1 s with the trail on, then waits 0.5 s with the trail off, so a cycle takes
        // 1.5 s.
        while (true) {
            this.HintTrailRenderer.enabled = true;
            this.HintAnimator.Play("play", 0, 0);

            // The pointer is reset to src on every cycle, so each tween starts from the same spot.
            tfmTarget.position = src;

            tweenerQueue.Enqueue(HOTween.To(tfmTarget, duration,
                new TweenParms().Prop("position", dst)
            ));

            yield return new WaitForSeconds(duration);

            this.HintTrailRenderer.enabled = false;

            yield return new WaitForSeconds(0.5f);
        }
    }

    private bool UseHint() {
        // Returns true only when no hint steps remain.
        if (GetCurrentHintStep() > 0) {
            return false;
        }

        return true;
    }

    public virtual void HideHint() {
        CBUtility.SetActiveOptimizely(objHintParent, false);
        CBUtility.SetActiveOptimizely(this.HintPointer, false);
        StopCoroutine("CoShowHint");
    }
    #endregion

    #region Call
    /// <summary>
    /// Highest hint index that may be shown; -1 means none. It is marked NonSerialized, so Unity
    /// does not serialize it or show it in the inspector.
    /// </summary>
    [NonSerialized]
    public int lastHintIndexPossibleToShow = -1;
    public bool isEnabledClickHint = true;

    /// <summary>
    /// Static, so the color cycle carries over across loads and scene entries; ConfigureColor
    /// advances it.
    /// </summary>
    private static int colorIndex = -1;
    #endregion

    #region AppsFlyer
    /// <summary>
    /// 애즈플라이어 AF 스타트 스테이지 콜
    /// </summary>
    /// <param name="level"></param>
    private void StartStageEvent(Level level) {
        // Any stage event still open is closed as a failure first, so switching levels logs a QUIT
        // for the old level.
        EndStageEvent(false);

        StartAFEvent(level);

        string stageName = MakeStageName(level);
        __isStageEventOpen = true;
        // Start time for the play-time value that logClear and logFailState report.
        GamestartTime = Time.time;
        DWATTHelper.startStageEvent(stageName);

    }

    /// <summary>
    /// 스테이지 정보 DWAT 입력 함수
    /// </summary>
    /// <param name="state"></param>
    protected void EndStageEvent(bool state, int starCount = -1) {
        if (!__isStageEventOpen) {
            return;
        }

        __isStageEventOpen = false;
        DWATTHelper.endStageEvent(state, starCount);

        // The hint count falls back to 1 only when the list is null.
        int hintCnt = 1;
        if (hintDatalist != null)
            hintCnt = hintDatalist.Count;

        if (state)
            logClear(_currentPackageName, _currentLevel.levelIndex, hintCnt, CurPlayMoveTotalCnt);
        else
            logFailState(_currentPackageName, _currentLevel.levelIndex, hintCnt, CurPlayMoveTotalCnt, "QUIT");

        // The per-attempt counters are reset only after logging, because the log reads them.
        CurPlayMoveTotalCnt = 0;
        CurPlayerMoveNeedHintCnt = 0;
        RePlayBtnClickCount = 0;

        isWaitHintDisplay = false;

        if(btnHint != null)
            BtnScaleLoopStop(btnHint.gameObject);

        if (DefineHelper.IsEditor) {
            UberDebug.LogChannel("stageevent", string.Format("[stage:{0}], [clear:{1}]", PriveLio.Profile.LastStageName, (state) ? "O" : "X"));
        }
    }

    public void BtnScaleLoopStop(GameObject go)
    {
        #region  힌트버튼 애니매이션 Stop
        // Completes tweens whose id is the object's name, stops the stored sequence and snaps the
        // button to its rest scale of 0.899.
        HOTween.Complete(go.name);
        Vector3 restScale = new Vector3(0.899f, 0.899f, 0.899f);
        if (BtnHint_seq != null)
        {
            BtnHint_seq.loops = 0;
            BtnHint_seq.Clear();
        }
        go.transform.localScale = restScale;
        #endregion
    }

    #endregion

    #region FireBase Report
    public void logClear(string PackageName, int Level, int AllowedMoves, int UserMoveCnt)
    {
        string _Level = Level.ToString();
        // The AllowedMoves argument carries the hint count here, so 12 hints and 15 moves produce
        // "12:15".
        string _AllowedMoves = string.Format("{0}:{1}", AllowedMoves, UserMoveCnt); ;

        // Seconds since StartStageEvent or since the last replay reset GamestartTime.
        float _playTime = Time.time - GamestartTime;
        DWATTHelper.logEvent("ClearState", PackageName, _Level, _AllowedMoves, _playTime.ToString());
        Debug.Log("ClearState PackageName:" + PackageName + "Level:" + _Level + "AllowMoveAndUserMov:" + _AllowedMoves + "PlayTime:" + _playTime.ToString());
    }

    public void logFailState(string PackageName, int Level, int AllowedMoves, int UserMoveCnt, string FailType = "QUIT")
    {
        string _Level = Level.ToString();
        //  LEVEL.JAM 스테이지, 초기할당 이동 갯수(힌트카운트:사용자이동횟수)를 이벤트로 남긴다.
        string _AllowedMoves = string.Format("{0}:{1}", AllowedMoves, UserMoveCnt);

        float _playTime = Time.time - GamestartTime;
        DWATTHelper.logEvent("FailState", PackageName, _Level, _AllowedMoves, FailType, _playTime.ToString());
        Debug.Log("FailState PackageName:" + PackageName + "Level:" + _Level + "AllowMoveAndUserMov:" + _AllowedMoves + "TYPE:" + FailType + "PlayTime:" + _playTime.ToString());
    }

    private void StartAFEvent(Level level) {
        // Stored one-based, so level index 4 is sent as 5.
        __lastPlayLevelNumber = level.levelIndex + 1;
    }

    private void EndAFEvent() {
        if (__lastPlayLevelNumber == null) {
            return;
        }

        // The stored number is not cleared, so repeated calls send the same level again.
        AFLogSender.SendClearEvent(_currentPackageName, __lastPlayLevelNumber.Value);
    }
    #endregion

    #region UI
    protected virtual void SetLevelText(Data.Level level) {
        // Daily puzzles show their name, which is empty when the package name has no number; other
        // modes show a one-based label, so index 0 reads "Level 1".
        if (gameMode == GameMode.MODE_DAILY_PUZZLE) {
            string stageName = GetStageNameIfDailyPuzzle();
            lblLevelText.text = stageName;
        } else {
            lblLevelText.text = string.Format("Level {0}", level.levelIndex + 1);
        }
    }

    /// <summary>
    /// 레벨에서 스테이지 이벤트 이름 만드는 함수
    /// </summary>
    /// <param name="level"></param>
    /// <returns></returns>
    private string MakeStageName(Level level) {
        // Combines the package name with the one-based level, so Toddler at index 4 gives
        // "Toddler_5".
        return string.Format("{0}_{1}", _currentPackageName, level.levelIndex + 1);
    }
    #endregion
}
