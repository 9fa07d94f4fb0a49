// Stand-in for Unity's UI packages (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events,
// UnityEngine.Networking), part of the engine stand-in. Values are kept and nothing is drawn; the grid
// layout places its children, a scroll rect moves its content on a drag, events call their listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase { }

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		readonly List<UnityAction<T0, T1>> __listeners = new List<UnityAction<T0, T1>>();
		public void AddListener(UnityAction<T0, T1> call) { __listeners.Add(call); }
		public void RemoveAllListeners() { __listeners.Clear(); }
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in __listeners.ToList()) a(arg0, arg1); }
	}
}

/// <summary>Web requests are not made here; CommonProcess.cs only imports the namespace.</summary>
namespace UnityEngine.Networking { }

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
	}

	public class EventSystem : UIBehaviour { }

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
	}

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
		public GameObject pointerDrag;
		public Camera pressEventCamera;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
	}

	public class Selectable : UIBehaviour
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		public Transition transition = Transition.ColorTint;
		public bool interactable = true;
	}

	public class Button : Selectable { }

	public class Toggle : Selectable
	{
		public ToggleGroup group;
		/// <summary>
		/// isOn is a plain field in this stub, so setting it neither tells the group nor raises a
		/// change event, as setting Unity's Toggle.isOn does.
		/// </summary>
		public bool isOn;
	}

	public class ToggleGroup : UIBehaviour
	{
		public void SetAllTogglesOff()
		{
			foreach (Toggle toggle in FindToggles()) toggle.isOn = false;
		}
		IEnumerable<Toggle> FindToggles()
		{
			// Also counts toggles with no group that sit directly under this object, and inactive
			// ones; Unity's ToggleGroup turns off only the toggles registered with it.
			return Engine.Live().SelectMany(g => g.GetComponents<Toggle>()).Where(t => t.group == this || (t.group == null && t.transform.parent == transform));
		}
	}

	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IInitializePotentialDragHandler
	{
		public enum MovementType { Unrestricted, Elastic, Clamped }
		[SceneLinked] public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;
		public MovementType movementType = MovementType.Elastic;
		public Vector2 velocity;

		protected RectTransform viewRect { get { return (RectTransform)transform; } }

		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { velocity = Vector2.zero; }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }

		/// <summary>Moves the content by the drag along the enabled axes.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null) return;
			// Unlike Unity's ScrollRect, this ignores movementType, content bounds and inertia and
			// adds the pointer delta straight to the position.
			Vector2 p = content.anchoredPosition;
			if (horizontal) p.x += eventData.delta.x;
			if (vertical) p.y += eventData.delta.y;
			content.anchoredPosition = p;
		}
	}

	public abstract class LayoutGroup : UIBehaviour { }

	/// <summary>Places the active children in rows of constraintCount cells from the upper left, centred on the group.</summary>
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize = new Vector2(100, 100);
		public Vector2 spacing = Vector2.zero;
		public int constraintCount = 2;

		internal void Layout()
		{
			List<RectTransform> items = transform.children.Where(c => c.gameObject.__activeSelf).Cast<RectTransform>().ToList();
			if (items.Count == 0) return;
			int columns = Math.Max(1, Math.Min(constraintCount, items.Count));
			int rows = (items.Count + columns - 1) / columns;
			Vector2 step = new Vector2(cellSize.x + spacing.x, cellSize.y + spacing.y);
			Vector2 origin = new Vector2(-(columns - 1) * step.x / 2f, (rows - 1) * step.y / 2f);
			for (int i = 0; i < items.Count; i++)
			{
				items[i].sizeDelta = cellSize;
				items[i].anchoredPosition = new Vector2(origin.x + (i % columns) * step.x, origin.y - (i / columns) * step.y);
			}
		}
	}
}
