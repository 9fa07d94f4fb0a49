/*
 * Level-editor controller built on PuzzleCtrl. It loads a level onto its board without the
 * play-mode board UI. Two taps on different dots add a line in the selected color set, and other
 * taps go to the base puzzle input, depending on editInfo.sequence. CalculateInitialPoint builds a
 * separate board from a copy of a level and derives an ordered list of dot-to-dot hints that move
 * each start endpoint to its answer position. It writes them into the returned copy only when that
 * copy holds no hints yet.
 */
using PriveLio;
using Holoville.HOTween;

using Data;

using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using SeltaVex;

using System.Collections.Generic;
using System.Linq;

using JsonFx.Json;


public class EditCtrl : PuzzleCtrl
{
    /// <summary>
    /// Editing state owned by one EditCtrl; EditSceneHandler writes sequence into it and pushes or
    /// pops the distance and area entries.
    /// </summary>
    public class EditInfo
    {
        public enum Status
        {
            NONE,
            LOADED_PACKAGE,

        }

        /// <summary>
        /// Edit mode code: 0 means not editing, and the tens digit picks the tap handling in
        /// OnPointerDown (10 to 19 draws lines, 20 to 29 uses the base puzzle input).
        /// </summary>
        [NonSerialized]
        public int sequence;

        [NonSerialized]
        public Level autoCreatedLevel; // 자동생성을 위한 업데이트용 레벨

        [NonSerialized]
        public PuzzleCtrl.GameMode gameMode;

        [NonSerialized]
        public string packageName;

        [NonSerialized]
        public Status status; // 로드된 레벨에 대한 상태

        /// <summary>
        /// One entry per recorded step, pushed by EditSceneHandler.HandleOnStep and popped on undo,
        /// so each sum matches the total of its stack.
        /// </summary>
        public Stack<float> distanceStack = new Stack<float>();
        public Stack<float> areaStack = new Stack<float>();
        
        [NonSerialized]
        public float sumOfDistance;

        [NonSerialized]
        public float sumOfArea;

        [NonSerialized]
        public int moveCount;

        [NonSerialized]
        public int levelIndex;

        [NonSerialized]
        public int moveLevelIndex;

        [NonSerialized]
        public int autoTryCount = 1000;

        [NonSerialized]
        public int autoCreateMaxStepLimit = -1;

        [NonSerialized]
        public Level level = new Level();

        [NonSerialized]
        public int height = 5;
        [NonSerialized]
        public int width = 5;

        public EditInfo()
        {
        }

        public bool IsEditing
        {
            get
            {
                return sequence != 0;
            }
        }
    }

    /// <summary>
    /// Format taking the package name as {0}; for package X it yields the text "key":
    /// "packages.X.levels. that opens a quoted level key.
    /// </summary>
    public const string LEVEL_KEY_FORMAT = "\"key\": \"packages.{0}.levels.";

    public EditInfo editInfo = new EditInfo();

    /// <summary>
    /// Dot chosen by the first tap in ProcessDrawPoint; null while no dot is waiting for its
    /// partner.
    /// </summary>
    private Dot __clickedDot = null;

    /// <summary>
    /// Hints built by CalculateInitialPoint, in the order they are to be played.
    /// </summary>
    List<Data.DotHintData> hintDatalist = new List<Data.DotHintData>();

    /// <summary>
    /// Hints whose answer dot is an endpoint of some start line; they are held back and appended
    /// after all the others.
    /// </summary>
    List<Data.DotHintData> hintDatalist_NextStep = new List<Data.DotHintData>();

    public int SelectColorSetIndex = 1;

    /// <summary>
    /// Resets released-dot tracking, the cursor and the command history, then loads the board and
    /// creates dot objects only; lines are created in PostProcessOfLoadLevel, which the scene calls
    /// after refreshing the canvas.
    /// </summary>
    public override void LoadLevel(Data.Level level, bool animation = false)
    {
        lastReleasedDot = null;
        lastReleasedDotStack.Clear();

        ClearCursor();

        commandStack.Clear();
        behaviourList.Clear();

        board.LoadLevel(level);
        board.FindDotLinkLine();
        CreateDotObject(board.dotArray);
    }

