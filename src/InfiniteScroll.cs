/*
 * Recycles a fixed pool of cloned items so a list of limited.max entries can scroll along one axis
 * inside a parent ScrollRect. Set builds a prefix-sum table of item lengths, clones
 * instantateItemCount items and lets the sibling IInfiniteScrollSetup fill them. Refresh rebuilds
 * the table and lays the same pool out again from index 0. Each Update derives the first visible
 * index from the content position and moves items from one end of itemList to the other to follow
 * it, raising onUpdateItem for each moved item. With snap on, a release flagged by SnapScrollRect
 * tweens the content to an item boundary, and isPageMove tweens to PageMoveIndex.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Holoville.HOTween;

public class InfiniteScroll : UIBehaviour
{
    [Serializable]
    public class OnItemPositionChange : UnityEngine.Events.UnityEvent<int, ScrollItem> { }
    [SerializeField]
    private ScrollItem itemPrototype;
    [Range(0, 30)]
    [SerializeField] private int instantateItemCount = 9;
    public bool initOnStart = false;
    [NonSerialized]
    public bool started;
    [NonSerialized]
    public System.Collections.Generic.LinkedList<ScrollItem> itemList = new System.Collections.Generic.LinkedList<ScrollItem>();
    public OnItemPositionChange onUpdateItem = new OnItemPositionChange();
    [SerializeField]
    public Direction direction = Direction.Vertical;
    public enum Direction
    {
	    Vertical, Horizontal
    }
    
    private float _itemSize = -1;
    
    public System.Action<int, int> onUpdatePage;
    public bool callbackPageIndex = false;
    
    private void Log(string log) {
    }
    /// <summary>
    /// Scans for the first prefix sum not below pos and steps back one: with sums [0,100,200] and
    /// pos 150 the loop stops at i=2 and returns 1; any pos of 0 or less returns 0.
    /// </summary>
    private int GetFloorIndex(float pos){
        int i = 0;
        for(;i < lengthSumList.Count && GetTotalLength(i) < pos; i++){ }
        return Mathf.Clamp(i - 1,0,lengthSumList.Count);
    }
    
    private int __prevScrollIndex = 0;
    /// <summary>
    /// Vertical content moves up (positive y) as the list advances, while horizontal content moves
    /// left, hence the negated x. The comparison is strict: with sums [0,100,200] an offset of
    /// exactly 100 returns 1. An offset past every sum falls back to 0.
    /// </summary>
    private int ScrollIndex{
        get{
            if (direction == Direction.Vertical) {
                float anchorValue = rectTransform.anchoredPosition.y;
                if (anchorValue < 0) {
                    return 0;
                }
                
                for (int i = 0;i < lengthSumList.Count; i++) {
                    if (anchorValue < lengthSumList[i]) {
                        return Mathf.Clamp(i - 1, 0, lengthSumList.Count);
                    }
                }
                return 0;
            } else {
                float anchorValue = -rectTransform.anchoredPosition.x;
                if (anchorValue < 0) {
                    return 0;
                }
                
                for (int i = 0;i < lengthSumList.Count; i++) {
                    if (anchorValue < lengthSumList[i]) {
                        return Mathf.Clamp(i - 1, 0, lengthSumList.Count);
                    }
                }
                return 0;
            }
        }
    }

    public void RegisterPageCallback(Action<int, int> callback)
    {
        callbackPageIndex = true;
        onUpdatePage = callback;
    }

    
    RectTransform _rectTransform;
    protected RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
                _rectTransform = this.GetComponent<RectTransform>();
            return _rectTransform;
        }
    }
    
    /// <summary>
    /// Opposite sign to ScrollIndex: content scrolled forward gives a negative value, which Update
    /// turns into a distance with Mathf.Abs, and overscroll before the first item gives a positive
    /// value, which Update treats as 0.
    /// </summary>
    private float anchoredPosition
    {
        get {
            if (direction == Direction.Vertical) {
                return -rectTransform.anchoredPosition.y;
            } else {
                return rectTransform.anchoredPosition.x;
            }
        }
    }
    
    public float itemSize
    {
        get
        {

            // -1 marks "not yet read"; the prototype's size along the scroll axis is cached on
            // first access, and the value stays -1 while no prototype is assigned.
            if (itemPrototype != null && _itemSize == -1)
            {
                if (direction == Direction.Vertical) {
                    _itemSize = itemPrototype.RtfmCached.sizeDelta.y;
                } else {
                    _itemSize = itemPrototype.RtfmCached.sizeDelta.x;
                }
            }
            return _itemSize;
        }
    }
    public ItemControllerLimited limited;
    
    /// <summary>
    /// Entry i is the start offset of item i along the axis; it holds limited.max + 1 entries,
    /// beginning with 0.
    /// </summary>
    System.Collections.Generic.List<float> lengthSumList = new System.Collections.Generic.List<float>();
    
    public bool snap = false;//true then trigger driftless mode for snap
    [NonSerialized]
    public float scrollPower = 1f;
    /// <summary>
    /// Direction of the latest movement: 1 forward, -1 backward, 0 after Refresh; it chooses the
    /// sign of the snap step.
    /// </summary>
    [NonSerialized]
    public int lastDirection;
    float prevValue;
    [NonSerialized]
    public bool released = false;
    
    public int PageMoveIndex = 0;
    public bool isPageMove = false;
    
    /// <summary>
    /// Kept so Refresh and a new drag in SnapScrollRect can kill a running snap before moving the
    /// content themselves.
    /// </summary>
    public Tweener tweener;
    
    /// <summary>
    /// 지정한 인덱스의 위치값을 얻는다
    /// Set 후에 사용할 수 있다
    /// </summary>
    /// <returns>리스트의 인덱스의 위치값</returns>
    /// <param name="index">Index.</param>
    public float GetTotalLength(int index)
    {
        return lengthSumList[index];
    }
    
    public float GetTotalLengthWhenSetSize(int index)
    {
        // Only the upper end is clamped; an index past the table returns the last offset, the full
        // list length.
        if (index > lengthSumList.Count-1) {
            index = lengthSumList.Count-1;
        }
        return GetTotalLength(index);
    }

    
    public float GetTotalLengthWhenInstantiate(int index)
    {
        if (index < 0) {
            index = 0;
        }

        if (index < lengthSumList.Count) {
            return GetTotalLength(index);
        } else {
            Log("GetTotalLengthWhenInstantiate.index > count");
            // Past the table the slot gets twice the last offset: with a total length of 900, any
            // such index is placed at 1800.
            return GetTotalLength(lengthSumList.Count - 1) * 2;
        }
    }

    protected override void Start(){
        // Without initOnStart, Set must be called from outside before Update has items to work
        // with.
        if(!initOnStart){
            return;
        }
        started = true;
        Set();
    }
    void PrecalculateLengthSum(){
        lengthSumList.Clear();
        lengthSumList.Add(0);
        float currentSum = 0;
        // Example: virtual lengths 100 and 150 give [0,100,250], so the second item starts at 100
        // and the list ends at 250.
        for(int i = 0;i < limited.max;i++){
            currentSum += itemPrototype.GetVirtualLength(i);
            lengthSumList.Add(currentSum);
        }  
    }
    public void Set()
    {
        PrecalculateLengthSum();
        IInfiniteScrollSetup setup = GetComponent<IInfiniteScrollSetup>();
               
        ScrollRect scrollRect = GetComponentInParent<ScrollRect>();
        // Locks the parent ScrollRect to this component's axis and makes this transform its
        // content, so user drags move the same RectTransform that ScrollIndex reads.
        if (direction == Direction.Horizontal) {
            scrollRect.horizontal = true;
            scrollRect.vertical = false;
        } else {
            scrollRect.horizontal = false;
            scrollRect.vertical = true;
        }
        scrollRect.content = rectTransform;
        itemList.Clear();
        for (int i = 0; i < instantateItemCount; i++)
        {
            var item = Instantiate(itemPrototype);
            item.RtfmCached.SetParent(this.transform, false);
            item.name = i.ToString();
            itemList.AddLast(item);
            item.ObjCached.SetActiveOptimizely (true);
            setup.OnUpdateItem(i, item);
            
            if (direction == Direction.Vertical) {
                // Vertical items stack downward, so their y offset is negative; horizontal items
                // go right with a positive x.
                item.RtfmCached.anchoredPosition = new Vector2(0, -GetTotalLengthWhenInstantiate(i));
            } else {
                item.RtfmCached.anchoredPosition = new Vector2(GetTotalLengthWhenInstantiate(i), 0);
            }
        }
        // The prototype is hidden only after cloning, and each clone is activated explicitly, so
        // clones never inherit the inactive state.
        this.itemPrototype.ObjCached.SetActiveOptimizely (false);
        setup.OnPostSetupItems(this);
    }
    
    [ContextMenu("Refresh")]
    public void Refresh()
    {
        PrecalculateLengthSum();
        // Resetting the direction, previous position and previous index keeps the next Update from
        // recycling items for the scroll index that applied before the reset.
        lastDirection = 0;
        prevValue = 0;
        __prevScrollIndex = 0;
        // The running snap tween is killed before the position is zeroed; otherwise it would keep
        // animating the content toward its old target.
        if (tweener != null)
        {
            HOTween.Kill(tweener);
            tweener = null;
        }
        rectTransform.anchoredPosition = Vector2.zero;

        IInfiniteScrollSetup setup = GetComponent<IInfiniteScrollSetup>();
        
        int index = 0;
        foreach (ScrollItem item in itemList)
        {
            item.name = index.ToString();
        	// Sibling order is put back to match list order, since recycling moves items within
        	// itemList but not in the hierarchy.
        	item.transform.SetSiblingIndex (index);
					setup.OnUpdateItem(index, item);
        	if (direction == Direction.Vertical) {
        	    item.RtfmCached.anchoredPosition = new Vector2(0, -GetTotalLengthWhenInstantiate(index));
        	} else {
        	    item.RtfmCached.anchoredPosition = new Vector2(GetTotalLengthWhenInstantiate(index), 0);
        	}
						index++;
        }

        setup.OnPostSetupItems(this);
    }
    
    void Update() {
        if (itemList.First == null) {
            return;
        }

        // ScrollIndex is read before any snap starts, and UpdatePrevPos runs before the snap
        // decision so lastDirection includes this frame's movement.
        int scroll = ScrollIndex;
        
        UpdatePrevPos();
        if (snap && released)
        {
            released = false;
            // Example with sums [0,100,200,300] and distance 250: GetFloorIndex gives 2. Moving
            // forward with power 0 the step is 1, giving target 3, the next boundary. Moving
            // backward with power 0 the step is 0, so the target stays 2, the start of the current
            // item. Each extra whole point of power adds one item either way.
            int diff = Mathf.FloorToInt(this.scrollPower);

            float start = this.anchoredPosition > 0 ? 0 : Mathf.Abs(this.anchoredPosition);
            Log("released.anchor : " + start);
            int targetIndex = GetFloorIndex(start);
            int pageStep = lastDirection == 1 ? 1 + diff : -diff;
            Log("released.amount,diff : " + targetIndex + "," + pageStep);
            // The target is clamped to a valid item index, so a strong flick near either end stops
            // at the first or last item.
            targetIndex = Mathf.Clamp(targetIndex + pageStep, 0, limited.max - 1);
            
            PageMoveIndex = targetIndex;

            Log("final released.amount : " + targetIndex);
            float offset = GetTotalLength(targetIndex);
            Vector2 cur = rectTransform.anchoredPosition;
            Log("released.offset : " + offset);
            if (direction == Direction.Horizontal)
            {
                // Horizontal targets use -offset and vertical targets +offset, matching the sign
                // convention ScrollIndex reads back; the other axis keeps its current value.
                tweener = HOTween.To(rectTransform, snapTime, "anchoredPosition", new Vector2(-offset, cur.y));
            }
            else if (direction == Direction.Vertical)
            {
                tweener = HOTween.To(rectTransform, snapTime, "anchoredPosition", new Vector2(cur.x, offset));
            }
        }
        else if (isPageMove)
        {
            released = false;
            isPageMove = false;

            float start = this.anchoredPosition > 0 ? 0 : Mathf.Abs(this.anchoredPosition);
            Log("released.anchor : " + start);

            // PageMoveIndex is used unclamped here, so whoever sets isPageMove must keep it within
            // the prefix table.
            int targetIndex = PageMoveIndex;

            float offset = GetTotalLength(targetIndex);
            Vector2 cur = rectTransform.anchoredPosition;
            Log("released.offset : " + offset);
            if (direction == Direction.Horizontal)
            {
                tweener = HOTween.To(rectTransform, snapTime, "anchoredPosition", new Vector2(-offset, cur.y));
            }
            else if (direction == Direction.Vertical)
            {
                tweener = HOTween.To(rectTransform, snapTime, "anchoredPosition", new Vector2(cur.x, offset));
            }
        }

        // An index outside the table skips recycling and the page callback and leaves
        // __prevScrollIndex unchanged.
        if (scroll < 0 || scroll > lengthSumList.Count - 1)
        {
            return;
        }

        ReplaceItem(__prevScrollIndex, scroll);
        
        if(callbackPageIndex && onUpdatePage != null){//to callback page under event
            int totalPageCount = limited.max;
            // The callback fires only when the index actually changes, passing the new index and
            // limited.max as the page count.
            if(scroll > -1 && scroll < totalPageCount && __prevScrollIndex != scroll){
                onUpdatePage(scroll, totalPageCount);
            }
        }
        __prevScrollIndex = scroll;
    }
    
    void ReplaceItem(int prev, int currentScrollIndex)
    {
        if (prev == currentScrollIndex) {
            return;
        }
        
        this.Log (this.gameObject.name + "," + transform.parent.gameObject.name + "," + prev + "," + currentScrollIndex);
        if (currentScrollIndex > prev) {
            // Forward example with 9 items: going from 2 to 4, j runs 1 then 0 and calls
            // ReplaceNext(11) then ReplaceNext(12), the two new tail slots of the window 4 to 12.
            for (int j = currentScrollIndex - prev - 1; j > -1; --j) {
                ReplaceNext(currentScrollIndex + instantateItemCount - j - 1);
            }
        } else if (currentScrollIndex < prev) {
            // Backward example: going from 4 to 2 calls ReplacePrev(3) then ReplacePrev(2), so the
            // head is refilled in descending order.
            for(int i = 0 ; i < prev - currentScrollIndex; i++){
                ReplacePrev(prev - i - 1);
            }
        }
    }
    
    public float snapTime = 0.5f;

    /// <summary>
    /// Moves the head item to the tail and gives it the new index. Recycled items are reported
    /// through the onUpdateItem event, whereas Set and Refresh call setup.OnUpdateItem, so a filler
    /// has to handle both paths.
    /// </summary>
    void ReplaceNext(int index)
    {
        ScrollItem firstItem = itemList.First.Value;
        itemList.RemoveFirst();
        itemList.AddLast(firstItem);
        firstItem.ObjCached.name = index.ToString();
        float currentSum = GetTotalLengthWhenInstantiate(index);

        if (direction == Direction.Vertical) {
            firstItem.RtfmCached.anchoredPosition = new Vector2(0, -currentSum);
        } else {
            firstItem.RtfmCached.anchoredPosition = new Vector2(currentSum, 0);
        }
        onUpdateItem.Invoke(index, firstItem);
    }
    
    void ReplacePrev(int index)
    {
        ScrollItem lastItem = itemList.Last.Value;

        itemList.RemoveLast();
        itemList.AddFirst(lastItem);

        lastItem.ObjCached.name = index.ToString();
        float currentSum = GetTotalLengthWhenInstantiate(index);
        if (direction == Direction.Vertical) {
            lastItem.RtfmCached.anchoredPosition = new Vector2(0, -currentSum);
        } else {
            lastItem.RtfmCached.anchoredPosition = new Vector2(currentSum, 0);
        }
        onUpdateItem.Invoke(index, lastItem);
    }
    
    void UpdatePrevPos(){
        if (direction == Direction.Horizontal) {
            // Uses localPosition rather than anchoredPosition. Horizontal x decreasing or vertical
            // y increasing counts as forward (1). An unchanged value keeps the previous direction.
            float currentValue = rectTransform.localPosition.x;
            if (prevValue > currentValue) {
                lastDirection = 1;
            } else if (prevValue < currentValue) {
                lastDirection = -1;
            }
            prevValue = rectTransform.localPosition.x;
        } else if (direction == Direction.Vertical) {
            float currentValue = rectTransform.localPosition.y;
            if (prevValue > currentValue) {
                lastDirection = -1;
            } else if (prevValue < currentValue) {
                lastDirection = 1;
            }
            prevValue = rectTransform.localPosition.y;
        }
    }
}
