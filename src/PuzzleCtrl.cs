/*
 * Runs the interactive part of a dot-and-line puzzle board: a level is loaded into board and
 * solution, each dot gets a pair of UI objects, and each line gets a stretched and rotated line
 * object placed between its two dots. A press picks a dot near the touch point. Dragging previews
 * where it would go, and on release board.NewStep moves it to another dot that is not yet on any
 * line, after which the answer is checked. Initialize must run first, then LoadLevel, then
 * PostProcessOfLoadLevel, because the line objects need the dot objects that LoadLevel creates.
 * The pointer handlers share isDraggingLine, isPickDotMov, Pickdot and FixedMovDot across down,
 * drag and up. The animated paths all insert into refreshTweenSequence, which
 * PrepareRefreshTweenWithUnlock must create before they run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Holoville.HOTween;
using UnityEngine.UI;
using PriveLio.Diagnostics;
using MyTween = Holoville.HOTween.HOTween;


/// <summary>
/// Expects eventTrigger, cursor, the two grids with their RectTransforms, rtfmLineParent and
/// rtfmBoardBack to be assigned in the scene. Many paths look up a PlaySceneHandler among its
/// parents or through UGUIRoot.
/// </summary>
public class PuzzleCtrl : MonoBehaviour
{

    public enum GameMode
    {
        NORMAL, ETC
    }

    public enum BoardType
    {
        SQAURE5x5,
        SQUARE4x4,

        //튜토리얼 맵
        SQUARE_TUTORIAL_3x3
    }



    //원본 Color 배경 컬러값
    [System.NonSerialized]
    public Color originalDotBackgroundColor = new Color(200 / (float)255, 200 / (float)255, 200 / (float)255, 0.5f);
    //선이 선택될때 비활성화 되는 컬러값
    [System.NonSerialized]
    public Color inactiveColor = new Color(200 / (float)255, 200 / (float)255, 200 / (float)255, 0.5f);

    public enum ActionType
    {
        NORMAL,         //일반 이벤트
        UNDO,           //실행취소
    }

    [System.NonSerialized]
    public int currentColorIndex = 0;

    //수동 계산을 위한 풀에셋 따로보유
    public Board board = new Board();
    //해답을 저장해 두기 위한 풀에셋 따로보유
    public Solution solution = new Solution();

    //On 커서 오브젝트
    public Cursor cursor;

    public GameObject objPlayBoardImage;
    /// <summary>
    /// Needs at least two sprites: LoadLevel shows index 0 on gift levels and index 1 on all other
    /// levels.
    /// </summary>
    public Sprite[] BoardTex;

    //보드위에 놓이는 도트 오브젝트 그리드
    public GridLayoutGroup grid;
    //보드위에 놓이는 도트 오브젝트 그리드RTFM
    public RectTransform rtfmGrid;

    //도트 고정 오브젝트 그리드
    public GridLayoutGroup fixedDotGrid;

    /// <summary>
    /// Parent of the fixed dot objects made in CreateDotObject, and the parent passed when
    /// UndoEffect is fetched.
    /// </summary>
    public RectTransform rtfmFixedDotGrid;
    //배경의 라인을 담고 있는 라인 패런트 RTFM
    //리스트로서 관리가 필요할때 선을 생성해서 들고있어야함.
    public RectTransform rtfmLineParent;
    //보드 배경
    public RectTransform rtfmBoardBack;

    //특정 기능 후 돌아갈 도트 위치 기록 리스트
    public Stack<CommandData> commandStack = new Stack<CommandData>();
    //실행 취소 시 진행할 리스트
    public List<BehaviourData> behaviourList = new List<BehaviourData>();

    /// <summary>
    /// Set by Initialize; CachingDotScreenPos hands it to each dot object when caching screen
    /// positions.
    /// </summary>
    [System.NonSerialized]
    public Camera sceneCamera;


    //기존 리스트로 되어있던 작업
    public Stack<Dot> lastReleasedDotStack = new Stack<Dot>();
    /// <summary>
    /// Shared timeline for load and undo animations. TweenDot, TweenLine, TweenScaleLine and the
    /// animated dot branches insert into it without creating it, so PrepareRefreshTweenWithUnlock
    /// must have run before any of them.
    /// </summary>
    protected Sequence refreshTweenSequence;

    //보상 스테이지 구분
    private bool isReceivedGiftLevel = false;

    /// <summary>
    /// Shown and slid to objGiftFinalPos by CoStartGiftBoxAct on gift levels; hidden on other
    /// levels and by ResetRewardBoxActionPos.
    /// </summary>
    public GameObject objRewardBox_Ani;

    public GameObject objGiftFinalPos;

    protected Sequence GiftBoxSequence;

    /// <summary>
    /// Raised by ProcessCheckingAnswer once solution.IsMatchAnswer reports that the board matches
    /// the answer.
    /// </summary>
    public EventCallbackManager.VoidDelegate handleOnClear;
    public EventCallbackManager.GenericDelegate<ActionType> handleOnStep;


    //드래그 판단 여부
    [NonSerialized]
    public bool isDraggingLine = false;

    //도트를 누르고 있는지 Point걸림을 위함
    [NonSerialized]
    public bool isPressingDot = false;

    /// <summary>
    /// RegisterEvent replaces its three pointer delegates with this class's handlers.
    /// </summary>
    [HeaderAttribute("EventTrigger")]
    public PuzzleEventTrigger eventTrigger;


    /// <summary>
    /// Dot that the view shows as an empty fixed dot. UpdateLastRelasedDot pushes the previous one
    /// onto lastReleasedDotStack, and UndoLastReleasedDot pops it back.
    /// </summary>
    public Dot lastReleasedDot;

    //UnDo 사용 시간
    private float fWaitTouchTime = 0;

    private float fDurationHintTime = 5;

    private Vector3 OriginPos = new Vector3();

    /// <summary>
    /// Wraps a single line in a new CommandData recorded as drawn.
    /// </summary>
    private CommandData GetDrawLineCmd(Line line)
    {
        CommandData cmd = new CommandData();
        cmd.AddDraw(line);
        return cmd;
    }

    /// <summary>
    /// Wraps a single line in a new CommandData recorded as cleared.
    /// </summary>
    private CommandData GetNoDrawLineCmd(Line line)
    {
        CommandData cmd = new CommandData();
        cmd.AddClear(line);
        return cmd;
    }

    /// <summary>
    /// Abandons the object of every line given and leaves the list itself unchanged.
    /// </summary>
    private void RemoveLineObject(List<Line> lineList)
    {
        for (int idx = 0; idx < lineList.Count; idx++)
        {
            Line line = lineList[idx];
            line.lineObject.Abandon(true);
        }
    }

    /// <summary>
    /// The hint handlers are added after the base handlers, so on a press OnPointerDown runs before
    /// HideHint, and on release OnPointerUp runs before ShowHintAgain.
    /// </summary>
    public void Initialize(Camera targetCam)
    {
        RegisterEvent(new PuzzleEventTrigger.EventTriggerDel[] {
            HideHint,
        }, null, new PuzzleEventTrigger.EventTriggerDel[] {
            ShowHintAgain,
        });

        this.sceneCamera = targetCam;
    }

    /// <summary>
    /// Any of the three arrays may be null; that event then keeps only the base handler.
    /// </summary>
    protected virtual void RegisterEvent(PuzzleEventTrigger.EventTriggerDel[] onPointerDownArray = null,
        PuzzleEventTrigger.EventTriggerDel[] onDragArray = null,
        PuzzleEventTrigger.EventTriggerDel[] onPointerUpArray = null)
    {
        // Plain assignment drops whatever was attached before, so calling RegisterEvent again does
        // not stack duplicate handlers.
        eventTrigger.onPointerDown = OnPointerDown;
        eventTrigger.onDrag = OnDrag;
        eventTrigger.onPointerUp = OnPointerUp;

        if (onPointerDownArray != null)
        {
            Array.ForEach(onPointerDownArray, (PuzzleEventTrigger.EventTriggerDel handler) => eventTrigger.onPointerDown += handler);
        }
        if (onDragArray != null)
        {
            Array.ForEach(onDragArray, (PuzzleEventTrigger.EventTriggerDel handler) => eventTrigger.onDrag += handler);
        }
        if (onPointerUpArray != null)
        {
            Array.ForEach(onPointerUpArray, (PuzzleEventTrigger.EventTriggerDel handler) => eventTrigger.onPointerUp += handler);
        }
    }

    /// <summary>
    /// 힌트 버튼 숨기는 메서드.
    /// </summary>
    /// <param name="eventData"></param>
    private void HideHint(PointerEventData eventData)
    {
        // Looked up on every press; without a PlaySceneHandler parent nothing happens.
        PlaySceneHandler playScene = this.GetComponentInParent<PlaySceneHandler>();
        if (playScene != null)
        {
            playScene.HideHint();
        }
    }

    /// <summary>
    /// 힌트 버튼 보이는 메서드.
    /// </summary>
    /// <param name="eventData"></param>
    private void ShowHintAgain(PointerEventData eventData)
    {
        PlaySceneHandler playScene = this.GetComponentInParent<PlaySceneHandler>();
        // Only brings the hint back while isEnabledClickHint is false.
        if ((playScene != null) && (playScene.isEnabledClickHint == false))
        {
            playScene.ShowHintAgain();
        }
    }

    //레벨 로드
    public virtual void LoadLevel(Data.Level level, bool animation = false)
    {
        // Undo history, the released-dot trail and the cursor are reset before the new level is
        // loaded, so nothing from the previous level carries over. The animation flag is not used
        // here; lines and animation come later in PostProcessOfLoadLevel.
        lastReleasedDot = null;
        lastReleasedDotStack.Clear();

        ClearCursor();

        //언두를 위한 리스트 리셋
        commandStack.Clear();
        behaviourList.Clear();

        board.LoadLevel(level);

        isReceivedGiftLevel = level.canBeReceivedGift;

        // Dot links are resolved before the solution is built, because the solution is loaded from
        // this board.
        this.board.FindDotLinkLine();
        this.solution.LoadLevelByBoard(board, level);

        //1.도트 오브젝트 생성
        CreateDotObject(this.board.dotArray);

        // Picks the board background from canBeReceivedGift, which was copied into
        // isReceivedGiftLevel just above.
        if (isReceivedGiftLevel == false)
        {
            objPlayBoardImage.GetComponent<Image>().sprite = this.BoardTex[1];
        }
        else
        {
            objPlayBoardImage.GetComponent<Image>().sprite = this.BoardTex[0];
        }

        //보드 UI의 사이즈를 조절.
        SetBoardUI(level);
    }

    /// <summary>
    /// 보드 UI의 Size를 조절하는 메서드.
    /// </summary>
    /// <param name="level"></param>
    protected virtual void SetBoardUI(Data.Level level) 
    {
        // Gives the board back a fixed size per dimension. Each height or width above 5 uses the
        // 5-cell size, and sizes 1 and 2 leave the value at 0. Example: a 4-high, 6-wide level
        // gets height 410 from the switch and width 500 from the first check, so sizeDelta becomes
        // (500, 410).
        float height = 0;
        float width = 0;

        if (level.height> 5)
            height = 510;

        if (level.width > 5)
            width = 500;

        switch (level.height)
        {
            case 5:
                height = 510;
                break;
            case 4:
                height = 410;
                break;
            case 3:
                height = 350;
                break;
        }

        switch (level.width)
        {
            case 5:
                width = 500;
                break;
            case 4:
                width = 400;
                break;
            case 3:
                width = 330;
                break;
        }

        rtfmBoardBack.sizeDelta = new Vector2(width, height);
    }

    //load 한 레벨의 경우 라인을 그림.
    public virtual void PostProcessOfLoadLevel(bool animation = false)
    {
        // When animating, the sequence is created first so that the dot and line steps below can
        // insert into it, and it is played only after all of them have added their tweens; its
        // completion unlocks the parent PlaySceneHandler.
        if (animation)
        {
            // 연출일 경우 트윈 시퀀스 생성.
            PrepareRefreshTweenWithUnlock();
        }
        // InitCreateDotAndLine sets up the fixed dots (and, when animating, their fade and
        // starting offset); UpdateActiveOfDot then colours them and adds the move back onto the
        // dot positions.
        InitCreateDotAndLine(this.board.allLineList, animation);

        CreateLineObject(this.board.allLineList, animation);

        UpdateActiveOfDot(animation);

        if (animation)
        {
            PlayRefreshTween();
        }


        // The gift box animation starts only on gift levels and not during a replay.
        if (isReceivedGiftLevel == true)
        {
            PlaySceneHandler playScene = this.GetComponentInParent<PlaySceneHandler>();
            if (playScene != null)
            {
                if (playScene.isReplay == false)
                {
                    // Started and stopped by name, so reloading a gift level while the box coroutine
                    // is pending stops the earlier run.
                    StopCoroutine("CoStartGiftBoxAct");
                    StartCoroutine("CoStartGiftBoxAct");
                }
            }
        }
        else
        {
            if (objRewardBox_Ani != null)
            {
                objRewardBox_Ani.SetActive(false);
            }
                
        }

        //선 굵기 세팅
        cursor.SetScreenScaleElement();
    }


 
    /// <summary>
    /// Remembers the box's current position and builds a 0.4 second tween that moves it to
    /// objGiftFinalPos. The sequence is only built here; CoStartGiftBoxAct plays it.
    /// </summary>
    void initsequence()
    {
        OriginPos = objRewardBox_Ani.transform.position;

        this.GiftBoxSequence = new Sequence(new SequenceParms());
        GiftBoxSequence.Insert(0, MyTween.To(objRewardBox_Ani.transform, 0.4f, new TweenParms()
               .Prop("position", objGiftFinalPos.transform.position)
               .OnComplete(() => {
               })
               ));
        Debug.Log("GiftBoxSequence!!! start!");
    }

    private IEnumerator CoStartGiftBoxAct()
    {
        // Timeline: wait 1 s, build the sequence, show the box, wait 0.66 s, then start the 0.4 s
        // move, so the box arrives about 2.06 s after the coroutine starts.
        yield return new WaitForSeconds(1.0f);

        initsequence();

        objRewardBox_Ani.SetActive(true);
        yield return new WaitForSeconds(0.66f);

        GiftBoxSequence.Play();
    }

    //Unlock은 이쪽 / 움직이는 건 리프레쉬 쪽 그래서 Lock관련은 없음
    private void PrepareRefreshTweenWithUnlock(System.Action callback = null)
    {
        // Kills any earlier refresh sequence before replacing it, so a new load or undo does not
        // keep running the old tweens.
        if (this.refreshTweenSequence != null)
        {
            MyTween.Kill(this.refreshTweenSequence);
        }
        // On completion this unlocks through the PlaySceneHandler parent first and then runs
        // callback; UndoWithoutAnimation uses callback to pass on its simulation index.
        this.refreshTweenSequence = new Sequence(new SequenceParms()
            .OnComplete(() =>
            {
                GetComponentInParent<PlaySceneHandler>().UnlockImpl();
                if (callback != null)
                {
                    callback();
                }
            }
        ));
    }

    private void PlayRefreshTween()
    {
        refreshTweenSequence.Play();
    }



    #region Cursor
    /// <summary>
    /// The pointer handlers and FindNearestDot measure against each dot object's
    /// cachedScreenSpacePos, which this asks every dot object to cache using sceneCamera.
    /// </summary>
    public void CachingDotScreenPos()
    {
        CBUtility.ForEach2D(this.board.dotArray, (Dot dot) =>
        {
            dot.dotObject.CachingScreenSpacePosition(sceneCamera);
        });
    }
    #endregion

   
    /// <summary>
    /// dotArray is indexed [y, x]: the first dimension is the number of rows and the second the
    /// number of columns.
    /// </summary>
    protected virtual void CreateDotObject(Dot[,] dotArray2d)
    {
        int height = dotArray2d.GetLength(0);
        int width = dotArray2d.GetLength(1);

        // Cells are 95 units square up to 5 per side; above that the side is shrunk so the row or
        // column still fits in 475. Example: 7 columns gives 475 / 7 ≈ 67.9 units per cell.
        float HeightSize = 95;
        if (height > 5) {
            HeightSize = 475f / height;
        }

        float WidthSize = 95;
        if (width > 5) {
            WidthSize = 475f / width;
        }

        this.grid.constraintCount = width;
        this.grid.cellSize = new Vector2(WidthSize, HeightSize);
        this.grid.spacing = Vector2.zero;

        if (this.fixedDotGrid != null)
        {
            this.fixedDotGrid.constraintCount = width;
            this.fixedDotGrid.cellSize = new Vector2(WidthSize, HeightSize);
            this.fixedDotGrid.spacing = Vector2.zero;
        }
        int nCounter = 0;
        // Dots are visited row by row, and each dot object's sibling index is set to the running
        // count (equal to yIdx * width + xIdx), so the grid lays them out in array order.
        for (int yIdx = 0; yIdx < height; yIdx++)
        {
            for (int xIdx = 0; xIdx < width; xIdx++)
            {
                //일반 선
                DotObject dotObject = DotObject.GetOrCreateItem(string.Format("DotObject[{0}] ( [{1},{2}] )", yIdx * width + xIdx, xIdx, yIdx), this.rtfmGrid);

                dotObject.TfmCached.SetSiblingIndex(nCounter);
                nCounter += 1;

                dotArray2d[yIdx, xIdx].dotObject = dotObject;
                dotObject.dot = dotArray2d[yIdx, xIdx];

                dotObject.ShowDot(isReceivedGiftLevel);

                //고정 선
                dotObject = DotObject.GetOrCreateItem(string.Format("DotObject[{0}]_cc ( [{1},{2}] )", yIdx * width + xIdx, xIdx, yIdx), this.rtfmFixedDotGrid);
                // Each dot gets a second object under the fixed-dot grid, named with a _cc suffix.
                // Both objects point back to the same Dot.
                dotArray2d[yIdx, xIdx].fixedDotObject = dotObject;
                dotObject.dot = dotArray2d[yIdx, xIdx];
                dotObject.ShowDot(isReceivedGiftLevel);
            }
        }
    }

    /// <summary>
    /// Every object gets the same name in one call, because the time is read once before the loop.
    /// Each object is placed at the midpoint of its two dots' world positions, rotated by
    /// CalculateLineAngle and stretched to CalculateLineLength, and Line and LineObject are linked
    /// both ways.
    /// </summary>
    protected void CreateLineObject(List<Line> lineList, bool animation = false)
    {
        DateTime now = DateTime.Now;
        for (int idx = 0; idx < lineList.Count; idx++)
        {
            Line line = lineList[idx];

            string name = string.Format("{0:00}:{1:00}:{2:00}", now.Hour, now.Minute, now.Second);
            LineObject lineObject = LineObject.GetOrCreateItem(string.Format("LineObject[{0}]",name), this.rtfmLineParent);
            lineObject.SetItemInfo(line.ColorIndex);

            SetLineObjectShape(lineObject);

            // Midpoint example: dots at world x 100 and 300 give posx 400, so the object sits at x
            // 200.
            float posx = line.dot2.dotObject.rtfmDot.position.x + (line.dot1.dotObject.rtfmDot.position.x);
            float posy = line.dot2.dotObject.rtfmDot.position.y + (line.dot1.dotObject.rtfmDot.position.y);

            Vector3 position = new Vector3((posx * 0.5f), (posy * 0.5f), 0);
            lineObject.TfmCached.position = position;

            line.lineObject = lineObject;
            lineObject.line = line;

            // Angle and length come from anchored positions, while the position above comes from
            // world positions.
            float angle = CalculateLineAngle(line);
            float distance = CalculateLineLength(line);
            lineObject.TfmCached.localRotation = Quaternion.Euler(0, 0, angle);
            lineObject.SetSizeDeltaX(distance);

            // Reads isHintAction from the parent PlaySceneHandler; hint actions place lines
            // without the grow tween.
            if (animation)
            {
                PlaySceneHandler playScene = this.GetComponentInParent<PlaySceneHandler>();
                if (playScene.isHintAction == false)
                {
                    TweenLine(lineObject, position);
                }
            }
        }
    }

    /// <summary>
    /// Same placement as CreateLineObject, but with minimap info, minimap shape and minimap width,
    /// and the tween runs whenever animation is set.
    /// </summary>
    protected void MinimapCreateLineObject(List<Line> lineList, bool animation = false) {
        DateTime now = DateTime.Now;
        for (int idx = 0; idx < lineList.Count; idx++) {
            Line line = lineList[idx];

            string name = string.Format("{0:00}:{1:00}:{2:00}", now.Hour, now.Minute, now.Second);
            LineObject lineObject = LineObject.GetOrCreateItem(string.Format("LineObject[{0}]", name), this.rtfmLineParent);
            lineObject.SetminimapItemInfo(line.ColorIndex);

            SetLineMinimapObjectShape(lineObject);

            float posx = line.dot2.dotObject.rtfmDot.position.x + (line.dot1.dotObject.rtfmDot.position.x);
            float posy = line.dot2.dotObject.rtfmDot.position.y + (line.dot1.dotObject.rtfmDot.position.y);

            Vector3 position = new Vector3((posx * 0.5f), (posy * 0.5f), 0);
            lineObject.TfmCached.position = position;

            line.lineObject = lineObject;
            lineObject.line = line;

            float angle = CalculateLineAngle(line);
            float distance = CalculateLineLength(line);
            lineObject.TfmCached.localRotation = Quaternion.Euler(0, 0, angle);
            lineObject.SetMinimapSizeDeltaX(distance);
            if (animation) {
                TweenLine(lineObject, position);
            }
        }
    }

    /// <summary>
    /// Only fixed dot objects are reset to empty and hidden; dotObject and the lines are left as
    /// they are.
    /// </summary>
    public void AllClearDot()
    {
        CBUtility.ForEach2D(this.board.dotArray, (Dot dot) =>
        {
            if (dot.fixedDotObject != null)
            {
                dot.fixedDotObject.ShowEmptyDot();
                dot.fixedDotObject.Hide();
            }
        });
    }

    /// <summary>
    /// Dots are marked as linked using board.allLineList. A dot matching lastReleasedDot by x and y
    /// shows an empty fixed dot, a linked dot shows a coloured fixed dot, and every other dot has
    /// both objects hidden.
    /// </summary>
    private void InitCreateDotAndLine(List<Line> lineList, bool animation = false)
    {
        //라인의 맵을 위한 딕셔너리 생성.
        Dictionary<Dot, bool> map = new Dictionary<Dot, bool>();

        //모든 라인 리스트를 돌면서 현재 도트가 해당 라인과 연결 되었음을 표기.
        for (int idx = 0; idx < board.allLineList.Count; idx++)
        {
            // Each endpoint is added once even when it belongs to several lines.
            Line line = board.allLineList[idx];
            if (map.ContainsKey(line.dot1) == false)
            {
                map.Add(line.dot1, true);
            }
            if (map.ContainsKey(line.dot2) == false)
            {
                map.Add(line.dot2, true);
            }
        }

        //보드 리스트를 돌면서 라인에 연결되어 있는 도트는 하얀색 도트로 채우기
        CBUtility.ForEach2D(this.board.dotArray, (Dot dot) =>
        {
            bool isLinked = map.ContainsKey(dot);

            // Comparing x and y, not references, lets the released dot match the Dot instance at
            // the same cell.
            if ((lastReleasedDot != null) && (dot.x == lastReleasedDot.x) && (dot.y == lastReleasedDot.y))
            {
                dot.dotObject.Hide();
                if (dot.fixedDotObject != null)
                {
                    dot.fixedDotObject.ShowEmptyDot();
                }
            }
            else if (isLinked)
            {
                dot.dotObject.Hide();
                if (dot.fixedDotObject != null)
                {
                    //색칠을 할 라인의 인덱스를 구해오기 위한 예외처리.
                    int colorIndex = 0;
                    // Colour index 0 is used when the dot has no entry in connectedLineList.
                    if (dot.connectedLineList.Count > 0)
                    {
                        colorIndex = dot.connectedLineList[0].ColorIndex;
                    }

                    //일단 하얀색 도트오브젝트를 보여주고.
                    dot.fixedDotObject.ShowFixedDot(colorIndex);
                    //라인에 맞게 이동해줌
                    dot.dotObject.Hide();
                    // The fixed dot fades in, and a 0.01 s tween at time 0 moves it to local
                    // position (10,10). UpdateActiveOfDot's 0.5 s tween, starting at 0.1 s, then
                    // carries it onto the dot's own position.
                    if (animation)
                    {
                        Image sprDot = dot.fixedDotObject.objFixed.GetComponent<Image>();

                        TweenDot(sprDot);

                        Vector3 InitPos = new Vector3(10, 10, 0);
                        refreshTweenSequence.Insert(0f, MyTween.To(dot.fixedDotObject.gameObject.transform, 0.01f, new TweenParms()
                            .Prop("localPosition", InitPos)
                                .OnComplete(() =>
                                {
                                })
                            ));

                        refreshTweenSequence.Play();
                    }
                }
            }
            else
            {
                // Dots on no line show neither object.
                if (dot.fixedDotObject != null)
                {
                    dot.fixedDotObject.Hide();
                }
                dot.dotObject.Hide();
            }
        });
    }

    /// <summary>
    /// Collapses a line object's scale to zero; TweenScaleLine is the tween that grows it back to
    /// 1.
    /// </summary>
    protected void TweeninitScaleLine(LineObject lineObject)
    {
        lineObject.gameObject.transform.localScale = new Vector3(0,0,0);
    }

    /// <summary>
    /// Virtual hook that chooses the minimap line look.
    /// </summary>
    protected virtual void SetLineMinimapObjectShape(LineObject lineObject) {
        lineObject.ShowMinimapLine();
    }

    /// <summary>
    /// Virtual hook that chooses the board line look; subclasses can override it.
    /// </summary>
    protected virtual void SetLineObjectShape(LineObject lineObject)
    {
        lineObject.ShowTiledLine();
    }

    /// <summary>
    /// The first loop gives both endpoints the colour of each line in list order, so a dot shared
    /// by several lines ends with the colour of the last one. The per-dot pass then shows a linked
    /// dot's dotObject and, when animating, slides its fixed dot onto it. Unlinked dots show only
    /// dotObject.
    /// </summary>
    protected virtual void UpdateActiveOfDot(bool animation = false)
    {
        //라인의 맵을 위한 딕셔너리 생성.
        Dictionary<Dot, bool> map = new Dictionary<Dot, bool>();
        //모든 라인 리스트를 돌면서 현재 도트가 해당 라인과 연결 되었음을 표기.
        for (int idx = 0; idx < board.allLineList.Count; idx++)
        {
            Line line = board.allLineList[idx];
            if (map.ContainsKey(line.dot1) == false)
            {
                map.Add(line.dot1, true);
            }
            if (map.ContainsKey(line.dot2) == false)
            {
                map.Add(line.dot2, true);
            }

            // The endpoints' fixedDotObject must exist here; unlike the pass below, this loop does
            // not check it for null.
            line.dot1.fixedDotObject.ShowFixedDot(line.ColorIndex);
            line.dot2.fixedDotObject.ShowFixedDot(line.ColorIndex);
        }

        //보드 리스트를 돌면서 라인에 연결되어 있는 도트는 숨김 . 그리고 선을 긋고 남은 도트는 하얀색으로 보여줌 .
        CBUtility.ForEach2D(this.board.dotArray, (Dot dot) =>
        {
            bool isLinked = map.ContainsKey(dot);
            // The released dot had its colour set by the loop above, and that is replaced here by
            // an empty fixed dot.
            if ((lastReleasedDot != null) && (dot.x == lastReleasedDot.x) && (dot.y == lastReleasedDot.y))
            {
                dot.dotObject.Hide();
                if (dot.fixedDotObject != null)
                {
                    dot.fixedDotObject.ShowEmptyDot();
                }
            }
            else if (isLinked)
            {
                // Hidden and then shown again a few lines below through ShowDot, so a linked dot
                // ends up visible.
                dot.dotObject.Hide();

                if (dot.fixedDotObject != null)
                {
                    //색칠을 할 라인의 인덱스를 구해오기 위한 예외처리.
                    int colorIndex = 0;
                    if (dot.connectedLineList.Count > 0)
                    {
                        colorIndex = dot.connectedLineList[0].ColorIndex;
                    }

                    //일단 하얀색 도트오브젝트를 보여주고.
                    dot.dotObject.ShowDot(isReceivedGiftLevel);
                    //라인에 맞게 이동해줌
                    if (animation)
                    {
                        Image sprDot = dot.fixedDotObject.objFixed.GetComponent<Image>();

                        TweenDot(sprDot);

                        // The destination is dotObject's local position. The fixed dot is a child
                        // of a different grid, so this relies on both grids laying out their cells
                        // identically.
                        Vector3 destination = dot.dotObject.gameObject.transform.localPosition;
                        refreshTweenSequence.Insert(0.1f, MyTween.To(dot.fixedDotObject.gameObject.transform, 0.5f, new TweenParms()
                            .Prop("localPosition", destination)
                                .OnComplete(() =>
                                {

                                })
                            ));

                        refreshTweenSequence.Play();
                    }
                }
            }
            else
            {
                // Unlinked dots show only the plain dot, in the gift or normal style.
                if (dot.fixedDotObject != null)
                {
                    dot.fixedDotObject.Hide();
                }
                dot.dotObject.ShowDot(isReceivedGiftLevel);
            }
        });
    }


    #region 유틸펑션
    /// <summary>
    /// Returns the line's rotation in degrees, from 0 to 180. Dots in the same grid row return 0
    /// straight away; this also covers equal y, where both ternaries would pick dot2.
    /// </summary>
    public float CalculateLineAngle(Line line)
    {
        Dot min = line.dot1.y < line.dot2.y ? line.dot1 : line.dot2;
        Dot max = line.dot1.y > line.dot2.y ? line.dot1 : line.dot2;

        if (line.dot1.y == line.dot2.y)
        {
            return 0f;
        }


        return CalculateLineAngle(min, max);
    }

    public float CalculateLineAngle(Dot min, Dot max)
    {
        return CalculateLineAngle(min.dotObject.RtfmCached.anchoredPosition.x, min.dotObject.RtfmCached.anchoredPosition.y, max.dotObject.RtfmCached.anchoredPosition.x, max.dotObject.RtfmCached.anchoredPosition.y);
    }

    /// <summary>
    /// Vector2.Angle is unsigned, so the direction is first turned so that y is not negative,
    /// making the result the counterclockwise angle from +x. Example: a delta of (-100, -100)
    /// becomes (100, 100) and gives 45; a delta of (100, -100) becomes (-100, 100) and gives 135,
    /// where the unflipped vector would also give 45.
    /// </summary>
    public float CalculateLineAngle(float point1x, float point1y, float point2x, float point2y)
    {
        Vector2 tempVec = new Vector2(point2x - point1x, point2y - point1y);

        if (tempVec.y < 0)
        {
            tempVec *= -1;
        }

        return Vector2.Angle(new Vector2(1, 0), tempVec);
    }

    public float CalculateLineLength(Line line)
    {
        return CalculateLineLength(line.dot1, line.dot2);
    }

    public float CalculateLineLength(Dot dot1, Dot dot2)
    {
        return CalculateLineLength(
            dot1.dotObject.RtfmCached.anchoredPosition.x,
            dot1.dotObject.RtfmCached.anchoredPosition.y,
            dot2.dotObject.RtfmCached.anchoredPosition.x,
            dot2.dotObject.RtfmCached.anchoredPosition.y);
    }

    /// <summary>
    /// Euclidean distance. Example: (0,0) to (300,400) gives sqrt(90000 + 160000) = 500.
    /// </summary>
    public float CalculateLineLength(float pos1x, float pos1y, float pos2x, float pos2y)
    {
        float subx = pos2x - pos1x;
        float suby = pos2y - pos1y;

        float squaredSum = subx * subx + suby * suby;

        return Mathf.Sqrt(squaredSum);
    }
    #endregion

    /// <summary>
    /// Stops the undo effect and any pending undo coroutine, ends a drag, empties both undo lists,
    /// then destroys the board and resets the solution.
    /// </summary>
    public virtual void ProcessLeaveOrClear()
    {
        StopFocusingReleasedDot();
        //터치건식되어있으면 정리
        ClearCursor();

        //커맨드 정리해주기
        commandStack.Clear();

        behaviourList.Clear();
        //테이블 정리
        board.Destroy();
        //서치 솔루션 정리
        solution.Reset();
    }

    /// <summary>
    /// Undoes one command at a time, newest first, and after each one asks solution.Simulation
    /// about the board. It stops at the first state for which Simulation returns true, clears all
    /// undo state there and rebuilds lines and dots with animation. If no state succeeds, every
    /// command has been popped and only a log is written.
    /// </summary>
    public void UndoWithoutAnimation(System.Action updateButtonCallback, System.Action<int> fingerPointerCallback)
    {
        if (this.commandStack.Count < 1)
        {
            Debugger.Log("Undo.commandStack.Count : 0" );
            return;
        }

        int nLoopCounter = 0;

        List<Line> lstRemovedListAtTheTime = new List<Line>();

        while(commandStack.Count > 0)
        {
            nLoopCounter += 1;

            CommandData cmd = this.commandStack.Pop();

            // Expects one behaviour entry per command; RemoveAt(-1) on an empty behaviourList
            // throws.
            behaviourList.RemoveAt(behaviourList.Count - 1);

            // Lines created by this command are removed from the board using Line.Equals, and
            // their objects are abandoned.
            for(int nCreated = 0; nCreated < cmd.createdListAtThisTime.Count; nCreated++)
            {
                Line disposedLine = cmd.createdListAtThisTime[nCreated];
                Line result = board.allLineList.Find((Line line) => line.Equals(disposedLine));
                if (result != null)
                {
                    if (result.lineObject != null)
                    {
                        //원쇼트 오브젝트풀 자원 관리 해줌
                        result.lineObject.Abandon(true);
                    }
                    board.allLineList.Remove(result);
                }
            }

            List<Line> lstRemovedListAtThisTime = new List<Line>(cmd.removedListAtThisTime);
            board.allLineList.AddRange(lstRemovedListAtThisTime);

            // All line objects are abandoned, because on success CreateLineObject rebuilds an
            // object for every line in board.allLineList.
            board.allLineList.ForEach(delegate(Line line)
            {
                if (line.lineObject != null)
                {
                    //원쇼트 오브젝트풀 자원 관리 해줌
                    line.lineObject.Abandon(true);
                }
            });

            lstRemovedListAtTheTime.AddRange(lstRemovedListAtThisTime);
        
            int nIndex;
            // nIndex from this call is what fingerPointerCallback receives after the refresh
            // animation ends.
            bool bSuccess = this.solution.Simulation(board, out nIndex, false);

            if (bSuccess)
            {
                Debugger.Log("UndoWithoutAnimation.Success : " + nLoopCounter + "," + nIndex);

                //Undo가 성공할 때마다 last 도트 초기화
                lastReleasedDot = null;
                lastReleasedDotStack.Clear();

                ClearCursor();
                this.commandStack.Clear();
                this.behaviourList.Clear();

                if (updateButtonCallback != null)
                {
                    updateButtonCallback();
                }
                
                // The callback runs only when the refresh sequence completes, after UnlockImpl.
                PrepareRefreshTweenWithUnlock(() => 
                {
                    if (fingerPointerCallback != null)
                    {
                        fingerPointerCallback(nIndex);
                    }
                });

                {               
                    this.CreateLineObject(this.board.allLineList, true);
                    this.UpdateActiveOfDot(true);
                    PlayRefreshTween();
                }

                return;
            }
        }

        Debugger.Log("UndoWithoutDirecting.Fail");
    }
    #region Tweens

    /// <summary>
    /// Makes the image fully transparent now and adds a 0.3 s fade back to alpha 1 at time 0 of the
    /// refresh sequence, keeping the RGB values.
    /// </summary>
    protected void TweenDot(Image sprDot)
    {
        Color initColor = sprDot.color;
        Color endColor = sprDot.color;

        initColor.a = 0f;
        endColor.a = 1f;

        sprDot.color = initColor;

        refreshTweenSequence.Insert(0, MyTween.To(sprDot, 0.3f, new TweenParms()
            .Prop("color", endColor)
            ));
    }

    /// <summary>
    /// Re-applies position, rotation and width to every existing line object and queues the grow
    /// tween for each. The tweens are only inserted, so refreshTweenSequence must exist and be
    /// played elsewhere.
    /// </summary>
    public void SetOnlyLineSize()
    {
        LineObject lineObj = new LineObject();
        for (int idx = 0; idx < this.board.allLineList.Count; idx++)
        {

            Line line = this.board.allLineList[idx];
            lineObj = line.lineObject;

            float posx = line.dot2.dotObject.rtfmDot.position.x + (line.dot1.dotObject.rtfmDot.position.x);
            float posy = line.dot2.dotObject.rtfmDot.position.y + (line.dot1.dotObject.rtfmDot.position.y);

            Vector3 position = new Vector3((posx * 0.5f), (posy * 0.5f), 0);
            line.lineObject.TfmCached.position = position;

            line.lineObject = lineObj;
            lineObj.line = line;

            float angle = CalculateLineAngle(line);
            float distance = CalculateLineLength(line);
            lineObj.TfmCached.localRotation = Quaternion.Euler(0, 0, angle);
            lineObj.SetSizeDeltaX(distance);

            TweenLine(lineObj, position);
        }
    }

    /// <summary>
    /// Adds a 0.5 s tween back to scale (1,1,1), starting at 0.1 s of the refresh sequence.
    /// </summary>
    protected void TweenScaleLine(LineObject lineObject, Vector3 destination)
    {
        Vector3 Curlocalscale = new Vector3(1, 1, 1);

        refreshTweenSequence.Insert(0.1f, MyTween.To(lineObject.gameObject.transform, 0.5f, new TweenParms()
 .Prop("localScale", Curlocalscale)
 .OnComplete(() =>
 {
     UnityEngine.Debug.Log("scale : ok");
 })
 ));
    }

    /// <summary>
    /// Makes each part of the line grow from one end. The pivot x is set at random to 0 or 1 (the
    /// int overload of Random.Range excludes 2) while the position stays the same. The width is
    /// then set to 0 and tweened back to its original value over 0.4 s, starting at 0.35 s.
    /// </summary>
    protected void TweenLine(LineObject lineObject, Vector3 destination)
    {
        CBUtility.SafeArrayForEach(lineObject.RtfmItemArray, (RectTransform rtfm) =>
        {
            Vector2 pivot = rtfm.pivot;
            pivot.x = UnityEngine.Random.Range(0, 2);
            CBUtility.SetPivotWithoutChangingPosition(rtfm, pivot);

            //X 원래대로 돌려놓고
            pivot.x = 0.5f;
            Vector2 size = rtfm.sizeDelta;
            rtfm.sizeDelta = CBUtility.SetX(size, 0f);
            
            // On completion the pivot returns to the centre (pivot.x was set to 0.5 just above),
            // again keeping the position, so later placement at the midpoint still lines up.
            refreshTweenSequence.Insert(0.35f, MyTween.To(rtfm, 0.4f, new TweenParms()
                .Prop("sizeDelta", size)
                .OnComplete(() =>
                {
                    CBUtility.SetPivotWithoutChangingPosition(rtfm, pivot);
                })
                ));
        }
        );
    }
    #endregion

    #region TouchScale

    /// <summary>
    /// Pickdot is set by OnPointerDown and read by OnDrag and OnPointerUp; it stays set after
    /// release.
    /// </summary>
    private Dot Pickdot;           //Drag Start 엽력 도트
    private Dot ReversePickDot;     //DotMov 시 되돌릴 도트

    private bool isPickDotMov = false;     //DotMov 판단 여부
    private int Pickdot_X = 0, Pickdot_Y = 0;   //DotMov시, 힌트 체크를 위한 Dot Idx

    /// <summary>
    /// Drop target found by the last OnDrag or OnPointerUp scan; it keeps its old value when a scan
    /// finds nothing.
    /// </summary>
    private Dot FixedMovDot;

    /// <summary>
    /// Euclidean distance between two points, used for screen-space picking.
    /// </summary>
    public static float CalcDistanceForCursor(Vector2 pos1, Vector2 pos2)
    {
        return Mathf.Sqrt((pos2.x - pos1.x) * (pos2.x - pos1.x) + (pos2.y - pos1.y) * (pos2.y - pos1.y));
    }

    /// <summary>
    /// The Dot overloads measure in grid cells (x, y), not in screen space.
    /// </summary>
    public static float CalcDistanceForCursor(Dot dot1, Dot dot2)
    {
        Vector2 firstPos = new Vector2(dot1.x, dot1.y);
        Vector2 secondPos = new Vector2(dot2.x, dot2.y);

        return CalcDistanceForCursor(firstPos, secondPos);
    }

    public static float CalcDistanceForCursor(Dot dot, Vector2 point)
    {
        Vector2 dotPos = new Vector2(dot.x, dot.y);

        return CalcDistanceForCursor(dotPos, point);
    }

    /// <summary>
    /// Distance from a screen point to the segment between the two dots' cached screen positions,
    /// or float.MaxValue when the point projects beyond either end.
    /// </summary>
    public static float CalcDistanceForCursor(Line line, Vector2 point)
    {
        Vector2 dot1Pos = line.dot1.dotObject.cachedScreenSpacePos;
        Vector2 dot2Pos = line.dot2.dotObject.cachedScreenSpacePos;
        Vector2 point0Pos = point;

        float lenLine1 = CalcDistanceForCursor(dot2Pos, dot1Pos);

        // A segment of near-zero length falls back to the distance to dot1.
        if (Mathf.Abs(lenLine1) < 0.0001f)
        {
            // Singularity
            return CalcDistanceForCursor(dot1Pos, point0Pos);
        }

        // projection is the point projected onto the line, measured from dot1. Outside 0..length
        // the point is beyond an end and returns MaxValue, so only perpendicular hits count.
        float projection = (point0Pos.x - dot1Pos.x) * (dot2Pos.x - dot1Pos.x) + (point0Pos.y - dot1Pos.y) * (dot2Pos.y - dot1Pos.y);
        projection /= lenLine1;

        if (projection < 0)
        {
            return float.MaxValue;
        }
        if (projection > lenLine1)
        {
            return float.MaxValue;
        }

        // The 2D cross product divided by the length gives the perpendicular distance. Example:
        // dots (0,0) and (100,0) with point (50,20) give a projection of 50, inside the segment,
        // and a cross product of 2000, so the distance is 2000 / 100 = 20.
        float cross = -1 * (point0Pos.x - dot1Pos.x) * (dot2Pos.y - dot1Pos.y) + (point0Pos.y - dot1Pos.y) * (dot2Pos.x - dot1Pos.x);
        return Mathf.Abs(cross / lenLine1);
    }

    /// <summary>
    /// Returns the dot whose cached screen position is closest to pos and strictly within
    /// limitDist, skipping dots that don't allow being a cursor target. Returns null when none
    /// qualifies; pos loses its z when compared as a Vector2.
    /// </summary>
    public static Dot FindNearestDot(Board board, Vector3 pos, float limitDist = 100.0f)
    {
        float current;
        float min = float.MaxValue;
        Dot nearest = null;

        CBUtility.ForEach2D(board.dotArray, (Dot dot) =>
        {
            if (!dot.dotObject.allowSearchCursorTarget)
            {
                return;
            }

            // min is lowered here, so this search keeps the true nearest dot, unlike the pointer
            // handlers' scans.
            current = Vector2.Distance(dot.dotObject.cachedScreenSpacePos, pos);
            if (current < min && current < limitDist)
            {
                min = current;
                nearest = dot;
            }
        });

        return nearest;
    }

    /// <summary>
    /// Grid distance from the line's midpoint to the target dot. Example: a line (0,0)-(2,0) and a
    /// dot at (1,2) give midpoint (1,0) and distance 2.
    /// </summary>
    public static float CalcMoveDistance(Line from, Dot to)
    {
        Dot start = from.dot1;
        Dot end = from.dot2;

        Vector2 middleOfStartAndEnd = new Vector2((start.x + end.x) * 0.5f, (start.y + end.y) * 0.5f);
        Vector2 destination = new Vector2(to.x, to.y);

        return Vector2.Distance(middleOfStartAndEnd, destination);
    }

    /// <summary>
    /// Triangle area by the shoelace formula in grid units; it is 0 when the dot lies on the line's
    /// extension. Example: (0,0), (2,0), (1,2) gives 4 - 0 = 4, so the area is 2.
    /// </summary>
    public static float CalcMoveArea(Line from, Dot to)
    {
        float x0 = from.dot1.x;
        float x1 = from.dot2.x;
        float x2 = to.x;

        float y0 = from.dot1.y;
        float y1 = from.dot2.y;
        float y2 = to.y;

        float result = x0 * y1 + x1 * y2 + x2 * y0;
        result -= x0 * y2 + x2 * y1 + x1 * y0;

        return 0.5f * Mathf.Abs(result);
    }

    /// <summary>
    /// Fetched from UGUIResourceLinker on every access, with rtfmFixedDotGrid passed as the parent.
    /// </summary>
    public virtual GameObject UndoEffect
    {
        get
        {
            return SingletonMonoBehaviour<UGUIResourceLinker>.Instance.GetUndoEffect(this.rtfmFixedDotGrid);
        }
    }

    /// <summary>
    /// Calls UndoEffect again on each access.
    /// </summary>
    public Animator UndoAnimator
    {
        get
        {
            return UndoEffect.GetComponent<Animator>();
        }
    }

    public delegate void PointerEventDataDel(PointerEventData eventData);

    /// <summary>
    /// Starts a dot drag. ClearCursor first resets isDraggingLine, so if no dot is within limit,
    /// the drag and release handlers skip their work for this touch. The press sound plays either
    /// way.
    /// </summary>
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        ClearCursor();

        float min = float.MaxValue;

        Vector3 pos = eventData.position;
        Line pickLine = null;

        // Pick radius in screen units, the product of two PlayScene constants.
        float limit = Constants.PlayScene.PUZZLE_METER * Constants.PlayScene.PICK_DIST_MAX;

        
        CBUtility.ForEach2D(this.board.dotArray, (Dot dot) =>
        {
            float dist = CalcDistanceForCursor(dot.dotObject.cachedScreenSpacePos, pos);
            // min is never lowered, so each dot within limit replaces the previous pick and the
            // last one in ForEach2D order wins. dist > 0 excludes a touch exactly on a dot's
            // cached position.
            if (dist > 0 && dist < min && dist < limit)
            {
                //Pick Dot Value Setting
                isDraggingLine = true;
                isPickDotMov = true;

                Pickdot = dot;
                Pickdot_X = Pickdot.y;
                Pickdot_Y = Pickdot.x;
                ReversePickDot = this.board.dotArray[dot.x, dot.y];
            }
        });

        // Time of the latest press or completed release.
        fWaitTouchTime = Time.time;
        BMSoundHelper.Play("4_line_lengthen", false, 1);
    }

    /// <summary>
    /// Runs only while a press picked a dot and no dot press is active, and only when the picked
    /// dot has connected lines. It moves the cursor mark and shadow with the finger and shows mark
    /// style 2 or 1, depending on whether the dot under the finger is already on a line.
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (isPickDotMov == false || isDraggingLine == false)
            return;

        if (isPressingDot == true)
            return;

        if (Pickdot.connectedLineList.Count < 1)
            return;

        cursor.UsedDotMarkPosMov(eventData.position); //Used Dot Mark Mov

        // Pickdot's y and x are passed as the X and Y arguments, in that order.
        UpdateDotMove(eventData, Pickdot, Pickdot.y, Pickdot.x);

        float min = float.MaxValue;
        float limit = Constants.PlayScene.PUZZLE_METER * Constants.PlayScene.PICK_DIST_MAX;
        Vector3 pos = eventData.position;
        bool isfindMovDot = false;

        // Like OnPointerDown, this keeps the last dot within limit other than Pickdot;
        // allowSearchCursorTarget is not checked in this scan.
        CBUtility.ForEach2D(this.board.dotArray, (Dot dot) =>
        {
            float dist = CalcDistanceForCursor(dot.dotObject.cachedScreenSpacePos, pos);
            if (dist > 0 && dist < min && dist < limit)
            {
                if (Pickdot != dot)
                {
                    FixedMovDot = dot;
                    isfindMovDot = true;
                }
            }
        });

        // A target counts as taken when it is an endpoint of any line on the board.
        bool bmatching = false;
        if (isfindMovDot == true)
        {
            for (int i = 0; i < board.allLineList.Count; i++)
            {
                if (board.allLineList[i].dot1.Equals(FixedMovDot) == true)
                {
                    bmatching = true;
                    break;
                }
                else if (board.allLineList[i].dot2.Equals(FixedMovDot) == true)
                {
                    bmatching = true;
                    break;
                }
            }
        }

        if (bmatching == true)     //기존 선 인식 
        {
            //Used Dot Mark Visible
            cursor.UsedDotMarkDiaplay(2);
        }
        else  //존재하지 않는 선 인식 
        {
            cursor.UsedDotMarkDiaplay(1);
        }
    }

    /// <summary>
    /// Ends a drag. With no drag active it only stops the undo effect. Otherwise it finds a drop
    /// dot. With no drop dot the picked dot is restored. A drop on a dot already on a line changes
    /// nothing on the board. Any other drop becomes a board step. Then the answer is checked, hint
    /// progress is updated and the one-step event is raised.
    /// </summary>
    public virtual void OnPointerUp(PointerEventData eventData)
    {
        isPressingDot = false;
        isPickDotMov = false;

        // Presses that never picked a dot end here, which also cancels a pending
        // CoUnDoLastReleasedDot.
        if (!isDraggingLine) {
            StopFocusingReleasedDot();
            return;
        }

        isDraggingLine = false;

        float min = float.MaxValue;
        float limit = Constants.PlayScene.PUZZLE_METER * Constants.PlayScene.PICK_DIST_MAX;

        Vector3 pos = eventData.position;
        bool isFindDot = false;
        CBUtility.ForEach2D(this.board.dotArray, (Dot dot) =>
        {
            float dist = CalcDistanceForCursor(dot.dotObject.cachedScreenSpacePos, pos);
            // Every targetable dot within the limit raises the move counters, so one release near
            // several dots can count more than one move. FixedMovDot ends as the last match in array
            // order.
            if (dist > 0 && dist < min && dist < limit && dot.dotObject.allowSearchCursorTarget)
            {
                isFindDot = true;

                FixedMovDot = dot;

                PlaySceneHandler playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
                if (playScene != null)
                {
                    playScene.CurPlayMoveTotalCnt++;
                    playScene.CurPlayerMoveNeedHintCnt++;
                }
            }
        });


        bool isFixedDotMov = false;
        // No drop dot in reach: the picked dot's fixed object is shown again if the cursor had
        // taken its place, and every line is made visible.
        if (isFindDot == false)
        {
            Debug.Log("Reverse Dot pos! :" + Pickdot);

            if (this.cursor.cursorDot.ActiveObject == true)
            {
                Pickdot.fixedDotObject.objFixed.SetActive(true);
            }

            ClearCursor();
            board.VisibleAllLineList();
        }
        else//Fixed Dot Mov Judgment
        {
            // The same restore runs before deciding whether the drop is valid.
            if (this.cursor.cursorDot.ActiveObject == true)
            {
                Pickdot.fixedDotObject.objFixed.SetActive(true);
            }

            ClearCursor();

            bool bmatching = false;

            for (int i = 0; i < board.allLineList.Count; i++)
            {
                if (board.allLineList[i].dot1.Equals(FixedMovDot) == true)
                {
                    bmatching = true;
                    break;
                }
                else if (board.allLineList[i].dot2.Equals(FixedMovDot) == true)
                {
                    bmatching = true;
                    break;
                }
            }

            // Dropping onto a dot already on a line makes no step; outside tutorial 05 the hint
            // step is reset.
            if (bmatching == true)     //기존 선 인식 
            {
                board.VisibleAllLineList();

                PlaySceneHandler PlayScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
                if (PlayScene != null && PlayScene.isTutorial05Press == false)
                {
                    PlayScene.InitCurrentUseHintStep();
                }
            }
            else  //존재하지 않는 선 인식 
            {
                // Only this branch changes the board, so only a real move takes part in the hint
                // bookkeeping below.
                isFixedDotMov = true;
                board.NewStep(FixedMovDot, Pickdot);
            }
        }

        cursor.UsedDotMarkDiaplay(0);  //Used Dot Mark Disable


        // Runs on every drag release, even when no step was made; its return value is not used.
        ProcessCheckingAnswer();

        if (isFixedDotMov == true)
        {
            isFixedDotMov = false;
            #region Hint
            int nCurrentHintStep = 0;
            int nCurrentUsedHint = 0;
            PlaySceneHandler playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
            if (playScene == null)
            {
                nCurrentHintStep = 0;
                nCurrentUsedHint = 0;
            }
            else
            {
                nCurrentHintStep = playScene.GetCurrentHintStep();
                nCurrentUsedHint = playScene.CurrentUsedHint;

                // A positive hint step means a hint is in progress. A move matching the current
                // hint either finishes it (step 1: count it and reset) or moves to the next hint
                // (lower the step, raise CurrentUsedHint and show that hint). A move that doesn't
                // match resets the hint, or refreshes the tutorial during tutorial 05.
                if (nCurrentHintStep > 0)
                {
                    if (playScene.isMatchHintAndDot(nCurrentUsedHint, Pickdot, FixedMovDot) == true)
                    {
                        if (nCurrentHintStep == 1)
                        {
                            playScene.TotalUsedHintCnt++;
                            playScene.InitCurrentUseHintStep();

                        }
                        else
                        {
                            playScene.SubCurrentUseHintStep();
                            playScene.CurrentUsedHint++;
                            playScene.TotalUsedHintCnt++;
                            playScene.NewProcessUseHint(true, playScene.CurrentUsedHint);
                        }
                    }
                    else
                    {
                        if (playScene.isTutorial05Press == false)
                        {
                            playScene.InitCurrentUseHintStep();
                        }
                        else
                        {
                            playScene.ReFreshTutorial();
                        }
                    }
                }
                else
                {
                    if (playScene.isTutorial05Press == false)
                    {
                        playScene.InitCurrentUseHintStep();
                    }
                }

                
            }
            #endregion
        }

        // Records the release time and notifies listeners that one action is finished, whether or
        // not the board changed.
        fWaitTouchTime = Time.time;
        // 게임 내 하나의 액션이 완료됨을 알림.
        SingletonMonoBehaviour<EventCallbackManager>.Instance.DoPuzzleOneStepEvent();
    }

    /// <summary>
    /// Starts an endless yoyo pulse on the hint button, from its current scale to 1.1 times that
    /// scale every 0.5 s. The sequence is stored on the play scene as BtnHint_seq.
    /// </summary>
    public void BtnScaleLoop(GameObject go)
    {
        // The sequence's id is the object's name, so this call can act on a pulse started earlier
        // for the same button before localScale is read.
        MyTween.Complete(go.name);

        Vector3 originLocalScale = go.transform.localScale;

        PlaySceneHandler playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();

        playScene.BtnHint_seq = new Sequence(new SequenceParms().Id(go.name));
        playScene.BtnHint_seq.Append(MyTween.To(go.transform, 0.5f, "localScale", originLocalScale * 1.1f));
        playScene.BtnHint_seq.loopType = LoopType.Yoyo;
        playScene.BtnHint_seq.loops = -1;
        playScene.BtnHint_seq.Play();
    }

    /// <summary>
    /// Polls the play scene every frame. Once CurPlayerMoveNeedHintCnt reaches 15 (OnPointerUp
    /// raises it), the hint button starts pulsing.
    /// </summary>
    public void Update()
    {
        PlaySceneHandler playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
        if (playScene != null)
        {
            // isWaitHintDisplay is set right after the pulse starts, so the pulse begins only once
            // until that flag is cleared again.
            if (playScene.isWaitHintDisplay == false)
            {
                if (playScene.CurPlayerMoveNeedHintCnt >= 15)
                {
                    Debug.Log("Hint Display!!!!");
                    BtnScaleLoop(playScene.btnHint.gameObject);

                    playScene.isWaitHintDisplay = true;
                }
            }
        }
    }

    private void BeginCursorEffect(Line line)
    {
        cursor.BeginEffect(line);
    }

    /// <summary>
    /// Returns true only when pressing dots is allowed, a released dot exists, and the press lands
    /// within MINIMUM_DISTANCE_WITH_DOT * PUZZLE_METER of that dot's cached screen position.
    /// </summary>
    protected virtual bool IsThisActionUndo(PointerEventData eventData)
    {
        //플레이 씬일 경우 도트 Press 할 수 있을 때 ( Start -> End Touch)
        if (GameConfiguration.allowPressDot == false)
            return false;

        // 최근 릴리즈된 도트가 (즉 Undo 가 가능한 상태니)없을 시 앞으로 진행하지 않는다.
        if (lastReleasedDot == null)
        {
            return false;
        }

        // 처음 입력된 위치가 Undo 가 가능한 도트의 범위 내 일 경우 Undo 할 수 있도록 한다.
        float sqrtDelta = Vector3.Distance(eventData.position, lastReleasedDot.dotObject.cachedScreenSpacePos);

        // Strictly closer than the threshold; a press exactly at the threshold is not an undo.
        return sqrtDelta < (Constants.PlayScene.MINIMUM_DISTANCE_WITH_DOT * Constants.PlayScene.PUZZLE_METER);
    }

    /// <summary>
    /// 릴리즈된 도트가 사라지지 않고 오래 머물러 있도록 하는 시작방식
    /// </summary>
    protected void StartFocusingReleasedDot()
    {
        // Stops any earlier run first, so at most one undo countdown is active.
        StopFocusingReleasedDot();
        StartCoroutine("CoUnDoLastReleasedDot");
    }

    /// <summary>
    /// 릴리즈된 도트가 사라지지 않고 오래 머물러 있도록 하는 종료방식
    /// </summary>
    protected void StopFocusingReleasedDot()
    {
        // The coroutine is stopped by name, which in Unity only affects coroutines that were
        // started by name, as StartFocusingReleasedDot does.
        StopCoroutine("CoUnDoLastReleasedDot");

        CBUtility.SetActiveOptimizely(UndoEffect, false);
    }

    /// <summary>
    /// 릴리즈된 도트가 사라지지 않고 오래 머물러 있도록 하는 코루틴
    /// </summary>
    /// <returns></returns>
    protected IEnumerator CoUnDoLastReleasedDot()
    {
        // Requires lastReleasedDot to be set. The effect is placed on that dot and shown, then the
        // gauge sound starts.
        UndoEffect.transform.position = lastReleasedDot.dotObject.TfmCached.position;
        CBUtility.SetActiveOptimizely(UndoEffect, true);
        BMSoundHelper.Play("9_undo_gauge", false, 1);
        // Hold-to-undo: if StopFocusingReleasedDot runs during this 0.7 s wait, the undo event is
        // never raised.
        yield return new WaitForSeconds(0.7f);

        SingletonMonoBehaviour<EventCallbackManager>.Instance.DoUndoEventByPressingDot();

        yield return new WaitForSeconds(0.6f);

        CBUtility.SetActiveOptimizely(UndoEffect, false);
    }

    /// <summary>
    /// Steps back to the previously released dot; with an empty stack lastReleasedDot becomes null.
    /// </summary>
    public void UndoLastReleasedDot()
    {
        if (lastReleasedDotStack.Count < 1)
        {
            lastReleasedDot = null;
            return;
        }

        lastReleasedDot = lastReleasedDotStack.Pop();
    }

    /// <summary>
    /// The current dot is pushed only if it exists and still has a dot object. Example: releasing
    /// A, then B, then calling UndoLastReleasedDot makes A current again.
    /// </summary>
    public void UpdateLastRelasedDot(Dot last)
    {
        if (lastReleasedDot != null && lastReleasedDot.dotObject != null)
        {
            lastReleasedDotStack.Push(lastReleasedDot);
        }

        lastReleasedDot = last;
    }

    /// <summary>
    /// Empty virtual hook that subclasses can fill to follow the pointer.
    /// </summary>
    protected virtual void UpdateCursor(PointerEventData eventData)
    {

    }
    #endregion

    #region Cursor Use

    /// <summary>
    /// With a null dot nothing is drawn.
    /// </summary>
    private void UpdateDotMove(PointerEventData eventData,Dot Selectdot,int Selectdot_X,int Selectdot_Y)
    {
        if (Selectdot != null)
        {
            cursor.ShowCurrentCursorWithShadow(eventData.position, Selectdot, Selectdot_X, Selectdot_Y);
        }
    }

    /// <summary>
    /// Shows the cursor at the target's fixed dot position, but only when Selectdot is an endpoint
    /// of some line and both dots are given.
    /// </summary>
    private void UpdateFixedDotPosMov(Dot FixedFindDot, Dot Selectdot)
    {
        int lineCount = board.allLineList.Count;
        bool bDupCheck = false;

        for (int i = 0; i < lineCount; i++)
        {
            if (board.allLineList[i].dot1.Equals(Selectdot) == true)
            {
                bDupCheck = true;
            }
            else if (board.allLineList[i].dot2.Equals(Selectdot) == true)
            {
                bDupCheck = true;
            }
        }
        if (bDupCheck == true)
        {
            //FixedFindDot
            if (Selectdot != null && FixedFindDot != null)
            {
                Vector3 FixedCursorPos = FixedFindDot.fixedDotObject.TfmCached.position;
                cursor.ShowCurrentDotMoveWithShadow(FixedCursorPos, Selectdot);
            }
        }
    }

    //보상 리필 ! 애니메이션 초기화.
    public void ResetRewardBoxActionPos()
    {
        // Moves the box to the world origin and hides it; CoStartGiftBoxAct shows it again on its
        // next run.
        if (objRewardBox_Ani != null)
        {
            objRewardBox_Ani.transform.position = Vector3.zero;
            objRewardBox_Ani.SetActive(false);
        }
    }

    #endregion

    /// <summary>
    /// Also ends any drag, which is why OnPointerDown calls it before scanning for a dot.
    /// </summary>
    public void ClearCursor()
    {
        isDraggingLine = false;
        cursor.ClearCursor();
    }

    /// <summary>
    /// Records the picked line on the cursor and hides its object while it is being dragged.
    /// </summary>
    private void MarkAsLineIsPicked(Line line)
    {
        cursor.dragStartedLine = line;
        CBUtility.SetActiveOptimizely(cursor.dragStartedLine.lineObject.ObjCached, false);
    }

    public void MarkAsDotIsPicked(Dot target)
    {
        Dot dot = new Dot(0, 0);

        for (int i = 0; i < board.allLineList.Count; i++)
        {
            if (board.allLineList[i].dot1.x == target.y && board.allLineList[i].dot1.y == target.x)
            {
                dot = board.allLineList[i].dot1;
                break;
            }
            else if (board.allLineList[i].dot2.x == target.y && board.allLineList[i].dot2.y == target.x)
            {
                dot = board.allLineList[i].dot2;
                break;
            }
        }
    }

    private void MarkAsDotIsFocused(Dot dot)
    {
        cursor.focusedDot = dot;
    }

    /// <summary>
    /// ProcessCheckingAnswer :: 해답 체크하기
    /// </summary>
    /// <returns></returns>
    private bool ProcessCheckingAnswer()
    {
        // Nothing changes unless the board matches the answer.
        if (this.solution.IsMatchAnswer(this.board) == false)
        {

            return false;
        }

        //이벤트 콜백을 실행.
        if (this.handleOnClear != null)
        {
            this.handleOnClear();
        }

        // Cleared before the refresh, so no dot is drawn as an empty released dot on the solved
        // board.
        lastReleasedDot = null;

        UpdateActiveOfDot(false);

        return true;
    }
}