    /// <summary>
    /// Overridden empty, so loading in the editor sets no board UI.
    /// </summary>
    protected override void SetBoardUI(Data.Level level)
    {
    }

    public override void PostProcessOfLoadLevel(bool animation = false)
    {
        CreateLineObject(board.allLineList, false);
        UpdateActiveOfDot(false);
    }

    public override void ProcessLeaveOrClear()
    {
        StopFocusingReleasedDot();
        ClearCursor();

        commandStack.Clear();
        behaviourList.Clear();

        board.Destroy();
    }

    /// <summary>
    /// Works on copies: level feeds a local board (hiding the board field) used to count the lines
    /// at each dot, and levelToUpdate is what is returned. Pair j is read from startPointArray[j]
    /// and answerPointArray[j], using the first two entries of each drawPointArray as the line's
    /// endpoint dots.
    /// </summary>
    public Level CalculateInitialPoint(Level levelToCopy, int maxStepCount, out int stepCount, bool startWithReversePoint = true)
    {
        stepCount = 0;

        Level levelToUpdate = levelToCopy.Copy();

        Level level = null;
        level = levelToCopy.Copy();
        var pairCount = level.startPointArray.Length;

        // Both lists are fields, so results of a previous call are discarded here.
        hintDatalist.Clear();
        hintDatalist_NextStep.Clear();
        Board board = new Board();
        board.LoadLevel(level);
        board.FindDotLinkLine();

        Debug.Log("Packing : key:" + level.key + "num :" + level.num + "level :" + level.levelIndex);

        // Passes i = 1 to 4 take endpoints in ascending order of how many lines meet at their
        // start dot, so hints from less connected dots come first; a dot with 0 or more than 4
        // lines yields no hint.
        for (int i = 1; i < 5; i++) 
        {
            //각점들의 arrey 길이만큼 
            for (int j = 0; j < level.startPointArray.Length; j++)
            {
                DrawPoint startPoint = level.startPointArray[j];

                int[] drawPointArray_start = startPoint.drawPointArray;

                DrawPoint targetPoint = level.answerPointArray[j];

                int[] drawPointArray_target = targetPoint.drawPointArray;

                int index_a = 0;
                //1. Vector(X,Y)값을 구하기 
                int x = drawPointArray_start[index_a] % board.width;
                // Row-major index: with board width 5, index 12 gives x = 12 % 5 = 2 and y = 12 /
                // 5 = 2.
                int y = drawPointArray_start[index_a] / board.width;

                int x1 = drawPointArray_start[index_a + 1] % board.width;
                int y1 = drawPointArray_start[index_a + 1] / board.width;

                //2. 구한 벡터값을 비교하여 몇줄에 연결되어 있는 지 얻기 
                int linkCountA = board.dotArray[y, x].connectedLineList.Count;
                int linkCountB = board.dotArray[y1, x1].connectedLineList.Count;

                //현재 점(scr : Start Index)이 연결된 선의 개수가 갯수에 일치하면 수행
                ///--- Start : Index_a ---///
                if (linkCountA == i)
                {
                    // An answer dot that is already an endpoint of some start line sends the hint
                    // to the next-step list, which is played after the rest; an endpoint already
                    // at its answer yields no hint.
                    bool isTargetEndOfStartLine = IsEndOfStartLine(level, drawPointArray_target[index_a]);

                    if (isTargetEndOfStartLine)
                    {
                        if (drawPointArray_start[index_a] != drawPointArray_target[index_a])
                        {
                            Data.DotHintData hint_data_a = new Data.DotHintData();
                            hint_data_a.scrDotIndex = drawPointArray_start[index_a];
                            hint_data_a.dstDotIndex = drawPointArray_target[index_a];

                            if (!ContainsNextStepHint(hint_data_a.scrDotIndex, hint_data_a.dstDotIndex))
                            {
                                hintDatalist_NextStep.Add(hint_data_a);
                            }
                        }
                    }
                    else if (drawPointArray_start[index_a] != drawPointArray_target[index_a])
                    {
                        Data.DotHintData hint_data_a = new Data.DotHintData();
                        hint_data_a.scrDotIndex = drawPointArray_start[index_a];
                        hint_data_a.dstDotIndex = drawPointArray_target[index_a];

                        // The same source and target can be reached from more than one pair or
                        // pass, so an existing pair is not added again.
                        if (!ContainsHint(hint_data_a.scrDotIndex, hint_data_a.dstDotIndex))
                        {
                            hintDatalist.Add(hint_data_a);
                        }
                    }
                }
                ///--- End : Index_a ---///

                int index_b = 1;
                ///--- Start : Index_b ---///
                if (linkCountB == i)
                {
                    bool isTargetEndOfStartLine = IsEndOfStartLine(level, drawPointArray_target[index_b]);

                    if (isTargetEndOfStartLine)
                    {
                        if (drawPointArray_start[index_b] != drawPointArray_target[index_b])
                        {
                            Data.DotHintData hint_data_b = new Data.DotHintData();
                            hint_data_b.scrDotIndex = drawPointArray_start[index_b];
                            hint_data_b.dstDotIndex = drawPointArray_target[index_b];

                            if (!ContainsNextStepHint(hint_data_b.scrDotIndex, hint_data_b.dstDotIndex))
                            {
                                hintDatalist_NextStep.Add(hint_data_b);
                            }
                        }
                    }
                    else if (drawPointArray_start[index_b] != drawPointArray_target[index_b])
                    {
                        Data.DotHintData hint_data_b = new Data.DotHintData();
                        hint_data_b.scrDotIndex = drawPointArray_start[index_b];
                        hint_data_b.dstDotIndex = drawPointArray_target[index_b];

                        if (!ContainsHint(hint_data_b.scrDotIndex, hint_data_b.dstDotIndex))
                        {
                            hintDatalist.Add(hint_data_b);
                        }
                    }
                }
                ///--- End : Index_b ---///
            }
        }

        // Next-step hints go after all the others, skipping any pair already in hintDatalist.
        for(int i = 0 ; i < hintDatalist_NextStep.Count ; i++)
        {
            if(!ContainsHint(hintDatalist_NextStep[i].scrDotIndex, hintDatalist_NextStep[i].dstDotIndex))
            {
                hintDatalist.Add(hintDatalist_NextStep[i]);
            }
        }
        
        // When a hint ends where the next one starts, the earlier one is moved to the end so the
        // chain is replayed in order. The hint that slides into slot m is checked too, unless the
        // next one is the hint just moved; hints that form a cycle stop after Count * Count moves.
        for(int m = 0, moved = 0 ; m < hintDatalist.Count -1 ; m++)
        {
            //만약, 현재 목적지 index에 붙어 있는 선이 다른 index의 시작점이 되었을 경우는 순차적 정렬을 시행한다.
            if(hintDatalist[m].dstDotIndex == hintDatalist[m + 1].scrDotIndex)
            {
                Data.DotHintData hint_data_index = hintDatalist[m];

                hintDatalist.Remove(hintDatalist[m]);
                hintDatalist.Add(hint_data_index);
                if (m < hintDatalist.Count - 2 && ++moved < hintDatalist.Count * hintDatalist.Count) m--;
            }
        }

        for(int m = 0 ; m < hintDatalist.Count -1 ; m++)
        {
            // A pair that swaps two dots (a to b directly followed by b to a) is split through a
            // free dot: with a = 6, b = 8 and first free dot 3, hint m becomes 6 to 3 and 3 to 8
            // is appended at the end.
            if(hintDatalist[m].dstDotIndex == hintDatalist[m + 1].scrDotIndex && hintDatalist[m].scrDotIndex == hintDatalist[m+1].dstDotIndex)
            {
                Data.DotHintData hint_data_nextindex = new Data.DotHintData();

                //새로운 공간
                int boardWidth = board.width;
                int boardHeight = board.height;

                // reNewIndex stays 0 when no dot is free. The break only leaves the inner loop, so
                // the reNewIndex == 0 test keeps the first hit (a free dot 0 is passed over for a later one).
                int reNewIndex = 0;
                
                for(int l = 0 ; l < boardHeight ; l++)
                {
                    for(int k = 0 ; k < boardWidth ; k++)
                    {
                        int linkCount = board.dotArray[l , k].connectedLineList.Count;
                        if(linkCount == 0 && reNewIndex == 0)
                        {
                            reNewIndex = l * boardWidth + k;

                            break;
                        }

                    }
                }

                hint_data_nextindex.scrDotIndex = reNewIndex;
                hint_data_nextindex.dstDotIndex = hintDatalist[m].dstDotIndex;
                
                hintDatalist[m].dstDotIndex = reNewIndex;
                // The appended hint lengthens the list this loop walks, so it is checked as well.
                hintDatalist.Add(hint_data_nextindex);
            }
            
        }

        for (int n = 0; n < hintDatalist.Count; n++)
        {
            Debug.Log("Solution_End :" + n + "Ayy:(scr):" + hintDatalist[n].scrDotIndex + "dst:" + hintDatalist[n].dstDotIndex);
        }

        // Hints already stored on the level are kept; the computed list is written only when the
        // copy has none (null or empty).
        if(levelToUpdate.DothintDataArray != null)
        {
            if(levelToUpdate.DothintDataArray.Length == 0) 
            {
                levelToUpdate.DothintDataArray = hintDatalist.ToArray();
            }
        }
        else
        {
            
            levelToUpdate.DothintDataArray = hintDatalist.ToArray();
            Debug.Log("Hint : " + levelToUpdate.key);
        }

        return levelToUpdate;
    }

