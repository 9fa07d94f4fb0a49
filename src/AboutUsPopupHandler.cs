/*
 * Plays an animated credits screen. On entry, Clear resets every tweened element to its hidden
 * start state. CoShowCredit then puts the developer entries in a random order and steps through
 * timed tweens: backgrounds fade in, the title slides down, a blinking label starts, and the
 * scroll pops in. The scroll is filled with cleared levels and then pans its content left at
 * constant speed. Every tween and sequence it starts is queued, so Clear can kill them all,
 * whether the popup is entered again or left.
 */
using Holoville.HOTween;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class AboutUsPopupHandler : UGUIPopup
{
    public Image sprBackground;
    public Image sprInnerBackground;
    public RectTransform rtfmTitle;
    public TextMeshProUGUI sprStudioL;
    public CanvasGroup canvasGroup;
    public GameObject[] objDeveloperArray;


    [Header("Scroll")]
    public InfiniteScroll scroll;
    public SnapScrollRect scrollRoot;
    public RectTransform rtfmContent;

    /// <summary>
    /// Read from the required "isPlayScene" enter parameter; when false, leaving the popup also
    /// clears all line and dot objects.
    /// </summary>
    private bool isPlayScene = false;
    /// <summary>
    /// Holds every tween started by this popup so Clear can kill each one; a tween left running
    /// would keep animating after the popup is reset or closed.
    /// </summary>
    private Queue<Tweener> executedQueue = new Queue<Tweener>();
    /// <summary>
    /// Sequences are queued apart from tweens; the blinking label sequence loops forever and only
    /// stops when Clear kills it.
    /// </summary>
    private Queue<Sequence> executedSequenceQueue = new Queue<Sequence>();


    public override UGUITransitionBase.TransitionType GetTransitionInType()
    {
        return UGUITransitionBase.TransitionType.NONE;
    }

    public override UGUITransitionBase.TransitionType GetTransitionOutType()
    {
        return UGUITransitionBase.TransitionType.NONE;

    }

    public override void DoDataExchange()
    {
        
    }

    public override void OnEscape()
    {
        HandleOnClickScreen();
    }

    public override void OnLeaveView()
    {
        Clear();

        if(isPlayScene == false)
        {
            LineObject.ClearAll();
            DotObject.ClearAll();
        }
    }

    public override void OnPreEnterView(Parameter enterParameter)
    {

    }

    public override void OnEnterView(Parameter enterParameter)
    {
        // The unboxing cast throws if the key holds anything but a bool.
        isPlayScene = (bool)enterParameter["isPlayScene"];

        // Resetting first keeps a second entry from stacking new tweens on top of the previous
        // run's.
        Clear();
        StartCoroutine("CoShowCredit");
    }

    private IEnumerator CoShowCredit()
    {
        List<int> indexList = new List<int>();

        // Draws without replacement from the remaining indices, so each developer gets exactly one
        // slot. With 3 entries: list [0,1,2], draw 2, and its parent becomes sibling 0; list
        // [0,1], draw 0, and it becomes sibling 1; the last one left becomes sibling 2.
        for (int i = 0; i < objDeveloperArray.Length; i++)
        {
            indexList.Add(i);
        }

        int count = indexList.Count;
        for (int i = 0; i < count; i++)
        {
            int randomIndex = Random.Range(0, indexList.Count);
            int progressDevIndex = indexList[randomIndex];

            // The parent transform is what gets reordered and activated, not the developer object
            // itself.
            Transform targetTran = objDeveloperArray[progressDevIndex].transform.parent;
            targetTran.SetSiblingIndex(i);
            CBUtility.SetActiveOptimizely(targetTran.gameObject, true);

            indexList.RemoveAt(randomIndex);
        }

        // Only alpha is tweened to 1; the RGB values are copied from the current color, and Clear
        // zeroed its alpha.
        executedQueue.Enqueue(HOTween.To(sprBackground, 0.5f, "color", new Color(sprBackground.color.r, sprBackground.color.g, sprBackground.color.b, 1.0f)));

        yield return new WaitForSeconds(0.3f);
        // Slides from the y of 180 set in Clear down to -28.
        executedQueue.Enqueue(HOTween.To(rtfmTitle, 0.5f, "localPosition", new Vector3(0, -28.0f, 0)));
        yield return new WaitForSeconds(0.5f);

        executedQueue.Enqueue(HOTween.To(sprInnerBackground, 0.5f, "color", new Color(sprInnerBackground.color.r, sprInnerBackground.color.g, sprInnerBackground.color.b, 1.0f)));

        yield return new WaitForSeconds(0.3f);
        executedQueue.Enqueue(HOTween.To(canvasGroup, 0.5f, "alpha", 1.0f));
        yield return new WaitForSeconds(0.5f);

        // Loops(-1) repeats without end: the label fades out over 0.2 s, back in over 0.2 s, and
        // starts again.
        Sequence seq = new Sequence(new SequenceParms().Loops(-1));
        seq.Append(HOTween.To(sprStudioL, 0.2f, "color", new Color(sprStudioL.color.r, sprStudioL.color.g, sprStudioL.color.b, 0.0f)));
        seq.Append(HOTween.To(sprStudioL, 0.2f, "color", new Color(sprStudioL.color.r, sprStudioL.color.g, sprStudioL.color.b, 1.0f)));
        seq.Play();

        executedSequenceQueue.Enqueue(seq);


        yield return new WaitForSeconds(0.5f);

        // The root must be active before its scale animates up from the 0.01 that Clear set.
        CBUtility.SetActiveOptimizely(scrollRoot.gameObject, true);
        executedQueue.Enqueue(HOTween.To(scrollRoot.transform, 0.5f, "localScale", new Vector3(1.0f, 1.0f, 1.0f)));

        UpdateScroll();

        yield return new WaitForSeconds(0.2f);
        // The content width is read when ScrollToEnd runs, after UpdateScroll has set the item
        // count.
        ScrollToEnd();
    }

    public override void OnShowAnim()
    {

    }

    public override void OnHideAnim()
    {

    }

    private void Clear()
    {
        // Stopping by name only matches a coroutine started with the same string, as in
        // OnEnterView.
        StopCoroutine("CoShowCredit");

        while (executedQueue.Count > 0)
        {
            HOTween.Kill(executedQueue.Dequeue());
        }

        while (executedSequenceQueue.Count > 0)
        {
            HOTween.Kill(executedSequenceQueue.Dequeue());
        }

        sprBackground.color = new Color(sprBackground.color.r, sprBackground.color.g, sprBackground.color.b, 0.0f);
        sprInnerBackground.color = new Color(sprInnerBackground.color.r, sprInnerBackground.color.g, sprInnerBackground.color.b, 0.0f);

        CBUtility.SetActiveOptimizely(scrollRoot.gameObject, false);
        // The scroll begins almost invisible, so the scale tween in CoShowCredit makes it grow
        // into view.
        scrollRoot.transform.localScale = new Vector3(0.01f, 0.01f, 1.0f);

        rtfmContent.localPosition = Vector3.zero;
        canvasGroup.alpha = 0.0f;

        sprStudioL.color = new Color(sprStudioL.color.r, sprStudioL.color.g, sprStudioL.color.b, 0.0f);
        rtfmTitle.localPosition = new Vector3(0, 180.0f, 0);
    }


    /// <summary>
    /// Sets the scroll's item limit to the number of cleared levels. The first call initializes the
    /// scroll with Set; later calls rebuild it with Refresh.
    /// </summary>
    void UpdateScroll()
    {
        List<Data.Level> allClearedLevelList = ClearPuzzleContainer.GetAllClearedLevel();

        int count = allClearedLevelList.Count;
        scrollRoot.infiniteScroll.limited.max = count;

        if (scrollRoot.infiniteScroll.started == false)
        {
            scrollRoot.infiniteScroll.started = true;
            scrollRoot.infiniteScroll.Set();

        }
        else
        {
            scrollRoot.infiniteScroll.Refresh();
        }
    }

    void ScrollToEnd()
    {
        // The duration is the width divided by 100, a constant 100 units per second. A width of
        // 2200 gives a 22-second linear pan to x = -2200.
        float scrollWidth = rtfmContent.sizeDelta.x;

        rtfmContent.localPosition = Vector3.zero;

        TweenParms targetParam = new TweenParms().Prop("localPosition", new Vector3(-scrollWidth, 0, 0)).Ease(EaseType.Linear).OnComplete(HandleOnSuccessEnding);
        executedQueue.Enqueue(HOTween.To(rtfmContent, (scrollWidth / 100.0f), targetParam));
    }

    void HandleOnSuccessEnding()
    {
        Debug.Log("HandleOnSuccessEnding");
    }


    /// <summary>
    /// Also serves as the escape handler, so tapping the screen and pressing back both close the
    /// popup.
    /// </summary>
    public void HandleOnClickScreen()
    {
        Close(null);
    }
    
}
