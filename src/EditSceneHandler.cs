/*
 * Edit scene that drives an EditCtrl and a minimap from inspector fields. Each frame Update
 * compares packageName, levelIndex and sequence with their last seen values. On a change it loads
 * the matching level into both controllers and passes the edit mode on to the EditCtrl. The first
 * OnEnterView wires both controllers to the scene camera and installs HandleOnStep, which keeps
 * running distance and area totals per move.
 */
using PriveLio;
using Data;
using Holoville.HOTween;
using UnityEngine;
using UnityEngine.EventSystems;
using SeltaVex;
using Dradarex.UnityCommon;

public class EditSceneHandler : UGUIScene
{
    public EditCtrl editCtrl;
    public MiniCtrl minimapCtrl;

    private bool __isInitScene;

    private Coroutine coLoadLevel = null;

    public GameObject objUndoButton;

    [Header("Level")]
    public string packageName = null;
    string __packageName = null;
    public int levelIndex;
    int __levelIndex;

    [Header("Edit Mode")]
    public int sequence;
    int __sequence;

    private void Update()
    {
        // A changed package name or level index loads that level, when the data holds it.
        bool packageChanged = SetPropUtil.SetClass<string>(ref __packageName, packageName);
        if (packageChanged || __levelIndex != levelIndex)
        {
            // The index is recorded even when no level is found, so a missing level is looked up
            // again only after one of the fields changes.
            __levelIndex = levelIndex;
            Level level = DataContainer<Root>.Data.FindLevel(packageName, levelIndex);
            if (level != null)
            {
                LoadLevel(level);
            }
        }

        if (__sequence != sequence)
        {
            __sequence = sequence;
            editCtrl.editInfo.sequence = sequence;
        }
    }

    public override void DoDataExchange()
    {
    }

    public override void OnEscape()
    {
        Debug.Log("OnEscape:EditScene");
    }

    private void Initialize()
    {
        // Runs once; later OnEnterView calls return here, so handlers and the cursor are not set
        // up twice.
        if (__isInitScene)
        {
            return;
        }

        __isInitScene = true;

        editCtrl.Initialize(sceneMainCamera);
        editCtrl.handleOnClear = null;
        editCtrl.handleOnStep = null;

        editCtrl.cursor.Initialize(sceneMainCamera, sceneMainCanvas, editCtrl);

        editCtrl.currentColorIndex = 0;
        editCtrl.cursor.colorIndex = 0;

        // Only the step handler is installed; handleOnClear stays null.
        editCtrl.handleOnStep = HandleOnStep;

        minimapCtrl.Initialize(sceneMainCamera);
        minimapCtrl.currentColorIndex = 0;
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        Initialize();
    }

    public void LoadLevel(Level level)
    {
        // The lock taken here is released at the end of PostProcessOfLoadLevel.
        LockImpl(string.Empty);

        Debug.Log("level is loaded : " + level.key + "(" + level.levelIndex + ")");

        if (coLoadLevel != null)
        {
            StopCoroutine(coLoadLevel);
        }

        editCtrl.LoadLevel(level);
        minimapCtrl.LoadLevel(level);

        // The layout is forced up to date before PostProcessOfLoadLevel caches dot screen
        // positions.
        Canvas.ForceUpdateCanvases();

        PostProcessOfLoadLevel();

        ShowUndoButton(false);
    }

    private void PostProcessOfLoadLevel()
    {
        editCtrl.PostProcessOfLoadLevel();
        minimapCtrl.PostProcessOfLoadLevel();

        editCtrl.CachingDotScreenPos();
        minimapCtrl.CachingDotScreenPos();

        ReCalculatePuzzleMeter();

        UnlockImpl();
    }

    private void ReCalculatePuzzleMeter()
    {
        // Screen distance between the first two dots of row 0: dots at x = 100 and x = 180 give a
        // meter of 80. The board needs at least two columns.
        Vector3 posA = editCtrl.board.dotArray[0, 0].dotObject.cachedScreenSpacePos;
        Vector3 posB = editCtrl.board.dotArray[0, 1].dotObject.cachedScreenSpacePos;

        Constants.PlayScene.PUZZLE_METER = Vector2.Distance(posA, posB);
    }

    public void LeaveLevel()
    {
        editCtrl.ProcessLeaveOrClear();
        minimapCtrl.ProcessLeaveOrClear();
        ShowUndoButton(false);
    }

    public override void OnLeaveView()
    {
        LineObject.ClearAll(true);
        DotObject.ClearAll(true);
        LineShineEffect.ClearAll(true);
    }

    public void ShowUndoButton(bool show)
    {
        CBUtility.SetActiveOptimizely(objUndoButton, show);
    }

    public void HandleOnClickUndoButton()
    {
        editCtrl.ClearCursor();
    }

    void HandleOnStep(PuzzleCtrl.ActionType actionType)
    {
        if (actionType == PuzzleCtrl.ActionType.UNDO)
        {
            // Undo removes the last step's values from both sums; Stack.Pop throws if no step was
            // recorded.
            editCtrl.editInfo.sumOfDistance -= editCtrl.editInfo.distanceStack.Pop();
            editCtrl.editInfo.sumOfArea -= editCtrl.editInfo.areaStack.Pop();

            return;
        }

        // Every other step adds the drag's distance and area to the sums and pushes them for a
        // later undo.
        float dis = PuzzleCtrl.CalcMoveDistance(editCtrl.cursor.dragStartedLine, editCtrl.cursor.focusedDot);
        float area = PuzzleCtrl.CalcMoveArea(editCtrl.cursor.dragStartedLine, editCtrl.cursor.focusedDot);

        editCtrl.editInfo.sumOfDistance += dis;
        editCtrl.editInfo.sumOfArea += area;

        editCtrl.editInfo.distanceStack.Push(dis);
        editCtrl.editInfo.areaStack.Push(area);
    }
}