    /// <summary>
    /// level 돌면서 점이 시작 || 도착점으로 있는 지 확인
    /// </summary>
    private bool IsEndOfStartLine(Level lv, int index)
    {
        // True when index equals either of the first two draw indices of any start point; an empty
        // startPointArray gives false.
        for (int i = 0; i < lv.startPointArray.Length; i++)
        {
            DrawPoint point = lv.startPointArray[i];

            int[] drawPointArray = point.drawPointArray;

            if (drawPointArray[0] == index || drawPointArray[1] == index)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Linear search for the exact ordered pair, so 3 to 5 and 5 to 3 count as different hints.
    /// </summary>
    private bool ContainsNextStepHint(int index_a, int index_b)
    {
        for(int i= 0 ; i < hintDatalist_NextStep.Count ; i ++ )
        {
            if(hintDatalist_NextStep[i].scrDotIndex == index_a && hintDatalist_NextStep[i].dstDotIndex == index_b)
            {
                return true;
            }
        }

        return false;
    }

    private bool ContainsHint(int index_a, int index_b)
    {
        for (int i = 0; i < hintDatalist.Count; i++)
        {
            if (hintDatalist[i].scrDotIndex == index_a && hintDatalist[i].dstDotIndex == index_b)
            {
                return true;
            }
        }

        return false;
    }

    private void RemoveHint(int index_a, int index_b)
    {
        for (int i = 0; i < hintDatalist.Count; i++)
        {
            if (hintDatalist[i].scrDotIndex == index_a && hintDatalist[i].dstDotIndex == index_b)
            {
                hintDatalist.RemoveAt(i);
                Debug.Log("Remove :" + "Index = " + i + "a,b :" + index_a + ","+ index_b);
            }
        }

    }

    //--------------------------------------------------------//

    public static bool ProcessValidation()
    {
        // Runs SetGiftLevel first, then returns CheckInvalidHintLevel's result, which is true as
        // written.
        SetGiftLevel();

        return CheckInvalidHintLevel();
    }

    public static void SetGiftLevel()
    {
    }

    public static bool CheckInvalidHintLevel()
    {
        return true;
    }

    public void SelectUpdateInvalidHint(string Packagename)
    {
    }
  
    public void ForcedUpdateInvalidHint()
    {
    }

    public void SaveLevelArray(string packageName, Level[] levelArray)
    {
    }

    //Dot 선택하면 그거 처리해주는 부분
    public override void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log("EditCtrl.OnPointerDown");
        // Taps are ignored while not editing (sequence 0).
        if (editInfo.sequence == 0)
        {
            return;
        }

        // Integer division picks the mode: sequence 15 gives 1 and draws lines, and 23 gives 2 and
        // passes the tap to the base input. Any other tens digit, such as 5 or 31, does nothing.
        if (editInfo.sequence / 10 == 1)
        {
            ProcessDrawPoint(eventData);
        }
        else if (editInfo.sequence / 10 == 2)
        {
            base.OnPointerDown(eventData);
        }
    }
    //Editmode 처리 할 곳 ;
    private void ProcessDrawPoint(PointerEventData eventData)
    {
        // The search radius is PUZZLE_METER times CURSOR_TARGET_LIMIT; PUZZLE_METER is the screen
        // distance between adjacent dots that EditSceneHandler measures after each load.
        Dot clickedDot = FindNearestDot(board, eventData.position, Constants.PlayScene.PUZZLE_METER * Constants.PlayScene.CURSOR_TARGET_LIMIT);

        if (clickedDot == null)
        {
            return;
        }
        //둘 중 하나라도 Dot가 null이 아니면
        if (__clickedDot != null)
        {

            //입력된 (Dot Object a,b가 같다면)
            if (__clickedDot == clickedDot)
            {
                // A second tap on the same dot cancels the selection and tweens it back to normal
                // size over 0.3 seconds.
                Holoville.HOTween.HOTween.To(__clickedDot.dotObject.TfmCached, 0.3f, "localScale", Vector3.one);
                Holoville.HOTween.HOTween.To(__clickedDot.fixedDotObject.TfmCached, 0.3f, "localScale", Vector3.one);

                __clickedDot = null;
                return;
            }

            //Level Edit Mode상에서 Line이 이미 존재하는 경우는 처리 안되게 --> 현재 없음 
            Line reseveLine = new Line(__clickedDot, clickedDot, board, SelectColorSetIndex);

            bool success = true;

            if (success)
            {
                // The new line joins board.allLineList and gets its line object, then the dots'
                // active state is updated.
                board.allLineList.Add(reseveLine);
                CreateLineObject(new List<Line> {reseveLine}, false);
                UpdateActiveOfDot(false);
            }
            else
            {

            }

            // Either way the first dot is scaled back and the selection cleared, so the next tap
            // starts a new line.
            Holoville.HOTween.HOTween.To(__clickedDot.dotObject.TfmCached, 0.3f, "localScale", Vector3.one);
            Holoville.HOTween.HOTween.To(__clickedDot.fixedDotObject.TfmCached, 0.3f, "localScale", Vector3.one);

            __clickedDot = null;
        }
        else
        {
            __clickedDot = clickedDot;

            // Scale is reset to 1 before each tween so the 2x enlargement always starts from
            // normal size.
            clickedDot.dotObject.TfmCached.localScale = Vector3.one;

            Holoville.HOTween.HOTween.To(clickedDot.dotObject.TfmCached, 0.3f, "localScale", new Vector3(2f, 2f, 1f));

            clickedDot.fixedDotObject.TfmCached.localScale = Vector3.one;

            Holoville.HOTween.HOTween.To(clickedDot.fixedDotObject.TfmCached, 0.3f, "localScale", new Vector3(2f, 2f, 1f));
        }
    }
}
