/*
 * Unity's event system calls the three pointer handlers on this component, and each passes its
 * PointerEventData to the matching delegate field, or does nothing while that field is null.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Hands the board's pointer events on to the delegates PuzzleCtrl registers.
/// </summary>
public class PuzzleEventTrigger : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
	public delegate void EventTriggerDel(PointerEventData eventData);

	/// <summary>
	/// These are plain delegate fields, not events, so assigning one with = replaces any earlier
	/// handler.
	/// </summary>
	public EventTriggerDel onPointerDown;
	public EventTriggerDel onDrag;
	public EventTriggerDel onPointerUp;

	public void OnPointerDown(PointerEventData eventData)
	{
		if (onPointerDown != null)
			onPointerDown(eventData);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (onDrag != null)
			onDrag(eventData);
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (onPointerUp != null)
			onPointerUp(eventData);
	}
}
