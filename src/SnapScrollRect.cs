/*
 * Extends ScrollRect to drive InfiniteScroll's snapping and to hand drags between nested scroll
 * views. Starting a drag cancels any running snap tween and records the time, screen position and
 * local start point. Releasing a drag shorter than 0.16 s turns its speed into scrollPower and
 * sets InfiniteScroll.released, so the next Update snaps. With sendEventToParentInCase on, OnDrag
 * watches the accumulated motion. Once it runs mostly across this view's axis, OnDrag ends its own
 * drag, disables itself and restarts the drag on the nearest parent SnapScrollRect, which
 * re-enables this child when that drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Holoville.HOTween;

public class SnapScrollRect : ScrollRect
{
    private SnapScrollRect __parent = null;
    protected SnapScrollRect Parent
    {
        get
        {
            // The search starts at the parent transform so this component never finds itself; the
            // result is cached once found.
            if (__parent == null)
                __parent = transform.parent.GetComponentInParent<SnapScrollRect>();
            return __parent;
        }
    }
    protected SnapScrollRect _child = null;

	[SerializeField]
	public InfiniteScroll infiniteScroll;
    [SerializeField]
    public bool sendEventToParentInCase = false;
    const float ACCUMULATION_LIMIT = 0.2f;
    protected Vector2 __accumulated = Vector2.zero;
    private float __dragStartedTime;
    private Vector3 __dragStartedPos;
    protected bool ShouldBeSentToParent(Vector2 accumulatedOffset)
    {
        // A vertical view gives up the drag when sideways motion dominates, and a horizontal view
        // when vertical motion dominates; equal amounts keep it here.
        if (vertical)
            return accumulatedOffset.x > accumulatedOffset.y;

        if (horizontal)
            return accumulatedOffset.x < accumulatedOffset.y;

        Debug.LogError("value must be vertical or horizontal");

        return false;
    }

    /* 사실 이 변수의 이름이 pointerStartLocalCursor라는것은 param인 전체 content사이즈에 대한 로컬 포지션이라고 하니 혼동쓰 */
    protected Vector2 pointerStartLocalCursor = Vector2.zero;
    /* 스크롤 인식 터치 민감도 조절용 */
    public float moveCriticalPointSize = -1;
    /// <summary>
    /// 스크롤 스냅 배율
    /// </summary>
    public float snapMultiplier = 1;

    public override void OnBeginDrag(PointerEventData eventData)
    {
        // Killing the snap tween before the base drag begins keeps the tween from fighting the
        // finger for the content position.
        if (infiniteScroll.tweener != null)
        {
            HOTween.Kill(infiniteScroll.tweener);
            infiniteScroll.tweener = null;
        }
        __accumulated = Vector2.zero;
        if (sendEventToParentInCase)
            __dragStartedPos = eventData.position;
        __dragStartedTime = Time.time;
        
        pointerStartLocalCursor = Vector2.zero;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out pointerStartLocalCursor);
        base.OnBeginDrag(eventData);
    }
    
    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);

				if(this.infiniteScroll.snap){
						// With snap on, inertia is zeroed so only the snap tween moves the content
						// after release.
						this.velocity = Vector2.zero;
				}

        if (isActiveAndEnabled)
        {
            
            float dragTime = Time.time - __dragStartedTime;

            float power = 0f;

            // Example: a 0.08 s drag gives power 3, scaled by snapMultiplier; drags of 0.16 s or
            // longer give 0, so the snap reaches only the nearest boundary in the drag direction.
            if(dragTime < 0.03f){
                power = 5;
            }else if(dragTime < 0.06f){
                power = 4;
            }else if(dragTime < 0.1f){
                power = 3;
            }else if(dragTime < 0.13f){
                power = 2;
            }else if(dragTime < 0.16f){
                power = 1;
            }
            
            infiniteScroll.scrollPower = power * snapMultiplier;
            Debug.Log("scroll power : " + infiniteScroll.scrollPower);
            infiniteScroll.released = true;
        }

        if (_child != null)
        {
            _child.enabled = true;
            _child = null;
        }
    }

	public override void OnDrag(PointerEventData eventData)
	{
			Vector2 cursor;
			if(!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out cursor))
			{
					return;
			}
	
			// The offset is measured from the drag start, not from the previous event, so holding
			// 10 px away across three events adds 30 to the totals.
			var diff = cursor - pointerStartLocalCursor;
			__accumulated.x += Mathf.Abs(diff.x);
			__accumulated.y += Mathf.Abs(diff.y);

			// The default moveCriticalPointSize of -1 never blocks, since a magnitude can't be
			// negative.
			if(__accumulated.magnitude < this.moveCriticalPointSize)//minimum
			{
					return;//not move
			}

			if (sendEventToParentInCase)
			{
					// 드래그가 먹힌 시점부터 0.2픽셀 이상 움직이긴 기다려준다. 다른 방향으로 후보정 없는 종방향 드래그가 씹히는 부분 방지.
					if (__accumulated.magnitude < ACCUMULATION_LIMIT)
							return;

					if (ShouldBeSentToParent (__accumulated))
					{
							// 드래그 계속 유효하게.
							eventData.position = __dragStartedPos;
							__accumulated = Vector2.zero;
		
							// 새로운 드래그 시작 (ends while still enabled, so the release and its snap are set)
							OnEndDrag (eventData);

							enabled = false; // 일단 스크롤 꺼버리고
							// Redirecting pointerDrag makes the EventSystem deliver the rest of
							// this gesture to the parent, which is initialized and begun as if it
							// had received the drag itself.
							eventData.pointerDrag = Parent.gameObject;
							Parent.OnInitializePotentialDrag (eventData);
							Parent.OnBeginDrag (eventData);
							// The parent keeps this child so its own OnEndDrag can re-enable it.
							Parent._child = this;
		
							return;
					}
			}//sendEventToParentInCase

			base.OnDrag(eventData);
	}
}
