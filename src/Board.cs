/*
 * Holds a puzzle grid of Dot instances, stored row-major as dotArray[y, x], and the list of Line
 * segments drawn between them. A level loads by allocating the grid and turning each point list of
 * flat indices (y * width + x) into consecutive segments. Step, NewStep and ReverseStepInEditor
 * then edit allLineList, and the split helpers break lines at released dots via Line.SplitToLine.
 * FindDotLinkLine rebuilds each dot's connectedLineList from allLineList, and NewStep relies on
 * those links being current. Comparison helpers check either the current lines or a level's answer
 * lines against another set.
 */
using System.Collections.Generic;
using UnityEngine;
using MyLevelData = Data.Level;
using MyDrawPoint = Data.DrawPoint;
using MyHintData = Data.HintData;

public class Board {
    /// <summary>
    /// Indexed [row, column], that is [y, x]; use the this[x, y] indexer to address by coordinates.
    /// It is null after Clear or Destroy.
    /// </summary>
    public Dot[,] dotArray;
    /// <summary>
    /// Segments currently on the board; Step, NewStep, ReverseStepInEditor and the split helpers
    /// rewrite it in place.
    /// </summary>
    public List<Line> allLineList = new List<Line>();
    /// <summary>
    /// Scratch list that LineFixedPos fills with the links of one line end and empties when it
    /// finishes, so it is empty between calls.
    /// </summary>
    private List<Line> connectedLineBuffer = new List<Line>();

    /// <summary>
    /// Set only by LoadLevel; LoadPreviewOfLevel leaves it null, so IsMatchAnswer needs boards
    /// loaded through LoadLevel.
    /// </summary>
    public MyLevelData loadedLevel;
    
    /// <summary>
    /// Copied from the level on load; AddLineInternal and every flat-index conversion divide by
    /// width, so it must be set before lines are built.
    /// </summary>
    public int height, width;

    /// <summary>
    /// Takes x then y and swaps them for the row-major array, so this[3, 1] reads dotArray[1, 3].
    /// </summary>
    public Dot this[int x, int y] {
        get {
            return dotArray[y, x];
        }
    }

    /// <summary>
    /// Drops the level, grid and lines without touching their scene objects; Destroy releases those
    /// before calling this.
    /// </summary>
    private void Clear() {
        loadedLevel = null;
        dotArray = null;
        this.allLineList.Clear();
    }

    /// <summary>
    /// Delegates the coordinate search over allLineList to PuzzleUtil.FindLine.
    /// </summary>
    public Line FindLine(int x1, int y1, int x2, int y2) {
        return PuzzleUtil.FindLine(this.allLineList, x1, y1, x2, y2);
    }

