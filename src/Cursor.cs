/*
 * Draws the on-screen feedback for dragging lines on a puzzle board: a cursor dot and a faded
 * shadow dot, temporary line renderers that stand in for board lines being dragged, ok/no marks,
 * two drag-pointer effects, and a HOTween spring animation. Initialize must run before the other
 * methods, because they read the camera and the PuzzleCtrl board it stores, and it ends by calling
 * ClearCursor. While a dot is dragged, ShowCurrentCursorWithShadow hides each board line attached
 * to it and redraws that line from its far end to the cursor. On release, SetupTweeningCursor and
 * BuildSequence move rtfmSpringDestination back and forth across the dragged line's midpoint, and
 * ClearCursor runs when the sequence completes. The private isNonRope flag picks the LineRenderer
 * slots or the RopeController slots in every loop, and SetScreenScaleElement writes the shared
 * line width into Constants.
 */
using Holoville.HOTween;
using PlayShared;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Cursor : CachedMonoBehaviour {

    /// <summary>
    /// Loop bound for both renderer arrays, and it equals their length of 9. A board dot with more
    /// connected lines than this has no slot for the extra ones.
    /// </summary>
    private int MaxlineCount = 9;

    /// <summary>
    /// NonSerialized, so the Inspector does not fill it. Slots start null and are skipped until
    /// something outside the shown code assigns them.
    /// </summary>
    [System.NonSerialized]
    public LineRenderer[] CureentLineRenderList = new LineRenderer[9]; // 현재 선분의 위치 정보를 담고 있음
    /// <summary>
    /// The rope-mode counterpart of CureentLineRenderList, read only when isNonRope is false.
    /// </summary>
    public RopeController[] RopeLineList = new RopeController[9];

    // Property.
    private PuzzleCtrl __puzzleCtrl;
    private Camera __playSceneCamera;
    [System.NonSerialized]
    public int colorIndex;

    // tween한 라인의 정보를 담을 리스트
    public Queue<Sequence> seqQueue = new Queue<Sequence>();

    private DotObject __cursorDot;

    /// <summary>
    /// Lazily created, so any read, including the null checks in ClearCursor, creates the dot on
    /// first use.
    /// </summary>
    public DotObject cursorDot {
        get {

            if (__cursorDot == null) {
                SetCursorDot();
            }

            return __cursorDot;
        }
    }   // cursorDot property : DotObject를 생성해서 반환

    private DotObject __cursorShadowDot;

    public DotObject cursorShadowDot {
        get {
            if (__cursorShadowDot == null) {
                SetCursorShadowDot();
            }
            return __cursorShadowDot;
        }
    }   // cursorShadowDot property : DotObject를 생성해서 반환

    public RectTransform rtfmCursorDotParent;   // dot를 생성할 기본값 지정

    public Line dragStartedLine;
    public Dot focusedDot;

    private Transform __objEffect1;

    /// <summary>
    /// Created on first read as a drag pointer under tfmEffectParent. ClearCursor calls StopEffect,
    /// so the first ClearCursor already creates both effects, and tfmEffectParent must be set by
    /// then.
    /// </summary>
    public Transform ObjEffect1 {
        get {
            if (__objEffect1 == null) {
                __objEffect1 = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.CreateDragPointer(
                    tfmEffectParent).transform;
            }

            return __objEffect1;
        }
    }   // OK Imaeg overLay1

    private Transform __objEffect2;

    public Transform ObjEffect2 {
        get {
            if (__objEffect2 == null) {
                __objEffect2 = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.CreateDragPointer(
                    tfmEffectParent).transform;
            }

            return __objEffect2;
        }
    }   // OK Imaeg overLay2

    // Property.
    public GameObject objOk_Click;
    public GameObject objNo_Click;

    public Transform tfmEffectParent;

    /// <summary>
    /// Only its initializer assigns it in this class, so the line-renderer branches are the ones
    /// taken unless that value changes.
    /// </summary>
    private bool isNonRope = true;   // false : RopeLineRender

    // XMark를 한번만 표시하기 위한 플래그
    private bool __triggeredShowingXMark;

    [System.NonSerialized]
    public bool isPausedTutorial;

    public GameObject objCurrentParent; // 첫 ​​번째 렌더러를 포함 한 선분 현재 개체 표시

    // 보낼 NGUI 배출구
    public LineRenderer currentLineRenderer1;

    public GameObject objTweenParent;   // 선분 트윈 개체 표시

    // 트위닝시에 사용한다.
    public TangleTangle tweeningLineDrawer;

    // 보낼 NGUI 배출구
    public RectTransform rtfmSpringDestination;

    /// <summary>
    /// Nullable so that "not read yet" is distinct from a real z of 0.
    /// </summary>
    private float? __worldPosZ;

    /// <summary>
    /// The cursor's own world z, read once and kept.
    /// </summary>
    public float WorldPosZ {
        get {
            if (__worldPosZ.HasValue) {
                return __worldPosZ.Value;
            }
            else {
                __worldPosZ = TfmCached.position.z;
                return __worldPosZ.Value;
            }
        }
    }

    private bool __setScale = false;
    private GameObject objFindMovDots = null;

    public Vector2 textureScale = new Vector2(6.0f, 1.0f);

    // Method.
    public void Initialize(Camera cam, Canvas canvas, PuzzleCtrl puzzleCtrl) {
        __playSceneCamera = cam;
        __puzzleCtrl = puzzleCtrl;
        ClearCursor();
    }   // 필요한 변수 초기화

    /// <summary>
    /// Made hidden and showing the fixed look of color 0. ShowCurrentCursorWithShadow re-colors it
    /// before showing it.
    /// </summary>
    private void SetCursorDot() {
        if (__cursorDot == null) {
            __cursorDot = DotObject.GetOrCreateItem("cursorDot", rtfmCursorDotParent);
            __cursorDot.ActiveObject = false;
            __cursorDot.ShowFixedDot(0);
        }
    }   // dot 생성

    /// <summary>
    /// 0 hides both marks, 1 shows only the ok mark, 2 shows only the no mark, and any other value
    /// leaves both as they are. Only objOk_Click is null-checked, so objNo_Click must be set
    /// whenever it is.
    /// </summary>
    public void UsedDotMarkDiaplay(int type = 0) {
        if (objOk_Click != null) {
            if (type == 0) {
                objOk_Click.SetActive(false);
                objNo_Click.SetActive(false);
            }
            else if (type == 1) //Use is possible
            {
                objOk_Click.SetActive(true);
                objNo_Click.SetActive(false);
            }
            else if (type == 2) //Can not be used
            {
                objOk_Click.SetActive(false);
                objNo_Click.SetActive(true);
            }
        }
    }

    public void UsedDotMarkPosMov(Vector3 pos) {
        if (objOk_Click != null) {
            // Converts the screen position to world space with the play camera, then forces z to 0
            // so the marks sit on the board plane.
            var cur = CBUtility.SetZ(__playSceneCamera.ScreenToWorldPoint(pos), 0f);
            objOk_Click.transform.position = cur;
            objNo_Click.transform.position = cur;
        }
    }

    /// <summary>
    /// Shows the empty-dot look and lowers its Image alpha to 0.3, so the shadow is a faint copy of
    /// the cursor dot.
    /// </summary>
    private void SetCursorShadowDot() {
        __cursorShadowDot = DotObject.GetOrCreateItem("cursorShadowDot", rtfmCursorDotParent);
        __cursorShadowDot.ActiveObject = false;
        __cursorShadowDot.ShowEmptyDot();    // 꺼진도트

        UnityEngine.UI.Image image = __cursorShadowDot.objDotEmpty.GetComponent<UnityEngine.UI.Image>();
        Color c = image.color;
        c.a = 0.3f;
        image.color = c;
    }   // 어둡게...

    /// <summary>
    /// Runs once per Cursor because of the __setScale guard. It needs Initialize to have run first,
    /// since it reads __puzzleCtrl.board.
    /// </summary>
    public void SetScreenScaleElement() {
        // Line의 너비를 강제로 화면 크기에 맞게 조정
        // Dot의 크기를 강제로 화면 크기에 맞게 조정

        if (this.__setScale)
            return;
        this.__setScale = true;

        PlaySceneHandler playsceneHandler = this.GetComponentInParent<PlaySceneHandler>();
        // The dot parent copies the scale of the first center transform, so dots match the board's
        // screen scaling.
        this.rtfmCursorDotParent.localScale = playsceneHandler.centerScalerArray[0].rtfmCenterArray[0].localScale;

        LineObject lineObject = null;

        // Width comes from the first board line if the board has any, otherwise from the first
        // loaded LineObject prefab.
        if (__puzzleCtrl.board.allLineList.Count > 0) {
            lineObject = __puzzleCtrl.board.allLineList[0].lineObject;
        } else {
            lineObject = SingletonMonoBehaviour<PrefabRoot>.Instance.loadedPrefabMap["LineObject"][0] as LineObject;
        }

        // Line LineObject 개체
        if (lineObject != null) {
            // World width is the rect height times its lossy y scale. For example, a sizeDelta.y
            // of 20 at lossy scale 0.01 gives a width of 0.2.
            float newSize = lineObject.RtfmItemArray[0].sizeDelta.y * lineObject.RtfmItemArray[0].lossyScale.y;
            // Stored in a static, so every later reader of LINE_LOSSY_SCALE_WIDTH sees this value,
            // not only this cursor.
            Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH = newSize;
        }

        // linewidth
        for (int i = 0; i < MaxlineCount; ++i) {
            if (isNonRope)
            {
                if (CureentLineRenderList[i] != null)
                {
                    // Also activates each slot. ClearCursor deactivates them again.
                    CureentLineRenderList[i].gameObject.SetActive(true);
                    CureentLineRenderList[i].startWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
                    CureentLineRenderList[i].endWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
                }
            }
            else
            {
                if (RopeLineList[i] != null)
                {
                    RopeLineList[i].gameObject.SetActive(true);
                    RopeLineList[i].lineRenderer.startWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
                    RopeLineList[i].lineRenderer.endWidth = Constants.PlayScene.LINE_LOSSY_SCALE_WIDTH;
                }
            }
            
        }
    }   // 화면 크기에 따른 라인과 도트 크기 조정

    /// <summary>
    /// Also reachable from the component's context menu in the Unity editor, so the scale can be
    /// reapplied after editing textureScale.
    /// </summary>
    [ContextMenu("SetTextureScale")]
    void SetTextureScale() {
        for (int i = 0; i < MaxlineCount; ++i) {
            if (isNonRope)
            {
                if (CureentLineRenderList[i] != null) {
                    CureentLineRenderList[i].gameObject.SetActive(true);
                    // textureScale (6, 1) scales the main texture six times along u and once along
                    // v.
                    CureentLineRenderList[i].material.SetTextureScale("_MainTex", textureScale);
                }
            }
            else
            {
                if (RopeLineList[i] != null)
                {
                    RopeLineList[i].gameObject.SetActive(true);
                    RopeLineList[i].lineRenderer.material.SetTextureScale("_MainTex", textureScale);
                }
            }
        }
    }     // 라인 너비 스케일 조정

    /// <summary>
    /// Delegates to the static PuzzleCtrl.FindNearestDot on this cursor's board, so it needs
    /// Initialize first.
    /// </summary>
    public Dot FindNearestDot(Vector3 mousePos, float limitDist) {
        return PuzzleCtrl.FindNearestDot(__puzzleCtrl.board, mousePos, limitDist);
    }   // 레인지

    public void SetColor() {
        // The colorIndex field picks the material, so it must be a valid index into
        // matLineResourceList before this call.
        Material material = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.matLineResourceList[colorIndex];
        for (int i = 0; i < MaxlineCount; ++i)
        {
            if (isNonRope)
            {
                if (CureentLineRenderList[i] != null)
                {
                    CureentLineRenderList[i].gameObject.SetActive(true);
                    CureentLineRenderList[i].material = material;
                }
            }
            else
            {
                if (RopeLineList[i] != null)
                {
                    RopeLineList[i].gameObject.SetActive(true);
                    RopeLineList[i].lineRenderer.material = material;
                }
            }
        }
        // Runs after the material swap so the newly assigned materials get textureScale too.
        SetTextureScale(); // 개별 텍스쳐는 이 함수로 일괄로 사이즈 변경
    }   // CurrentLine Property의 renderer[0] color Property 저장

    // Method.
    [Mark(Mark.MarkType.CURSOR_STEP_0)]
    public void ClearCursor() {
        // The board line that was hidden while dragging is shown again before the reference is
        // dropped, so it does not stay invisible.
        if (dragStartedLine != null) {
            if (dragStartedLine.lineObject != null) {
                dragStartedLine.lineObject.ObjCached.SetActiveOptimizely(true);
            }
            dragStartedLine = null;
        }
        // objCurrentParent and objTweenParent are used without null checks, so both must be
        // assigned.
        objCurrentParent.SetActiveOptimizely(false);
        objTweenParent.SetActiveOptimizely(false);
        if (cursorDot != null) {
            cursorDot.ActiveObject = false;
        }
        if (cursorShadowDot != null) {
            cursorShadowDot.ActiveObject = false;
        }
        StopEffect();

        // The tutorial pause and the XMark flag are reset here as well, so every new drag starts
        // with both cleared.
        __triggeredShowingXMark = false;
        isPausedTutorial = false;

        for (int i = 0; i < MaxlineCount; ++i) {

            if (isNonRope)
            {
                if (CureentLineRenderList[i] != null)
                {
                    // positionCount 0 empties the renderer, so a slot reused later shows no
                    // leftover segment.
                    CureentLineRenderList[i].positionCount = 0;
                    CureentLineRenderList[i].gameObject.SetActive(false);
                }
            }
            else
            {
                if (RopeLineList[i] != null)
                {
                    RopeLineList[i].lineRenderer.positionCount = 0;
                    RopeLineList[i].gameObject.SetActive(false);
                }
            }

        }
    }   // 초기화

    /// <summary>
    /// Acts only in rope mode. Unlike ClearCursor, it walks RopeLineList.Length and also clears
    /// each rope's isInitLine flag.
    /// </summary>
    public void InitPosRopeLine()
    {
        if (isNonRope == false)
        {
            for (int i = 0; i < RopeLineList.Length; ++i)
            {
                if (RopeLineList[i] != null)
                {
                    RopeLineList[i].lineRenderer.positionCount = 0;
                    RopeLineList[i].gameObject.SetActive(false);
                    RopeLineList[i].isInitLine = false;
                }
            }
        }
    }   // 로프 라인 초기화

    public void ShowCurrentDotMoveWithShadow(Vector3 current, Dot target) {

    }

    // 현재 커서 개체 표시
    [Mark(Mark.MarkType.CURSOR_STEP_1)]
    public void ShowCurrentCursorWithShadow(Vector3 current, Dot target,int targetX,int targetY) {

        // Active object.
        objCurrentParent.SetActiveOptimizely(true);
        // The tween parent is hidden so only the live drag visuals show while the finger moves.
        objTweenParent.SetActiveOptimizely(false);

        // Set cursor position.
        Vector3 cur = CBUtility.SetZ(__playSceneCamera.ScreenToWorldPoint(current), 0f);

        // Filled by CalcBottomAndTop for each matching line before they are used.
        Vector3 bottom, top;
        Vector3 otherEndPos = new Vector3(0f, 0f, 0f);

        bool resultFind = false;

        // dotArray is indexed [x, y], and both indices must be in range.
        Dot foundDot = __puzzleCtrl.board.dotArray[targetX, targetY];
        // resultFind is set true right away, so the loop below always runs.
        resultFind = true;

        // Each connected line i uses renderer slot i, so the slot follows the line's position in
        // connectedLineList.
        int FindCount = foundDot.connectedLineList.Count;

        {
            bool isFind = false;
            // This local hides the colorIndex field, so the field that SetColor reads is not
            // changed here.
            int colorIndex = 0;
            if (resultFind)
            {
                for (int i = 0; i < FindCount; i++)
                {
                    isFind = false;
                    colorIndex = 0;
                    // Compares target by reference with each end of the line. The matching line's
                    // board object is hidden, and the other end gives the fixed end of the shadow
                    // line.
                    if (target == foundDot.connectedLineList[i].dot1)
                    {
                        otherEndPos = foundDot.connectedLineList[i].dot2.fixedDotObject.TfmCached.position;
                        foundDot.connectedLineList[i].lineObject.gameObject.SetActive(false);
                        isFind = true;
                        colorIndex = foundDot.connectedLineList[i].ColorIndex;
                        // Kept for the rope branch, which attaches the rope between this far-end
                        // dot and the cursor dot.
                        objFindMovDots = foundDot.connectedLineList[i].dot2.fixedDotObject.gameObject;
                    }
                    else if (target == foundDot.connectedLineList[i].dot2)
                    {
                        otherEndPos = foundDot.connectedLineList[i].dot1.fixedDotObject.TfmCached.position;
                        foundDot.connectedLineList[i].lineObject.gameObject.SetActive(false);
                        isFind = true;
                        colorIndex = foundDot.connectedLineList[i].ColorIndex;
                        objFindMovDots = foundDot.connectedLineList[i].dot1.fixedDotObject.gameObject;
                    }

                    if (isFind)
                    {
                        // The cursor dot takes the dragged line's color, then is moved to the
                        // cursor position.
                        cursorDot.ActiveObject = true;
                        cursorDot.ShowFixedDot(colorIndex);
                        // 커서의 위치를 ​​업데이트
                        DrawCursorDot(cur);
                        // 대상 지점에서 폐쇄 조각을 fixedDot으로 교체하십시오.
                        target.fixedDotObject.objFixed.SetActive(false);
                        // Orders the two ends so position 0 gets top and position 1 gets bottom.
                        // The bool it returns is not used here.
                        CalcBottomAndTop(otherEndPos, cur, out bottom, out top);
                        // 그림자 선을 그리기
                        if (isNonRope)
                        {
                            if (CureentLineRenderList[i] != null)
                            {
                                CureentLineRenderList[i].gameObject.SetActive(true);
                                Material material = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.matLineResourceList[colorIndex];
                                CureentLineRenderList[i].material = material;
                                CureentLineRenderList[i].positionCount = 2;
                                CureentLineRenderList[i].SetPosition(0, CBUtility.SetZ(top, 0f));
                                CureentLineRenderList[i].SetPosition(1, CBUtility.SetZ(bottom, 0f));
                            }
                        }
                        else
                        {
                            if (RopeLineList[i] != null)
                            {
                                RopeLineList[i].gameObject.SetActive(true);
                                // Emptied before SetLine so the rope builds its points from
                                // nothing.
                                RopeLineList[i].lineRenderer.positionCount = 0;

                                Material material = SingletonMonoBehaviour<UGUIResourceLinker>.Instance.matLineResourceList[colorIndex];
                                RopeLineList[i].lineRenderer.material = material;

                                RopeLineList[i].SetLine(objFindMovDots, cursorDot.gameObject, CBUtility.SetZ(top, 0f), CBUtility.SetZ(bottom, 0f));
                            }
                        }
                    }
                    else
                    {
                        // Logged when line i touches foundDot but not target, and that slot is
                        // left as it was.
                        Debug.Log("Not Find Dot :" + target);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Searches for a matching dot and redraws each of its lines from its far end to FixedPosDot's
    /// position instead of to the cursor. It uses only CureentLineRenderList and does not change
    /// materials.
    /// </summary>
    public void ShowCurrentDotFixedMovWithShadow(Vector3 current, Dot FixedPosDot, Dot target) {
        // active obj
        objCurrentParent.SetActiveOptimizely(true);
        objTweenParent.SetActiveOptimizely(false);

        Vector3 bottom, top, otherEndPos;
        Vector3 FixSourcePos = FixedPosDot.fixedDotObject.TfmCached.position;

        Dot foundDot = new Dot(0,0);
        for (int i = 0; i < __puzzleCtrl.board.allLineList.Count;i++) {
            // A line end matches when its x equals target.y and its y equals target.x, so the two
            // coordinates are compared crosswise. The first match in allLineList wins.
            if ((__puzzleCtrl.board.allLineList[i].dot1.x == target.y) && (__puzzleCtrl.board.allLineList[i].dot1.y == target.x))
            {
                foundDot = __puzzleCtrl.board.allLineList[i].dot1;
                break;
            }
            else if ((__puzzleCtrl.board.allLineList[i].dot2.x == target.y) && (__puzzleCtrl.board.allLineList[i].dot2.y == target.x)) {
                foundDot = __puzzleCtrl.board.allLineList[i].dot2;
                break;
            }
        }


        if (foundDot != null)
        {
            // Always runs, because foundDot is never null. It reads foundDot.dotObject, so that
            // object must be set.
            UnityEngine.Debug.Log("FindDot x:" + foundDot.dotObject.dot.x + "y: " + foundDot.dotObject.dot.y);
        }



        // foundDot is never null here. If no line matched, it is the fresh Dot(0,0), and its own
        // connectedLineList is used.
        int findLineCount = foundDot.connectedLineList.Count;

        for (int i = 0; i < findLineCount; i++)
        {
            // The same crosswise test picks which end is target. Every other line counts as having
            // target at dot2, so its dot1 becomes the far end.
            if ((target.y == foundDot.connectedLineList[i].dot1.x) && (target.x == foundDot.connectedLineList[i].dot1.y))
            {
                otherEndPos = foundDot.connectedLineList[i].dot2.fixedDotObject.TfmCached.position;
                foundDot.connectedLineList[i].lineObject.gameObject.SetActive(false);
            }
            else
            {
                otherEndPos = foundDot.connectedLineList[i].dot1.fixedDotObject.TfmCached.position;
                foundDot.connectedLineList[i].lineObject.gameObject.SetActive(false);
            }
            // Every line gets FixSourcePos as one end, so all redrawn lines meet at FixedPosDot.
            CalcBottomAndTop(otherEndPos, FixSourcePos, out bottom, out top);

            if (CureentLineRenderList[i] != null)
            {
                CureentLineRenderList[i].gameObject.SetActive(true);
                CureentLineRenderList[i].positionCount = 2;
                CureentLineRenderList[i].SetPosition(0, CBUtility.SetZ(top, 0f));
                CureentLineRenderList[i].SetPosition(1, CBUtility.SetZ(bottom, 0f));
            }

        }
    }   // 오른쪽, 왼쪽 으로 드레그로 너무 길어 졌을때

    // Perform the tweening cursor rendering
    [Mark(Mark.MarkType.CURSOR_STEP_2)]
    public void ShowTweeningCursor(Vector3 current) {
        // Screen-to-world conversion with z forced to 0, as in the drag methods.
        Vector3 cur = CBUtility.SetZ(__playSceneCamera.ScreenToWorldPoint(current), 0f);

        cursorDot.ActiveObject = true;
        cursorShadowDot.ActiveObject = true;

        // The dots are activated, moved, then deactivated again below, so after this call only the
        // tween parent is visible.
        DrawCursorDot(cur);

        objCurrentParent.SetActiveOptimizely(false);
        objTweenParent.SetActiveOptimizely(true);

        cursorDot.ActiveObject = false;
        cursorShadowDot.ActiveObject = false;

        // The spring target starts at the cursor's x and y but keeps the cursor's own z from
        // WorldPosZ, not 0.
        rtfmSpringDestination.position = new Vector3(cur.x, cur.y, WorldPosZ);

        BMSoundHelper.Play("5_line_bouncing", false, 1.0f);
    }   // 트위닝의 경우, 라인 사운드 개체를 재생

    /// <param name="pos1"> The more below pos </param> 
    /// <param name="pos2"> The heigher or Equal pos </param> 
    /// <param name="bottom"> 아래쪽 Position </param> 
    /// <param name="top"> 위쪽 Position</param>
    private bool CalcBottomAndTop(Vector3 pos1, Vector3 pos2, out Vector3 bottom, out Vector3 top) {
        // Positions whose y differs by less than 0.0001 count as level and are ordered by x.
        // Otherwise they are ordered by y. For example, (1,2) and (3,2) are level, so bottom is
        // (1,2), top is (3,2), and the result is true.
        if (Mathf.Abs(pos1.y - pos2.y) < 0.0001f) {
            if (pos1.x < pos2.x) {
                bottom = pos1;
                top = pos2;
                return true;
            }
            else {
                bottom = pos2;
                top = pos1;
                // false means the arguments were swapped, so pos2 became bottom.
                return false;
            }
        }
        else {
            if (pos1.y < pos2.y) {
                bottom = pos1;
                top = pos2;
                return true;
            }
            else {
                bottom = pos2;
                top = pos1;
                return false;
            }
        }
    }   // 좌표에 따른 top bottom 확인

    /// <summary>
    /// Setup the tweening operation. This method generate the sequence itself that has several generation of tweens.
    /// 트위닝 작업을 설정. 이 방법은 여러 세대의 트윈 시퀀스 자체를 생성 할 
    /// </summary>
    private Sequence SetupTweeningCursor(Vector2 cursorPos) {
        // These receive the ordered ends, but the sequence below does not read them.
        Vector3 bottom, top;

        // Destination point (=SpringDestination)를 설정
        DotObject dotObj1 = dragStartedLine.dot1.dotObject;
        DotObject dotObj2 = dragStartedLine.dot2.dotObject;

        CalcBottomAndTop(dotObj1.TfmCached.position, dotObj2.TfmCached.position, out bottom, out top);

        // From
        Vector3 currentPos = dragStartedLine.dot1.dotObject.TfmCached.position +
            dragStartedLine.dot2.dotObject.TfmCached.position;
        // The start point is the midpoint of the dragged line's two dots, placed at the cursor's
        // z.
        currentPos = CBUtility.SetZ(currentPos * 0.5f, WorldPosZ);

        // destination point to go 
        TweenParms parms = new TweenParms()
            .Prop("position", currentPos)
            .Ease(EaseType.Linear)
            .OnUpdate(UpdateCurvedLine);

        // When the whole sequence finishes, ClearCursor runs, which restores the dragged line and
        // hides everything.
        Sequence sequence = new Sequence(new SequenceParms().OnComplete(ClearCursor));

        // The first tween starts at time 0 and lasts START_DURATION. BuildSequence starts its
        // tweens at that delay so they follow it.
        sequence.Insert(0f, HOTween.To(rtfmSpringDestination,
                                     Constants.PlayScene.CursorTangleTangle.START_DURATION,
                                     parms));

        // Reads dragStartedLine, so it must be set before this method is called.
        BuildSequence(sequence, dragStartedLine.dot1, dragStartedLine.dot2, cursorPos);
        sequence.Play();

        return sequence;
    }   // 트위닝

    /// <summary>
    /// Find length by distance between a line and a point.
    /// </summary>
    private float CalculateCrossLength(Dot dot1, Dot dot2, Vector2 target) {
        /*
         * 
         * 점 P ( alpha, beta ) 직선 ax + by + C == 0 의 거리값
         * d = | a * alpha + b * beta + C | / sqrt( a^2 + b^2 ) 공식이 적용
         * 
         */

        float x1 = dot1.dotObject.TfmCached.position.x;
        float x2 = dot2.dotObject.TfmCached.position.x;
        float y1 = dot1.dotObject.TfmCached.position.y;
        float y2 = dot2.dotObject.TfmCached.position.y;

        // a * x + b * y + C = 0 
        float yDelta = y1 - y2;
        // yDelta는 y1 지점에서 y2 지점으로 가는 거리값
        float xDelta = x2 - x1;
        // xDelta는 x1 지점에서 x2 지점으로 가는 거리값
        float C = x1 * y2 - x2 * y1;

        if (Mathf.Abs(yDelta - xDelta) < 0.0001f) {
            yDelta += 0.1f;
        }

        return Mathf.Abs(yDelta * target.x + xDelta * target.y + C) / Mathf.Sqrt(yDelta * yDelta + xDelta * xDelta);
    }   // 선분에서 점까지의 거리값을 구한다

    [Mark(Mark.MarkType.CURSOR_STEP_2)]
    private void BuildSequence(Sequence sequence, Dot dot1, Dot dot2, Vector2 target) {
        int count = 0;

        // The first tween. ( A destination point is line dot1 )
        // The last tween. ( A destination point is line dot2 )
        Vector2 fromPos = dot1.dotObject.TfmCached.position;
        Vector2 toPos = dot2.dotObject.TfmCached.position;

        Vector2 center = new Vector2(fromPos.x + toPos.x, fromPos.y + toPos.y);
        center *= 0.5f;

        // The swing size is the cursor's distance from the line, scaled by MULTIPLIER_LENGTH.
        float length = CalculateCrossLength(dot1, dot2, target) * Constants.PlayScene.CursorTangleTangle.MULTIPLIER_LENGTH;

        // Either branch leaves length between 0.1 and MAX_LENGTH, so the first swing is never
        // zero.
        if (length > Constants.PlayScene.CursorTangleTangle.MAX_LENGTH) {
            length = Constants.PlayScene.CursorTangleTangle.MAX_LENGTH;
        }
        else {
            length = Mathf.Clamp(length, 0.1f, Constants.PlayScene.CursorTangleTangle.MAX_LENGTH);
        }

        Vector2 direction = CBUtility.Rotate(fromPos - toPos, 90.0f);

        // After this check, direction has a non-positive dot product with target - center, so the
        // first swing goes to the side of the line away from the cursor.
        if (Vector2.Dot(direction, target - center) < 0f) {
        }
        else {
            direction *= -1.0f;
        }

        direction = direction.normalized * length;

        // Tweens in this file start with START_DURATION, and each later tween is
        // MULTIPLIER_DURATION times the one before. Each delay adds the next duration, so the
        // tweens run back to back.
        float duration = Constants.PlayScene.CursorTangleTangle.START_DURATION * 
            Constants.PlayScene.CursorTangleTangle.MULTIPLIER_DURATION;

        float delay = Constants.PlayScene.CursorTangleTangle.START_DURATION;

        Vector3 position = new Vector3();

        // CenterPoint로 이동
        while (direction.magnitude > Constants.PlayScene.CursorTangleTangle.BOUNDARY_OF_TRANSITION && count < 50) {
            position.x = center.x + direction.x;
            position.y = center.y + direction.y;
            position.z = WorldPosZ;

            TweenParms parms = new TweenParms()
                .Prop("position", position)
                .Ease(EaseType.Linear)
                .OnUpdate(UpdateCurvedLine);

            sequence.Insert(delay, HOTween.To(rtfmSpringDestination, duration, parms));

            float newLength = length - Constants.PlayScene.CursorTangleTangle.SUBTRACTOR_LENGTH;
            length = newLength;
            direction = direction.normalized * -(length);

            duration *= Constants.PlayScene.CursorTangleTangle.MULTIPLIER_DURATION;
            delay += duration;
            count++;

            // Once the swing would shrink to zero or below, the loop stops and length restarts at
            // BOUNDDARY_OF_END for the second loop.
            if (newLength <= 0.0f) {
                length = Constants.PlayScene.CursorTangleTangle.BOUNDDARY_OF_END;
                break;
            }
        }

        count = 0;

        // The second phase scales the swing by MULTIPLIER_LENGTH each pass, still flipping sides,
        // until its size reaches BOUNDDARY_OF_END or 50 passes have run.
        while (direction.magnitude > Constants.PlayScene.CursorTangleTangle.BOUNDDARY_OF_END && count < 50) {
            position.x = center.x + direction.x;
            position.y = center.y + direction.y;
            position.z = WorldPosZ;

            TweenParms parms = new TweenParms()
                .Prop("position", position)
                .Ease(EaseType.Linear)
                .OnUpdate(UpdateCurvedLine);

            sequence.Insert(delay, HOTween.To(rtfmSpringDestination, duration, parms));

            length *= Constants.PlayScene.CursorTangleTangle.MULTIPLIER_LENGTH;
            direction = direction.normalized * -(length);

            duration *= Constants.PlayScene.CursorTangleTangle.MULTIPLIER_DURATION;
            delay += duration;

            count++;
        }

        // The last tween always returns the spring target to the exact midpoint, whatever the
        // loops did.
        position.x = center.x;
        position.y = center.y;
        position.z = WorldPosZ;

        TweenParms lastParms = new TweenParms()
                .Prop("position", position)
                .Ease(EaseType.Linear)
                .OnUpdate(UpdateCurvedLine);
        sequence.Insert(delay, HOTween.To(rtfmSpringDestination, duration, lastParms));
    }   // 시퀀스 형태로 만들어주는, 위치조정 계산식 포함 on Complete일때 커서에게 명령해  화면에서 제거

    [Mark(Mark.MarkType.CURSOR_STEP_2)]
    private void UpdateCurvedLine() {
    }

    /// <summary>
    /// Places the two drag pointers on the line's two end dots. StopEffect hides them again.
    /// </summary>
    public void BeginEffect(Line line) {
        // active and move effect
        ObjEffect1.gameObject.SetActiveOptimizely(true);
        ObjEffect2.gameObject.SetActiveOptimizely(true);

        ObjEffect1.position = line.dot1.dotObject.TfmCached.position;
        ObjEffect2.position = line.dot2.dotObject.TfmCached.position;
    }   // 파티클 부분 트윈 가동시 발동

    public void StopEffect() {
        // active false object
        ObjEffect1.gameObject.SetActiveOptimizely(false);
        ObjEffect2.gameObject.SetActiveOptimizely(false);
    }   // 커서 리턴시 동작 |제대로 된 선 그어 졌을때 

    // 커서 위치를 ​​화면에 그려냄
    private void DrawCursorDot(Vector3 targetPos) {
        cursorDot.TfmCached.position = targetPos;
    }   // 커서 위치를 ​​화면에 그려냄

    private void DrawCursorShadowDot(Vector3 targetPos) {
        cursorShadowDot.TfmCached.position = targetPos;
    }   // 그림자 커서 화면상에 그려냄

    /// <summary>
    /// Only sets the flag. ResumeTutorial clears it, and ClearCursor also clears it on every reset.
    /// </summary>
    public void PauseTutorial() {
        isPausedTutorial = true;
    }   // 튜토리얼 일시 정지

    public void ResumeTutorial() {
        isPausedTutorial = false;
    }
}   // END OF USE