    public void LoadLevel(MyLevelData level) {
        Clear();
        loadedLevel = level;
        dotArray = new Dot[level.height, level.width];
        // Width and height are stored before DrawInitialLine runs, because AddLineInternal
        // converts flat indices using width.
        height = level.height;
        width = level.width;

        for (int row = 0; row < level.height; row++) {
            for (int column = 0; column < level.width; column++) {
                // Each Dot gets x = column and y = row, matching the [y, x] layout of the array.
                dotArray[row, column] = new Dot(column, row);
            }
        }
        // The starting lines come from startPointArray, not from the answer points.
        allLineList=DrawInitialLine(level);
    }
    /// <summary>
    /// Links are first cleared on the grid dots and on each line's endpoint objects. Each line is
    /// then added to the grid dot at each endpoint's coordinates, but only when that grid dot is
    /// the same instance as the endpoint, since == on Dot is reference comparison.
    /// </summary>
    public void FindDotLinkLine()
    {
        int row = 0;
        int column = 0;
        // allLineList의 모든 아이템의 시작, 도착점의 연결정보를 초기화해준다.
        foreach (Dot dot in dotArray) dot.connectedLineList.Clear();
        // Also clears endpoint objects that are not the grid's own instances, which would
        // otherwise keep stale links.
        for (int i = 0; i < allLineList.Count; i++)
        {
            allLineList[i].dot1.connectedLineList.Clear();
            allLineList[i].dot2.connectedLineList.Clear();
        }

        for (int i = 0; i < allLineList.Count; i++)
        {
            // dot1 정보를 셋업한다.
            row = allLineList[i].dot1.y;
            column = allLineList[i].dot1.x;
            // The reference check records the link only on the grid's own instance; Contains keeps
            // one line from being listed twice on the same dot.
            if (dotArray[row,column]==allLineList[i].dot1 && !dotArray[row,column].connectedLineList.Contains(allLineList[i]))
            {
                dotArray[row, column].connectedLineList.Add(allLineList[i]);
            }

            // dot2 정보를 셋업한다.
            row = allLineList[i].dot2.y;
            column = allLineList[i].dot2.x;
            if (dotArray[row,column]==allLineList[i].dot2 && !dotArray[row, column].connectedLineList.Contains(allLineList[i]))
            {
                dotArray[row, column].connectedLineList.Add(allLineList[i]);
            }
        }
        Debug.Log("board.allLineList :" + allLineList.Count);
    }
    /// <summary>
    /// Shows the scene object of each line in allLineList.
    /// </summary>
    public void VisibleAllLineList()
    {
        for (int i = 0; i < allLineList.Count; i++)
        {
            allLineList[i].lineObject.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Same grid setup as LoadLevel, but the lines are built from the answer points and loadedLevel
    /// stays null after Clear.
    /// </summary>
    public void LoadPreviewOfLevel(MyLevelData level) {
        Clear();
        dotArray = new Dot[level.height, level.width];
        height = level.height;
        width = level.width;

        for (int row = 0; row < level.height; row++) {
            for (int column = 0; column < level.width; column++) {
                dotArray[row, column] = new Dot(column, row);
            }
        }
        allLineList = DrawAnswerLine(level);
    }

    /// <summary>
    /// Returns a new list in which every line that SplitToLine breaks into two or more pieces is
    /// replaced by those pieces, each given the original line's ColorIndex. The input list itself
    /// is not changed.
    /// </summary>
    public List<Line> LoadAllSplitLineList(List<Line> list) {
        List<Line> retLineList = new List<Line>();

        for (int i = 0; i < list.Count; i++) {
            Line currentLine = list[i];
            List<Line> splitLineList = currentLine.SplitToLine(this, true);
            for (int j = 0; j < splitLineList.Count; j++) {
                splitLineList[j].ColorIndex = currentLine.ColorIndex;
            }
            // Zero or one piece means no split happened, so the original instance is kept rather
            // than its single copy.
            if (splitLineList.Count < 2) {
                retLineList.Add(currentLine);
            } else {
                retLineList.AddRange(splitLineList);
            }
        }   
        return retLineList;    
    }

    /// <summary>
    /// Splits allLineList into a new list; allLineList itself is left as it is.
    /// </summary>
    public List<Line> LoadAllSplitLineList() {
        return this.LoadAllSplitLineList(allLineList);
    }

    /// <summary>
    /// Each DrawPoint is a polyline: n flat indices give n - 1 segments, all colored with the
    /// DrawPoint's value. With width 4, [0, 5, 10] gives (0,0)-(1,1) and (1,1)-(2,2). A point array
    /// of one or zero entries adds nothing.
    /// </summary>
    private List<Line> DrawInitialLine(MyLevelData level) {
        List<Line> initialLineList = new List<Line>();
        for (int i = 0; i < level.startPointArray.Length; i++) {
            MyDrawPoint drawPoint = level.startPointArray[i];
            int colorIndex = drawPoint.value;
            int[] arr = drawPoint.drawPointArray;

            for (int j = 0; j < arr.Length - 1; j++) {
                initialLineList.Add(AddLineInternal(arr[j], arr[j + 1], colorIndex));   
            }
        }
        return initialLineList;
    }

    /// <summary>
    /// Same polyline expansion as DrawInitialLine over any point array; with split true the result
    /// also goes through LoadAllSplitLineList.
    /// </summary>
    public List<Line> DrawPointToLine(MyDrawPoint[] drawPointArray, bool split) {
        List<Line> initialLineList = new List<Line>();
        for (int i = 0; i < drawPointArray.Length; i++) {
            MyDrawPoint drawPoint = drawPointArray[i];
            int colorIndex = drawPoint.value;
            int[] arr = drawPoint.drawPointArray;

            for (int j = 0; j < arr.Length - 1; j++) {
                initialLineList.Add(AddLineInternal(arr[j], arr[j + 1], colorIndex));   
            }
        }

        return split ? this.LoadAllSplitLineList(initialLineList) : initialLineList;
    }

    /// <summary>
    /// Each line becomes a two-point DrawPoint of flat indices y * width + x, so with width 5 a
    /// line (2,1)-(0,3) gives [7, 15]. Lines are not joined back into longer polylines.
    /// </summary>
    public MyDrawPoint[] LineToDrawPoint(List<Line> lineList) {
        List<MyDrawPoint> drawPointList = new List<MyDrawPoint>();
        for (int i = 0; i < lineList.Count; i++) {
            Line line = lineList[i];
            MyDrawPoint drawPoint = new MyDrawPoint() {
                drawPointArray = new int[] {
                    line.dot1.y * this.width + line.dot1.x,
                    line.dot2.y * this.width + line.dot2.x
                }
            };

            drawPointList.Add(drawPoint);
        }
        return drawPointList.ToArray();
    }

    /// <summary>
    /// Expands answerPointArray the same way; LoadPreviewOfLevel uses it, and IsMatchAnswer calls
    /// it on both boards.
    /// </summary>
    public List<Line> DrawAnswerLine(MyLevelData level) {
        List<Line> initialLineList = new List<Line>();
        for (int i = 0; i < level.answerPointArray.Length; i++) {
            MyDrawPoint drawPoint = level.answerPointArray[i];
            int colorIndex = drawPoint.value;
            int[] arr = drawPoint.drawPointArray;

            for (int j = 0; j < arr.Length - 1; j++) {
                initialLineList.Add(AddLineInternal(arr[j], arr[j + 1], colorIndex));
            }
        }
        return initialLineList;
    }

    /// <summary>
    /// Converts flat indices to grid dots using width: index 9 with width 4 gives x = 9 % 4 = 1 and
    /// y = 9 / 4 = 2. The Line uses the board's own Dot instances, which FindDotLinkLine requires
    /// in order to link them.
    /// </summary>
    private Line AddLineInternal(int oneIndex1, int oneIndex2, int value) {
        int dot1X = oneIndex1 % width;
        int dot1Y = oneIndex1 / width;
        Dot dot1 = dotArray[dot1Y, dot1X];

        int dot2X = oneIndex2 % width;
        int dot2Y = oneIndex2 / width;
        Dot dot2 = dotArray[dot2Y, dot2X];
        return new Line(dot1, dot2, this, value);
    }

    /// <summary>
    /// Merges two lines that share an endpoint into one line between their far ends. On success
    /// both inputs are removed from allLineList and the merged line is added, and hintData holds
    /// the flat indices of the shared dot and the two far ends.
    /// </summary>
    public bool ReverseStepInEditor(Line lineToMerge1, Line lineToMerge2, out MyHintData hintData) {
        MyHintData newHintData = new MyHintData();
        hintData = null;

        Dot targetDot = null;
        Dot dot1 = null;
        Dot dot2 = null;

        // Dot.Equals compares coordinates, so the shared end may be a different instance with the
        // same x and y; the first pair that matches decides which dot is shared.
        if (lineToMerge1.dot1.Equals(lineToMerge2.dot1)) {
            targetDot = lineToMerge1.dot1;
            dot1 = lineToMerge1.dot2;
            dot2 = lineToMerge2.dot2;
        }
        else if (lineToMerge1.dot1.Equals(lineToMerge2.dot2)) {
            targetDot = lineToMerge1.dot1;
            dot1 = lineToMerge1.dot2;
            dot2 = lineToMerge2.dot1;
        }
        else if (lineToMerge1.dot2.Equals(lineToMerge2.dot1)) {
            targetDot = lineToMerge1.dot2;
            dot1 = lineToMerge1.dot1;
            dot2 = lineToMerge2.dot2;
        }
        else if (lineToMerge1.dot2.Equals(lineToMerge2.dot2)) {
            targetDot = lineToMerge1.dot2;
            dot1 = lineToMerge1.dot1;
            dot2 = lineToMerge2.dot1;
        }
        else {
            // With no common endpoint there is nothing to merge, and hintData stays null.
            return false;
        }

        newHintData.dstDotIndex = width * targetDot.y + targetDot.x;
        newHintData.srcDotIndex1 = width * dot1.y + dot1.x;
        newHintData.srcDotIndex2 = width * dot2.y + dot2.x;

        // hintData is assigned before the remaining checks, so it is set even when a later check
        // returns false.
        hintData = newHintData;

        // The merged line always gets value 1, not the color of either input.
        Line line = new Line(dot1, dot2, this, 1);
                
        // Dots lying on the merged line, used below to reject any other line that ends on it.
        List<Dot> dotListOnLine = line.SplitToDot(this, false);
   
        for (int i = 0; i < allLineList.Count; i++) {
            //현재 재구성하는 2개의 라인에 해당하는 건 제외한다.
            Line currentLine = allLineList[i];
            // Lines matching the two inputs are skipped, since they are about to be replaced.
            if (currentLine.IsMatch(lineToMerge1) || currentLine.IsMatch(lineToMerge2)) {
                continue;
            }

            // The merge is refused if the merged line already exists, or if any other line crosses
            // or contains it.
            if (currentLine.IsMatch(line)) {
                return false;
            }

            if (currentLine.IsAcrossOrContains(this, line)) {
                return false;
            }

            // 0,0 - 0,1 0,2 식의 라인 여부
            Dot retDot = dotListOnLine.Find(item =>
                item.Equals(currentLine.dot1) || item.Equals(currentLine.dot2));
            // Also refused when another line's endpoint is in dotListOnLine, for example a merged
            // (0,0)-(0,2) while another line ends at (0,1).
            if (retDot != null) {
                return false;
            }
        }

        //기울기가 같으면 안됨


        if (Line.IsEqualInclination(lineToMerge1, lineToMerge2)) {
            return false;
        }

        // Removal uses IsMatch rather than reference equality, so every stored line matching an
        // input is removed.
        allLineList.RemoveAll(line1 => line1.IsMatch(lineToMerge1));
        allLineList.RemoveAll(line1 => line1.IsMatch(lineToMerge2));
        allLineList.Add(line);

        return true;
    }

    public float CalculateLineLength(Line line) {
        return this.CalculateLineLength(line.dot1, line.dot2);
    }

    /// <summary>
    /// Distance between the dots' anchored UI positions, so it measures screen layout rather than
    /// grid steps.
    /// </summary>
    public float CalculateLineLength(Dot dot1, Dot dot2) {
        return CalculateLineLength(
            dot1.dotObject.RtfmCached.anchoredPosition.x,
            dot1.dotObject.RtfmCached.anchoredPosition.y,
            dot2.dotObject.RtfmCached.anchoredPosition.x,
            dot2.dotObject.RtfmCached.anchoredPosition.y);
    }

    /// <summary>
    /// Euclidean distance: from (0,0) to (3,4) gives sqrt(9 + 16) = 5.
    /// </summary>
    public float CalculateLineLength(float pos1x, float pos1y, float pos2x, float pos2y) {
        float rx = pos2x - pos1x;
        float ry = pos2y - pos1y;

        float a = rx * rx + ry * ry;
        return Mathf.Sqrt(a);
    }

    /// <summary>
    /// A line on one grid row returns 0 without reading any positions. Otherwise the lower-y dot is
    /// passed first, but the float overload flips downward vectors, so the order does not change
    /// the result.
    /// </summary>
    public float CalculateLineAngle(Line line) {
        Dot min = line.dot1.y < line.dot2.y ? line.dot1 : line.dot2;
        Dot max = line.dot1.y > line.dot2.y ? line.dot1 : line.dot2;

        if (line.dot1.y == line.dot2.y) {
            return 0;
        }

        return CalculateLineAngle(min, max);
    }

    public float CalculateLineAngle(Dot min, Dot max) {
        return CalculateLineAngle(
            min.dotObject.RtfmCached.anchoredPosition.x,
            min.dotObject.RtfmCached.anchoredPosition.y,
            max.dotObject.RtfmCached.anchoredPosition.x,
            max.dotObject.RtfmCached.anchoredPosition.y);
    }

    /// <summary>
    /// Angle in degrees between +x and the vector, from 0 to 180. A vector with negative y is
    /// flipped first, so (1,-1) and (-1,1) both give 135. A vector with y exactly 0 is not flipped,
    /// so (-1,0) gives 180.
    /// </summary>
    public float CalculateLineAngle(float point1x, float point1y, float point2x, float point2y) {
        Vector2 vector = new Vector2(point2x - point1x, point2y - point1y);
        if (vector.y < 0) {
            vector *= -1;
        }

        return Vector2.Angle(new Vector2(1, 0), vector);
    }

    /// <summary>
    /// Moves the releasedDot end of each line connected to the chosen end of line lineIndex onto
    /// FixedDot, then moves the visual to the midpoint, angle and length of the new endpoints. type
    /// 1 uses dot1's links; any other value uses dot2's.
    /// </summary>
    private void LineFixedPos(int lineIndex, Dot FixedDot, Dot releasedDot, int type)
    {
        // Only the chosen end of this line is used: its link list names the lines to move, so it
        // depends on FindDotLinkLine having run since the last change.
        Line currentLine = allLineList[lineIndex];
        LineObject currentLineObject = new LineObject();
        int ColorIdx = 0;
        if (type==1)
        {
            // The links are copied into the shared buffer, which is emptied at the end so the next
            // call starts with nothing in it.
            for (int ix = 0; ix < currentLine.dot1.connectedLineList.Count; ix++)
            {
                connectedLineBuffer.Add(currentLine.dot1.connectedLineList[ix]);
            }
            for (int ix = 0; ix < connectedLineBuffer.Count; ix++)
            {
                Line tempLine = connectedLineBuffer[ix];
                // Only the end equal to releasedDot is moved; dot2 is tested before dot1.
                if (tempLine.dot2.Equals(releasedDot))
                {
                    currentLineObject = tempLine.lineObject;
                    ColorIdx = tempLine.ColorIndex;
                    currentLineObject.SetItemInfo(ColorIdx);
                    currentLineObject.gameObject.SetActive(true);
                    // The fixed marker is hidden on the old end before the end is reassigned, then
                    // shown on FixedDot in the line's color.
                    tempLine.dot2.fixedDotObject.objFixed.SetActive(false);
                    tempLine.dot2 = FixedDot;
                    tempLine.dot2.fixedDotObject.objFixed.SetActive(true);
                    tempLine.dot2.fixedDotObject.ShowFixedDot(tempLine.ColorIndex);
                    // The midpoint uses world positions (rtfmDot.position), while the angle and
                    // length below use anchored positions of RtfmCached.
                    float xx = (tempLine.dot2.dotObject.rtfmDot.position.x + tempLine.dot1.dotObject.rtfmDot.position.x);
                    float yy = (tempLine.dot2.dotObject.rtfmDot.position.y + tempLine.dot1.dotObject.rtfmDot.position.y);
                    Vector3 midPos = new Vector3(xx * 0.5f, yy * 0.5f, 0);
                    currentLineObject.TfmCached.position = midPos;
                    float currentAngle = CalculateLineAngle(tempLine);
                    float currentLength = CalculateLineLength(tempLine);
                    currentLineObject.TfmCached.localRotation= Quaternion.Euler(0, 0, currentAngle);
                    // The graphic spans the new length through its x size.
                    currentLineObject.SetSizeDeltaX(currentLength);
                }
                else if(tempLine.dot1.Equals(releasedDot))
                {
                    currentLineObject = tempLine.lineObject;
                    ColorIdx = tempLine.ColorIndex;
                    currentLineObject.SetItemInfo(ColorIdx);
                    currentLineObject.gameObject.SetActive(true);
                    tempLine.dot1.fixedDotObject.objFixed.SetActive(false);
                    tempLine.dot1 = FixedDot;
                    tempLine.dot1.fixedDotObject.objFixed.SetActive(true);
                    tempLine.dot1.fixedDotObject.ShowFixedDot(tempLine.ColorIndex);
                    float xx = (tempLine.dot2.dotObject.rtfmDot.position.x + tempLine.dot1.dotObject.rtfmDot.position.x);
                    float yy = (tempLine.dot2.dotObject.rtfmDot.position.y + tempLine.dot1.dotObject.rtfmDot.position.y);
                    Vector3 midPos = new Vector3(xx * 0.5f, yy * 0.5f, 0);
                    currentLineObject.TfmCached.position = midPos;
                    float currentAngle = CalculateLineAngle(tempLine);
                    float currentLength = CalculateLineLength(tempLine);
                    currentLineObject.TfmCached.localRotation = Quaternion.Euler(0, 0, currentAngle);
                    currentLineObject.SetSizeDeltaX(currentLength);
                }
            }
        }
        else
        {
            // Same procedure, following dot2's links.
            for (int ix = 0; ix < currentLine.dot2.connectedLineList.Count; ix++)
            {
                connectedLineBuffer.Add(currentLine.dot2.connectedLineList[ix]);
            }
            for (int ix = 0; ix < connectedLineBuffer.Count; ix++)
            {
                Line tempLine = connectedLineBuffer[ix];
                if (tempLine.dot2.Equals(releasedDot))
                {
                    currentLineObject = tempLine.lineObject;
                    ColorIdx = tempLine.ColorIndex;
                    currentLineObject.SetItemInfo(ColorIdx);
                    currentLineObject.gameObject.SetActive(true);
                    tempLine.dot2.fixedDotObject.objFixed.SetActive(false);
                    tempLine.dot2 = FixedDot;
                    tempLine.dot2.fixedDotObject.objFixed.SetActive(true);
                    tempLine.dot2.fixedDotObject.ShowFixedDot(tempLine.ColorIndex);
                    float xx = (tempLine.dot2.dotObject.rtfmDot.position.x + tempLine.dot1.dotObject.rtfmDot.position.x);
                    float yy = (tempLine.dot2.dotObject.rtfmDot.position.y + tempLine.dot1.dotObject.rtfmDot.position.y);
                    Vector3 midPos = new Vector3(xx * 0.5f, yy * 0.5f, 0);
                    currentLineObject.TfmCached.position = midPos;
                    float currentAngle = CalculateLineAngle(tempLine);
                    float currentLength = CalculateLineLength(tempLine);
                    currentLineObject.TfmCached.localRotation = Quaternion.Euler(0, 0, currentAngle);
                    currentLineObject.SetSizeDeltaX(currentLength);
                }
                else if (tempLine.dot1.Equals(releasedDot))
                {
                    currentLineObject = tempLine.lineObject;
                    ColorIdx = tempLine.ColorIndex;
                    currentLineObject.SetItemInfo(ColorIdx);
                    currentLineObject.gameObject.SetActive(true);
                    tempLine.dot1.fixedDotObject.objFixed.SetActive(false);
                    tempLine.dot1 = FixedDot;
                    tempLine.dot1.fixedDotObject.objFixed.SetActive(true);
                    tempLine.dot1.fixedDotObject.ShowFixedDot(tempLine.ColorIndex);
                    float xx = (tempLine.dot2.dotObject.rtfmDot.position.x + tempLine.dot1.dotObject.rtfmDot.position.x);
                    float yy = (tempLine.dot2.dotObject.rtfmDot.position.y + tempLine.dot1.dotObject.rtfmDot.position.y);
                    Vector3 midPos = new Vector3(xx * 0.5f, yy * 0.5f, 0);
                    currentLineObject.TfmCached.position = midPos;
                    float currentAngle = CalculateLineAngle(tempLine);
                    float currentLength = CalculateLineLength(tempLine);
                    currentLineObject.TfmCached.localRotation = Quaternion.Euler(0, 0, currentAngle);
                    currentLineObject.SetSizeDeltaX(currentLength);
                }
            }
        }
        // No connectedLineList is updated here; NewStep rebuilds the links after this call.
        connectedLineBuffer.Clear();
    }
    /// <summary>
    /// Moves every line ending at releasedDot onto FixedDot. The first line in allLineList with
    /// releasedDot as an end decides which end's links are followed, then FindDotLinkLine rebuilds
    /// the links. Returns true in every case, even when no line touches releasedDot.
    /// </summary>
    public bool NewStep(Dot FixedDot, Dot releasedDot)
    {
        for (int i=0;i<allLineList.Count;i++)
        {
            if (allLineList[i].dot1.Equals(releasedDot))
            {
                LineFixedPos(i, FixedDot, releasedDot, 1);
                break;
            }
            else if(allLineList[i].dot2.Equals(releasedDot))
            {
                LineFixedPos(i, FixedDot, releasedDot, 2);
                break;
            }
        }
        FindDotLinkLine();
        return true;
    }
    /// <summary>
    /// Replaces selectedLine A-B with A-C and B-C, where C is releasedDot, then re-splits all lines
    /// at released dots. Returns false, with the board unchanged, when C is an end of the selected
    /// line or IsImpossibleToStep flags a conflict. The out lists and commandData record what was
    /// removed and created.
    /// </summary>
    public bool Step(Line selectedLine, Dot releasedDot, out List<Line> toRemove, out List<Line> toCreate, out CommandData commandData, out BehaviourData behaviourData) {
        toRemove = new List<Line>();
        toCreate = new List<Line>();
        commandData = new CommandData();
        behaviourData = new BehaviourData();

        // Ends are fetched from the grid by coordinates, so the new lines use the board's own Dot
        // instances.
        Dot draggedDot1 = this[selectedLine.dot1.x, selectedLine.dot1.y];
        Dot draggedDot2 = this[selectedLine.dot2.x, selectedLine.dot2.y];

        // Both candidate lines are built with value 1 before any validation.
        Line addedLine = new Line(draggedDot1, releasedDot, this, 1);
        Line addedLine2 = new Line(draggedDot2, releasedDot, this, 1);

        if(selectedLine.dot1.Equals(releasedDot) || selectedLine.dot2.Equals(releasedDot)) {
            return false;
        }

        List<Line> failLineList;
        // failLineList is not used afterwards; only the boolean decides.
        if (this.IsImpossibleToStep(selectedLine, addedLine, addedLine2, out failLineList)) {
            return false;
        }

        behaviourData.SetData(selectedLine, releasedDot);

        allLineList.Remove(selectedLine);
        toRemove.Add(selectedLine);
        commandData.Remove(selectedLine);
        allLineList.Add(addedLine);
        allLineList.Add(addedLine2);
        toCreate.Add(addedLine);
        toCreate.Add(addedLine2);
        commandData.Create(addedLine);
        commandData.Create(addedLine2);

        // Computed after the new lines are added, so their ends and overlaps count as split
        // points.
        List<Dot> releasedDotList = this.CalculateReleasedDotList(this.allLineList);

        List<Line> createdList;
        // Iterates a copy because allLineList changes inside the loop; pieces added by a split are
        // not split again in this pass.
        List<Line> tempLineList = new List<Line>(allLineList);
        for (int i = 0; i < tempLineList.Count; i++) {
            Line line = tempLineList[i];
            
            if (line.SplitToLine(this, releasedDotList, out createdList)) {
                allLineList.Remove(line);
                // A line created in this same step and now split is taken off toCreate and its
                // creation is cancelled instead of being recorded as a removal, so the record
                // never removes a line it did not create.
                if (toCreate.Remove(line)) {
                    commandData.CancelCreating(line);
                }
                else {
                    toRemove.Add(line);
                    commandData.Remove(line);
                }
                allLineList.AddRange(createdList);
                toCreate.AddRange(createdList);
                commandData.CreateList(createdList);
            }
        }
        return true;
    }

    /// <summary>
    /// Dry run of Step that changes nothing and reports which new lines would fail: 1 for the line
    /// from selectedLine.dot1 and 2 for the one from dot2. An empty list means neither check
    /// flagged a problem.
    /// </summary>
    public List<int> VirtualStep(Line selectedLine, Dot releasedDot) {
        List<int> failIdList = new List<int>();
        Dot d1 = this[selectedLine.dot1.x, selectedLine.dot1.y];
        Dot d2 = this[selectedLine.dot2.x, selectedLine.dot2.y];

        Line addedLine = new Line(d1, releasedDot, this, 1);
        Line addedLine2 = new Line(d2, releasedDot, this, 1);

        if (selectedLine.dot1.Equals(releasedDot)) {
            failIdList.AddIfNotContains(1);
        }

        if (selectedLine.dot2.Equals(releasedDot)) {
            failIdList.AddIfNotContains(2);
        }


        List<Line> tempLineList;
        // FindImpossibleCaseAll does not stop at the first conflict, so both ids can be reported
        // together.
        if (this.FindImpossibleCaseAll(selectedLine, addedLine, addedLine2, out tempLineList)) {
            if (tempLineList.Contains(addedLine)) {
                failIdList.AddIfNotContains(1);
            }
            if (tempLineList.Contains(addedLine2)) {
                failIdList.AddIfNotContains(2);
            }
        }

        return failIdList;
    }

    /// <summary>
    /// Splits allLineList at its released dots without recording any command data.
    /// </summary>
    public void StepOnlySplit() {
        List<Line> make;
        List<Line> tempLineList = new List<Line>(allLineList);
        List<Dot> releasedDotList =  this.CalculateReleasedDotList(this.allLineList);
        for (int i = 0; i < tempLineList.Count; i++) {
            Line line = tempLineList[i];
            if (line.SplitToLine(this, releasedDotList, out make)) {
                allLineList.Remove(line);
                allLineList.AddRange(make);
            }
        }
    }

    /// <summary>
    /// Same split applied to the given list, which is modified in place; the released dots are
    /// computed from that list alone.
    /// </summary>
    public void StepOnlySplit(List<Line> list) {
        List<Line> make;
        List<Line> tempLineList = new List<Line>(list);
        List<Dot> releasedDotList =  this.CalculateReleasedDotList(list);
        for (int i = 0; i < tempLineList.Count; i++) {
            Line line = tempLineList[i];
            if (line.SplitToLine(this, releasedDotList, out make)) {
                list.Remove(line);
                list.AddRange(make);
            }
        }
    }

    /// <summary>
    /// Collects the dots where lines must be split: every distinct endpoint, then every dot that
    /// appears in the SplitToDot results of two or more lines. For example, if two lines both list
    /// (2,2), its count reaches 2 and it is added.
    /// </summary>
    private List<Dot> CalculateReleasedDotList(List<Line> lineList) {
        List<Dot> releasedDotList = new List<Dot>();
        Dictionary<Dot, int> innerOverlapCheckMap = new Dictionary<Dot, int>();
           for (int i = 0; i < lineList.Count; i++) {
                Dot currentDot1 = lineList[i].dot1;
                Dot currentDot2 = lineList[i].dot2;
                // List.Contains uses Dot.Equals, so endpoints are kept distinct by coordinates.
                if (!releasedDotList.Contains(currentDot1)) {
                    releasedDotList.Add(currentDot1);
                }

                if (!releasedDotList.Contains(currentDot2)) {
                    releasedDotList.Add(currentDot2);
                }
            }

            for (int i = 0; i < lineList.Count; i++) {
                List<Dot> testRetList = lineList[i].SplitToDot(this, false);
                testRetList.ForEach(splitDot => {
                    if (!innerOverlapCheckMap.ContainsKey(splitDot)) {
                        innerOverlapCheckMap.Add(splitDot, 1);
                    }
                    else {
                        innerOverlapCheckMap[splitDot]++;
                    }
                });
            }

            foreach (KeyValuePair<Dot, int> entry in innerOverlapCheckMap) {
                int value = entry.Value;
                if (value >= 2) {
                    releasedDotList.Add(entry.Key);
                }
            }

        return releasedDotList;
    }

    /// <summary>
    /// Each line other than toIgnore is tested against createdLine1 and then createdLine2, and the
    /// first conflict ends the loop, so the loop adds at most one line to failLineList. The two new
    /// lines are then tested against each other, which can add both.
    /// </summary>
    public bool IsImpossibleToStep(Line toIgnore, Line createdLine1, Line createdLine2, out List<Line> failLineList) {
        var retIsFail = false;
        failLineList = new List<Line>();

        for (int i = 0; i < allLineList.Count; i++) {
            Line currentLine = allLineList[i];

            // Reference comparison: only the exact selected instance is skipped.
            if (currentLine == toIgnore) {
                continue;
            }

            if (currentLine.IsAcrossOrContains(this, createdLine1)) {
                retIsFail = true;
                if (!failLineList.Contains(createdLine1)) {
                    failLineList.Add(createdLine1);
                }
                break;
            }

            if (currentLine.IsAcrossOrContains(this, createdLine2)) {
                retIsFail = true;
                if (!failLineList.Contains(createdLine2)) {
                    failLineList.Add(createdLine2);
                }
                break;
            }
        }

        if (createdLine1.IsAcrossOrContains(this, createdLine2)) {
            retIsFail = true;
            if (!failLineList.Contains(createdLine1)) {
                failLineList.Add(createdLine1);
            }
            if (!failLineList.Contains(createdLine2)) {
                failLineList.Add(createdLine2);
            }
        }

        return retIsFail;
    }

    /// <summary>
    /// Runs the same tests as IsImpossibleToStep without the early exit, so every conflicting new
    /// line is collected. Inside the loop a new line is not tested against the other new line if
    /// that line is already in allLineList; that pair is tested once after the loop.
    /// </summary>
    public bool FindImpossibleCaseAll(Line toIgnore, Line createdLine1, Line createdLine2, out List<Line> failLineList) {
        var retIsFail = false;
        failLineList = new List<Line>();

        for (int i = 0; i < allLineList.Count; i++) {
            Line currentLine = allLineList[i];

            if (currentLine == toIgnore) {
                continue;
            }

            if (currentLine != createdLine2) {
                if (currentLine.IsAcrossOrContains(this, createdLine1)) {
                    retIsFail = true;
                    if (!failLineList.Contains(createdLine1)) {
                        failLineList.Add(createdLine1);
                    }
                }
            }
            
            if (currentLine != createdLine1) {
                if (currentLine.IsAcrossOrContains(this, createdLine2)) {
                    retIsFail = true;
                    if (!failLineList.Contains(createdLine2)) {
                        failLineList.Add(createdLine2);
                    }
                }
            }
        }

        if (createdLine1.IsAcrossOrContains(this, createdLine2)) {
            retIsFail = true;
            if (!failLineList.Contains(createdLine1)) {
                failLineList.Add(createdLine1);
            }
            if (!failLineList.Contains(createdLine2)) {
                failLineList.Add(createdLine2);
            }
        }

        return retIsFail;
    }

    /// <summary>
    /// Releases the scene objects of every dot, fixed dot and line, clears the link lists, then
    /// resets the board through Clear. When dotArray is null, only the lines are released.
    /// </summary>
    public void Destroy() {
        if (dotArray != null) {
            // Dimensions come from the array itself, not from the height and width fields.
            int height = dotArray.GetLength(0);
            int width = dotArray.GetLength(1);

            for (int row = 0; row < height; row++) {
                for (int column = 0; column < width; column++) {
                    if (dotArray[row, column] == null) {
                        continue;
                    }

                    // NOTE: Dot destroy
                    if (dotArray[row, column].dotObject != null) {
                        dotArray[row, column].dotObject.Abandon(true);
                    }

                    // NOTE: FixedDot destroy
                    if (dotArray[row, column].fixedDotObject != null) {
                        dotArray[row, column].fixedDotObject.Abandon(true);
                    }

                    dotArray[row, column].connectedLineList.Clear();
                }
            }
        }

        this.allLineList.ForEach(line => {
            if (line != null && line.lineObject != null) {
                line.lineObject.Abandon(true);
            }
        });

        Clear();
    }

    /// <summary>
    /// True when every line in allLineList has a coordinate match in list and the two counts are
    /// equal.
    /// </summary>
    public bool IsMatchCompletely(List<Line> list) {
        for (int i = 0; i < allLineList.Count; i++) {
            Dot dot1 = allLineList[i].dot1;
            Dot dot2 = allLineList[i].dot2;

            Line line = PuzzleUtil.FindLine(list, dot1.x, dot1.y, dot2.x, dot2.y);
            if (line == null) {
                return false;
            }
        }

        return list.Count == allLineList.Count;
    }

    /// <summary>
    /// Compares the answer data of two levels, not the lines currently drawn. Each board expands
    /// its own loadedLevel.answerPointArray on its own grid and splits the result. Every split line
    /// of this board must match one of the other's, and the counts must be equal. Both boards need
    /// loadedLevel set, which only LoadLevel does.
    /// </summary>
    public bool IsMatchAnswer(Board board) {
        List<Line> answerList = board.DrawAnswerLine(board.loadedLevel);
        List<Line> splitAnswerList = board.LoadAllSplitLineList(answerList);

        List<Line> questionList = DrawAnswerLine(this.loadedLevel);
        List<Line> splitQuestionList = LoadAllSplitLineList(questionList);

        for (int i = 0; i < splitQuestionList.Count; i++) {
            Line answer = splitQuestionList[i];
            int index = splitAnswerList.FindIndex(current =>
                current.IsMatch(answer));
            if (index < 0) {
                return false;
            }
        }

        return splitAnswerList.Count == splitQuestionList.Count;
    }
}


/// <summary>
/// Grid point at (x, y), with its scene objects and the lines that end on it.
/// </summary>
public class Dot {
    public int x;
    public int y;
    public DotObject dotObject;
    public DotObject fixedDotObject;
    public int value;
    /// <summary>
    /// Filled by Board.FindDotLinkLine and out of date after any change to the board's lines until
    /// that method runs again.
    /// </summary>
    public List<Line> connectedLineList = new List<Line>();
    public Dot(int xPos, int yPos) {
        this.x = xPos;
        this.y = yPos;
    }

    public override string ToString() {
        return "" + this.x + "," + this.y;
    }

    /// <summary>
    /// Equality is by coordinates only, so two Dot instances at one grid point are equal even when
    /// their links or scene objects differ.
    /// </summary>
    public override bool Equals(object obj) {
        if (!(obj is Dot)) {
            return false;
        }

        Dot other = obj as Dot;
        return x == other.x && y == other.y;
    }
}
