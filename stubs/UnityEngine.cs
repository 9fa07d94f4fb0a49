// Stand-in for the Unity engine (namespace UnityEngine), which is not on this machine and is not rebuilt.
// It keeps the values the game's scripts set and runs their objects the way Unity does: the object tree,
// MonoBehaviour messages, coroutines, Invoke, frames and Time, scenes and prefabs registered by the host
// program (see Engine below), PlayerPrefs in a file, Resources from the output's Resources folder.
// Nothing is drawn and no sound is played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	#region Values

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		public static float Angle(Vector2 from, Vector2 to)
		{
			float d = from.magnitude * to.magnitude;
			if (d < 1e-10f) return 0;
			return (float)(Math.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg);
		}
		public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
		/// <summary>
		/// t is not clamped in this stub, so t = 2 from (0, 0) to (1, 0) gives (2, 0); Unity's
		/// Vector2.Lerp clamps t to 0..1 and gives (1, 0).
		/// </summary>
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return a + (b - a) * t; }
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override bool Equals(object o) { return o is Vector2 v && x == v.x && y == v.y; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1})", x, y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; this.z = 0; }
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		/// <summary>
		/// t is not clamped here either, where Unity's Vector3.Lerp clamps it to 0..1.
		/// </summary>
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	/// <summary>Rotation kept as Euler angles; only the value is kept, positions ignore it.</summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
		public static Quaternion identity { get { return new Quaternion(); } }
		public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerAngles = new Vector3(x, y, z) }; }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		/// <summary>
		/// t is not clamped in this stub; Unity's Color.Lerp clamps it to 0..1.
		/// </summary>
		public static Color Lerp(Color a, Color b, float t) { return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t); }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
		public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
		public Vector2 size { get { return new Vector2(width, height); } }
		public Vector2 position { get { return new Vector2(x, y); } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int i) { return Math.Abs(i); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static float Clamp(float v, float min, float max) { return v < min ? min : (v > max ? max : v); }
		public static int Clamp(int v, int min, int max) { return v < min ? min : (v > max ? max : v); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
	}

	/// <summary>Seeded at start, so runs are repeatable.</summary>
	public static class Random
	{
		internal static System.Random rng = new System.Random(0);
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// NextDouble stays below 1, so max itself is never returned here, while Unity's float
		/// Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	public enum KeyCode { Escape, DownArrow, LeftShift, LeftCommand }
	public enum SystemLanguage { English, Korean }
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	#endregion

	#region Attributes

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	/// <summary>
	/// The header text and the range bounds are dropped in this stub; Unity's attributes keep them
	/// as fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	/// <summary>
	/// AddComponent in this stub does not add the required type as Unity's does; the type is read
	/// when placeholders are built.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { internal Type type; public RequireComponent(Type type) { this.type = type; } }
	/// <summary>Not Unity's: marks an engine field that every scene links, so a prefab's placeholder fills it.</summary>
	[AttributeUsage(AttributeTargets.Field)] internal class SceneLinkedAttribute : Attribute { }

	#endregion

	#region Objects

	public class Object
	{
		internal bool destroyed;
		private string __name;

		public virtual string name { get { return __name; } set { __name = value; } }

		public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		/// <summary>
		/// Gives the bare name, where Unity's Object.ToString adds the type in brackets after it.
		/// </summary>
		public override string ToString() { return name; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }
		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return Engine.Clone(original, parent); }

		/// <summary>Destroyed at the end of the current frame, as Unity does; at once outside a frame.</summary>
		public static void Destroy(Object obj) { Engine.Destroy(obj, false); }
		public static void DestroyImmediate(Object obj) { Engine.Destroy(obj, true); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// Marks the whole tree from its root, even when given a child; Unity's
			// DontDestroyOnLoad works only for root objects and warns otherwise.
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType(c)) return c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly RectTransform rectTransform;
		internal bool asset;
		internal bool keepOnLoad;
		internal bool __activeSelf = true;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			asset = Engine.buildingAsset > 0;
			rectTransform = new RectTransform();
			rectTransform.go = this;
			components.Add(rectTransform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return rectTransform; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>Set once game code reads or sets activeSelf: the object shows a state (Engine.IsSwitch).</summary>
		internal bool isSwitch;
		public bool activeSelf { get { isSwitch = true; return __activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || asset || !__activeSelf) return false;
				Transform p = rectTransform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			isSwitch = true;
			if (__activeSelf == value) return;
			List<MonoBehaviour> tree = Engine.Behaviours(this);
			__activeSelf = value;
			Engine.Refresh(tree);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform) || type == typeof(RectTransform)) return rectTransform;
			var c = (Component)Activator.CreateInstance(type);
			c.go = this;
			components.Add(c);
			if (c is MonoBehaviour mb && Engine.suspended == 0) Engine.Refresh(new List<MonoBehaviour> { mb });
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		/// <summary>Without includeInactive, objects that are off, or under an object off below this one, are left out.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var result = new List<T>();
			foreach (GameObject go in Engine.Tree(this))
				if (includeInactive || ActiveUpTo(go, this))
					result.AddRange(go.components.OfType<T>());
			return result.ToArray();
		}
		static bool ActiveUpTo(GameObject go, GameObject top)
		{
			for (; go != top; go = go.transform.parent.gameObject)
				if (!go.__activeSelf) return false;
			return top.__activeSelf;
		}
		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched too, where Unity's GetComponentInParent without
			// includeInactive skips them.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		/// <summary>
		/// Matches only a direct child with exactly this name; Unity's Transform.Find also follows
		/// paths such as "a/b".
		/// </summary>
		public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }

		public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, d = p - position;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 world = position, scale = lossyScale;
			List<MonoBehaviour> tree = Engine.Behaviours(go);
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = world;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(ps.x == 0 ? 0 : scale.x / ps.x, ps.y == 0 ? 0 : scale.y / ps.y, ps.z == 0 ? 0 : scale.z / ps.z);
			}
			Engine.Refresh(tree);
		}

		public void SetSiblingIndex(int index)
		{
			if (parentTransform == null) return;
			List<Transform> list = parentTransform.children;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
	}

	/// <summary>Every object carries one; anchoredPosition is the local position's x and y.</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>
		/// sizeDelta is taken as the whole size and anchors play no part; in Unity that holds only
		/// when the anchors meet at one point.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

		/// <summary>Bottom left, top left, top right, bottom right, in world space.</summary>
		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.x, r.y));
			corners[1] = TransformPoint(new Vector3(r.x, r.y + r.height));
			corners[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height));
			corners[3] = TransformPoint(new Vector3(r.x + r.width, r.y));
		}
	}

	public class Behaviour : Component
	{
		private bool __enabled = true;
		public bool enabled
		{
			get { return __enabled; }
			set
			{
				if (__enabled == value) return;
				__enabled = value;
				if (this is MonoBehaviour mb) Engine.Refresh(new List<MonoBehaviour> { mb });
			}
		}
		public bool isActiveAndEnabled { get { return __enabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName);
			object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
			return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, args), methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.owner == this && c.root == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => c == routine); }

		public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, methodName = methodName, time = Time.time + time }); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName); }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string methodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float resumeAt;
		internal int steppedFrame = -1;
		internal bool done;
	}
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Goes straight from 0 to 1; Unity's progress reports fractions while loading.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	#endregion

	#region Components and assets

	public class Camera : Behaviour
	{
		/// <summary>
		/// Both conversions give back the point unchanged, where Unity's camera projects it through
		/// its view and projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}
	public class Canvas : Behaviour
	{
		/// <summary>Lays out the grid groups, the only layout the game's logic reads back.</summary>
		public static void ForceUpdateCanvases()
		{
			foreach (GameObject go in Engine.Live())
				if (go.activeInHierarchy)
					foreach (UI.GridLayoutGroup grid in go.GetComponents<UI.GridLayoutGroup>())
						grid.Layout();
		}
	}
	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
	public class Animator : Behaviour
	{
		public float speed = 1f;
		public string currentState;
		/// <summary>
		/// Only the state name is recorded: no state machine runs, and the second overload ignores
		/// layer and normalizedTime, where Unity's Animator moves to that state.
		/// </summary>
		public void Play(string stateName) { currentState = stateName; }
		public void Play(string stateName, int layer, float normalizedTime) { currentState = stateName; }
		public void StopPlayback() { }
	}
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}
	public class LineRenderer : Renderer
	{
		public Color startColor = Color.white, endColor = Color.white;
		public float startWidth = 1f, endWidth = 1f;
		public bool useWorldSpace = true;
		public Vector3[] positions = new Vector3[0];
		public int positionCount
		{
			get { return positions.Length; }
			set { Array.Resize(ref positions, value); }
		}
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
		public void SetVertexCount(int count) { positionCount = count; }
	}
	public class TrailRenderer : Renderer { }
	public class BoxCollider : Component { public bool enabled = true; }

	public class Sprite : Object { }
	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader in this stub; Unity returns null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		public Vector2 mainTextureScale = Vector2.one;
		public Material() { }
		/// <summary>
		/// The shader is ignored in this stub, where a Unity material uses it.
		/// </summary>
		public Material(Shader shader) { }
		/// <summary>
		/// propertyName is ignored and mainTextureScale is always set; Unity sets the named texture
		/// property.
		/// </summary>
		public void SetTextureScale(string propertyName, Vector2 scale) { mainTextureScale = scale; }
	}
	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	#endregion

	#region Statics

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		/// <summary>
		/// This is game time, moved on only by Engine.Frame; Unity's realtimeSinceStartup is
		/// wall-clock time and keeps running between frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return time; } }
		public static int frameCount { get; internal set; }
	}

	public static class Debug
	{
		/// <summary>Log lines go to standard error, so the host's standard output holds only what it prints.</summary>
		static readonly TextWriter writer = Console.Error;
		public static void Log(object message) { writer.WriteLine(message); }
		public static void LogError(object message) { writer.WriteLine("Error: " + message); }
		public static void LogException(Exception exception) { writer.WriteLine("Exception: " + exception); }
	}

	public static class Application
	{
		public static bool isEditor;
		public static bool isPlaying { get { return true; } }
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-stand-in");
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static int targetFrameRate;
		/// <summary>Set by Quit; the host program stops when it sees it.</summary>
		public static bool quitRequested;

		public static void LoadLevel(string name) { Engine.LoadScene(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var operation = new AsyncOperation();
			// Outside a frame the scene is built before this returns, so isDone is already true;
			// inside one it is built when the frame ends, with none of Unity's loading over
			// several frames.
			Engine.LoadScene(name, operation);
			return operation;
		}
		public static void Quit() { quitRequested = true; }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values that can be set; Unity's Screen.width and height are read-only and report
		/// the actual window or display.
		/// </summary>
		public static int width = 768;
		public static int height = 1280;
		public static bool fullScreen;
	}

	public static class Handheld
	{
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	/// <summary>Keys are pressed by the host for one frame.</summary>
	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		public static bool multiTouchEnabled = true;
		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key); }
	}

	public static class RectTransformUtility
	{
		/// <summary>The screen is the world, one to one.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) { return worldPoint; }
		/// <summary>
		/// cam is ignored and true is always returned, where Unity projects the point through cam
		/// onto the rectangle's plane.
		/// </summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = rect.InverseTransformPoint(screenPoint);
			return true;
		}
	}

	/// <summary>Keys kept in one file under Application.persistentDataPath, written at each change.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> __values;
		static string __loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (__values == null || __loadedFrom != FilePath)
				{
					__loadedFrom = FilePath;
					__values = File.Exists(FilePath)
						? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
						: new Dictionary<string, string>();
				}
				return __values;
			}
		}
		static void Set(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Values));
		}
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value); }
	}

	public static class Resources
	{
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		/// <summary>
		/// Text assets are files under the output's Resources folder (any extension); prefabs are what
		/// the host registered for the path; any other asset type is a blank placeholder.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			GameObject prefab = Engine.Prefab(path);
			if (prefab != null && type != typeof(TextAsset))
				return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : prefab;
			if (type == typeof(TextAsset) || type == typeof(Object))
			{
				string dir = Path.GetDirectoryName(Path.Combine(Engine.ResourcesPath, path));
				string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
				if (file == null) return null;
				return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
			}
			return typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)
				? (Object)Activator.CreateInstance(type) : null;
		}
	}

	#endregion

	/// <summary>
	/// The stand-in's own loop, called by the host program: registered scenes and prefabs, the frame step,
	/// MonoBehaviour messages, coroutines and Invoke, destruction and cloning. Not part of Unity's API.
	/// </summary>
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string methodName; public float time; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> __coroutines = new List<Coroutine>();
		static readonly List<MonoBehaviour> __pendingStart = new List<MonoBehaviour>();
		static readonly List<Object> __pendingDestroy = new List<Object>();
		static readonly Dictionary<string, Action> __scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Type> __prefabTypes = new Dictionary<string, Type>();
		static readonly Dictionary<string, (string, Type)[]> __prefabLinks = new Dictionary<string, (string, Type)[]>();
		static Dictionary<string, Type> __links;
		static readonly Dictionary<string, Dictionary<string, object>> __prefabValues = new Dictionary<string, Dictionary<string, object>>();
		static Dictionary<string, object> __values;
		static readonly Dictionary<string, GameObject> __prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> __methods = new Dictionary<(Type, string), MethodInfo>();
		static string __pendingScene;
		static AsyncOperation __pendingOperation;
		static bool __inFrame;
		internal static int buildingAsset;
		internal static int suspended;

		/// <summary>Length of a serialized array or list that the scene asset would have filled.</summary>
		public static int PlaceholderArrayLength = 10;
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string CurrentScene { get; private set; }

		public static void RegisterScene(string name, Action build) { __scenes[name] = build; }
		/// <summary>Whether the game switches the object on and off, so that its being on shows a state.</summary>
		public static bool IsSwitch(GameObject go) { return go.isSwitch; }
		/// <summary>
		/// The prefab at path is built from the component type. links name, by field path from the component
		/// (such as "scrollRoot.infiniteScroll.itemPrototype"), the type a field of an abstract type holds in the
		/// scene asset; "a=b" names a field a that holds the same object as field b.
		/// </summary>
		public static void RegisterPrefab(string path, Type componentType, params (string field, Type type)[] links)
		{
			__prefabTypes[path] = componentType;
			__prefabLinks[path] = links;
			__prefabs.Remove(path);
		}

		/// <summary>A number or word the scene asset sets on the prefab at path, by field path from the component.</summary>
		public static void RegisterPrefabValue(string path, string field, object value)
		{
			if (!__prefabValues.ContainsKey(path)) __prefabValues[path] = new Dictionary<string, object>();
			__prefabValues[path][field] = value;
			__prefabs.Remove(path);
		}

		/// <summary>Forgets every object (they read as destroyed, without messages), scene, prefab, pending call and the time: a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); invokes.Clear(); __coroutines.Clear(); __pendingStart.Clear(); __pendingDestroy.Clear();
			__scenes.Clear(); __prefabTypes.Clear(); __prefabLinks.Clear(); __prefabValues.Clear(); __prefabs.Clear(); Input.held.Clear();
			__pendingScene = null; __pendingOperation = null; CurrentScene = null;
			Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
			Random.rng = new System.Random(0);
			Application.quitRequested = false;
		}

		internal static IEnumerable<GameObject> Live() { return objects.Where(o => !o.destroyed && !o.asset).ToList(); }

		/// <summary>The object and its descendants, in hierarchy order.</summary>
		internal static List<GameObject> Tree(GameObject root)
		{
			var list = new List<GameObject>();
			var stack = new Stack<Transform>();
			stack.Push(root.transform);
			while (stack.Count > 0)
			{
				Transform t = stack.Pop();
				list.Add(t.gameObject);
				for (int i = t.children.Count - 1; i >= 0; i--) stack.Push(t.children[i]);
			}
			return list;
		}
		internal static List<MonoBehaviour> Behaviours(GameObject root) { return Tree(root).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList(); }

		#region Messages

		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (__methods.TryGetValue((type, name), out MethodInfo m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			return __methods[(type, name)] = m;
		}

		internal static void Send(MonoBehaviour mb, string message, params object[] args)
		{
			MethodInfo m = FindMethod(mb.GetType(), message);
			if (m == null || m.GetParameters().Length != args.Length) return;
			try { m.Invoke(mb, args.Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		/// <summary>Brings each behaviour's Awake / OnEnable / OnDisable state in line with its object.</summary>
		internal static void Refresh(List<MonoBehaviour> behaviours)
		{
			if (suspended > 0) return;
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.destroyed || mb.go == null) continue;
				if (!mb.go.activeInHierarchy)
				{
					if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
					if (mb.awoken) StopCoroutines(c => c.owner == mb);
					continue;
				}
				if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
				bool enable = mb.enabled && mb.go.activeInHierarchy && !mb.destroyed;
				if (enable && !mb.onEnabled)
				{
					mb.onEnabled = true;
					Send(mb, "OnEnable");
					if (!mb.started && !__pendingStart.Contains(mb)) __pendingStart.Add(mb);
				}
				else if (!enable && mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
			}
		}

		/// <summary>Sends a message such as OnApplicationPause to every live behaviour.</summary>
		public static void Broadcast(string message, params object[] args)
		{
			foreach (GameObject go in Live())
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
					if (mb.awoken && !mb.destroyed) Send(mb, message, args);
		}

		#endregion

		#region Frames

		/// <summary>Runs one frame of dt seconds of game time.</summary>
		public static void Frame(float dt = 1f / 60f)
		{
			Time.deltaTime = dt;
			Time.time += dt;
			Time.frameCount++;
			__inFrame = true;
			try
			{
				RunStarts();
				foreach (MonoBehaviour mb in Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
					if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "Update");
				foreach (Invocation i in invokes.Where(x => x.time <= Time.time).ToList())
				{
					invokes.Remove(i);
					if (!i.owner.destroyed) Send(i.owner, i.methodName);
				}
				ResumeCoroutines(false);
				foreach (MonoBehaviour mb in Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
					if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Send(mb, "LateUpdate");
				ResumeCoroutines(true);
			}
			finally { __inFrame = false; }
			foreach (Object o in __pendingDestroy.ToList()) Destroy(o, true);
			__pendingDestroy.Clear();
			if (__pendingScene != null) BuildScene();
			Input.held.Clear();
		}

		/// <summary>Holds a key down for the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.held.Add(key); }

		static void RunStarts()
		{
			while (__pendingStart.Count > 0)
			{
				List<MonoBehaviour> list = __pendingStart.ToList();
				__pendingStart.Clear();
				foreach (MonoBehaviour mb in list)
				{
					if (mb.started || mb.destroyed) continue;
					if (!mb.isActiveAndEnabled) continue;
					mb.started = true;
					Send(mb, "Start");
				}
			}
		}

		#endregion

		#region Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { owner = owner, root = routine, methodName = methodName };
			c.stack.Push(routine);
			__coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in __coroutines.Where(x => match(x)).ToList()) { c.done = true; __coroutines.Remove(c); }
		}

		static void Step(Coroutine c)
		{
			c.steppedFrame = Time.frameCount;
			c.wait = null;
			while (!c.done)
			{
				if (c.stack.Count == 0) { c.done = true; __coroutines.Remove(c); return; }
				IEnumerator top = c.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); c.done = true; __coroutines.Remove(c); return; }
				if (c.done) return;
				if (!moved) { c.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				if (y is Coroutine inner && inner.done) continue;
				if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
				c.wait = y ?? c;
				return;
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in __coroutines.ToList())
			{
				if (c.done || c.owner.destroyed) continue;
				bool ready;
				if (c.wait is WaitForEndOfFrame) ready = endOfFrame;
				else if (endOfFrame || c.steppedFrame == Time.frameCount) ready = false;
				else if (c.wait is WaitForSeconds) ready = Time.time >= c.resumeAt - 1e-4f;
				else if (c.wait is Coroutine inner && inner != c) ready = inner.done;
				else if (c.wait is AsyncOperation op) ready = op.isDone;
				else ready = true;
				if (ready) Step(c);
			}
		}

		#endregion

		#region Scenes, destruction

		internal static void LoadScene(string name, AsyncOperation operation)
		{
			__pendingScene = name;
			__pendingOperation = operation;
			if (!__inFrame) BuildScene();
		}

		static void BuildScene()
		{
			string name = __pendingScene;
			AsyncOperation operation = __pendingOperation;
			__pendingScene = null;
			__pendingOperation = null;
			foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.keepOnLoad)) Destroy(go, true);
			CurrentScene = name;
			if (__scenes.TryGetValue(name, out Action build)) build();
			else Debug.LogError("Scene not registered: " + name);
			if (operation != null) operation.isDone = true;
		}

		internal static void Destroy(Object obj, bool immediate)
		{
			if (obj == null) return;
			if (!immediate && __inFrame) { __pendingDestroy.Add(obj); return; }
			if (obj is Component c && !(obj is Transform))
			{
				if (c is MonoBehaviour mb) Dispose(mb);
				c.go.components.Remove(c);
				c.destroyed = true;
				return;
			}
			// A Transform passed here brings down its whole object and tree; Unity refuses to
			// destroy a Transform and logs an error.
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			List<GameObject> tree = Tree(go);
			foreach (MonoBehaviour mb in Behaviours(go)) Dispose(mb);
			go.transform.parent?.children.Remove(go.transform);
			go.rectTransform.parentTransform = null;
			foreach (GameObject g in tree)
			{
				g.destroyed = true;
				foreach (Component k in g.components) k.destroyed = true;
				objects.Remove(g);
			}
		}

		static void Dispose(MonoBehaviour mb)
		{
			if (mb.destroyed) return;
			if (mb.onEnabled) { mb.onEnabled = false; Send(mb, "OnDisable"); }
			if (mb.awoken) Send(mb, "OnDestroy");
			StopCoroutines(c => c.owner == mb);
			invokes.RemoveAll(i => i.owner == mb);
			__pendingStart.Remove(mb);
			mb.destroyed = true;
		}

		#endregion

		#region Prefabs and placeholders

		internal static GameObject Prefab(string path)
		{
			if (__prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			if (!__prefabTypes.TryGetValue(path, out Type type)) return null;
			buildingAsset++;
			__prefabValues.TryGetValue(path, out __values);
			try { prefab = Build(type, path, __prefabLinks[path]); }
			finally { buildingAsset--; __values = null; }
			return __prefabs[path] = prefab;
		}

		/// <summary>
		/// Makes a live object with the component, as a scene asset would hold it: every serialized
		/// reference field gets a blank placeholder. Awake and OnEnable run once all fields are set.
		/// </summary>
		public static GameObject Create(Type componentType, string name)
		{
			GameObject go = Build(componentType, name, new (string, Type)[0]);
			Refresh(Behaviours(go));
			return go;
		}

		static GameObject Build(Type componentType, string name, (string field, Type type)[] links)
		{
			suspended++;
			// A link "a=b" says that field a holds the object the scene asset put at field b.
			List<string[]> same = links.Where(l => l.field.Contains('=')).Select(l => l.field.Split('=')).ToList();
			__links = links.ToDictionary(l => l.field.Split('=').Last(), l => l.type);
			foreach (string[] s in same) __links[s[0]] = null;
			try
			{
				var go = new GameObject(name);
				Component root = go.AddComponent(componentType);
				Fill(root, "", 0);
				foreach (string[] s in same)
				{
					object owner = root, target = root;
					FieldInfo f = FieldAt(ref owner, s[0]), g = FieldAt(ref target, s[1]);
					f.SetValue(owner, g.GetValue(target));
				}
				return go;
			}
			finally { suspended--; __links = null; }
		}

		/// <summary>The serialized field at a path of field names from owner; owner becomes the object holding it.</summary>
		static FieldInfo FieldAt(ref object owner, string path)
		{
			FieldInfo f = null;
			foreach (string name in path.Split('.'))
			{
				if (f != null) owner = f.GetValue(owner);
				f = SerializedFields(owner.GetType()).First(x => x.Name == name);
			}
			return f;
		}

		/// <summary>The game's serialized fields, and the engine's own fields that a scene always links.</summary>
		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = t.Namespace?.StartsWith("UnityEngine") == true || t.Namespace == "TMPro";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly
						&& (!engine || f.IsDefined(typeof(SceneLinkedAttribute), false)))
						yield return f;
			}
		}

		static void Fill(Component owner, string path, int depth)
		{
			foreach (FieldInfo f in SerializedFields(owner.GetType()))
			{
				if (__values != null && __values.TryGetValue(path + f.Name, out object value)) f.SetValue(owner, value);
				// A list of objects the scene asset names replaces the script's empty one.
				if (f.GetValue(owner) != null && !(f.GetValue(owner) is List<GameObject> objects && objects.Count == 0)) continue;
				Type t = f.FieldType;
				if (typeof(Object).IsAssignableFrom(t))
					f.SetValue(owner, Placeholder(t, owner, f.Name, path + f.Name, depth));
				else if (t.IsArray && typeof(Object).IsAssignableFrom(t.GetElementType()))
				{
					Array array = Array.CreateInstance(t.GetElementType(), PlaceholderArrayLength);
					for (int i = 0; i < array.Length; i++) array.SetValue(Placeholder(t.GetElementType(), owner, f.Name + i, path + f.Name, depth), i);
					f.SetValue(owner, array);
				}
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]))
				{
					var list = (IList)Activator.CreateInstance(t);
					for (int i = 0; i < PlaceholderArrayLength; i++) list.Add(Placeholder(t.GetGenericArguments()[0], owner, f.Name + i, path + f.Name, depth));
					f.SetValue(owner, list);
				}
			}
		}

		/// <summary>
		/// A blank stand-in for what the scene asset linked. A game component already above the owner is
		/// linked back, unless the host named the field's type; fields named alike (objDot, rtfmDot, dot) share one child object; a linked
		/// object carries a blank Image, as the UI objects of the scenes do. A component that requires the
		/// owner's type sits on the owner's object.
		/// </summary>
		static Object Placeholder(Type t, Component owner, string fieldName, string path, int depth)
		{
			bool isLinked = __links.TryGetValue(path, out Type linked);
			if (isLinked && linked == null) return null;
			if (isLinked) t = linked;
			if (t.IsAbstract || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
			if (!typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject)) return (Object)Activator.CreateInstance(t);
			bool game = typeof(MonoBehaviour).IsAssignableFrom(t) && t.Namespace?.StartsWith("UnityEngine") != true && t.Namespace != "TMPro";
			if (game)
			{
				if (t.GetCustomAttributes<RequireComponent>().Any(r => r.type.IsInstanceOfType(owner)))
					return owner.gameObject.GetComponent(t) ?? Filled(owner.gameObject.AddComponent(t), path, depth);
				Component above = isLinked ? null : ComponentAbove(owner.gameObject, t);
				if (above != null) return above;
				if (depth >= 8) return null;
			}
			string childName = BaseName(fieldName);
			Transform child = owner.transform.children.FirstOrDefault(c => string.Equals(c.name, childName, StringComparison.OrdinalIgnoreCase));
			if (child == null)
			{
				child = new GameObject(childName).transform;
				child.SetParent(owner.transform, false);
			}
			if (t == typeof(GameObject))
			{
				if (child.gameObject.GetComponent<UI.Graphic>() == null) child.gameObject.AddComponent<UI.Image>();
				return child.gameObject;
			}
			Component existing = child.gameObject.GetComponent(t);
			if (existing != null) return existing;
			Component added = child.gameObject.AddComponent(t);
			return game ? Filled(added, path, depth) : added;
		}

		static Component Filled(Component added, string path, int depth)
		{
			Fill(added, path + ".", depth + 1);
			return added;
		}

		static string BaseName(string fieldName)
		{
			foreach (string prefix in new[] { "rtfm", "tfm", "obj" })
				if (fieldName.Length > prefix.Length && fieldName.StartsWith(prefix) && char.IsUpper(fieldName[prefix.Length]))
					return fieldName.Substring(prefix.Length);
			return fieldName;
		}

		static Component ComponentAbove(GameObject go, Type t)
		{
			for (Transform p = go.transform; p != null; p = p.parent)
			{
				Component c = p.gameObject.GetComponent(t);
				if (c != null) return c;
			}
			return null;
		}

		#endregion

		#region Cloning

		internal static Object Clone(Object original, Transform parent)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				var copy = (Object)Activator.CreateInstance(original.GetType());
				CopyFields(original, copy, new Dictionary<Object, Object>(), true);
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject root;
			suspended++;
			try
			{
				root = CloneTree(source, map);
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component c && !(c is Transform))
						CopyFields(c, pair.Value, map, c.GetType().Namespace?.StartsWith("UnityEngine") == true || c.GetType().Namespace == "TMPro");
				root.name = source.name + "(Clone)";
				if (parent != null) root.transform.SetParent(parent, false);
			}
			finally { suspended--; }
			Refresh(Behaviours(root));
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name);
			go.__activeSelf = source.__activeSelf;
			go.isSwitch = source.isSwitch;
			map[source] = go;
			RectTransform s = source.rectTransform, d = go.rectTransform;
			map[s] = d;
			d.localPosition = s.localPosition; d.localScale = s.localScale; d.localRotation = s.localRotation;
			d.sizeDelta = s.sizeDelta; d.pivot = s.pivot;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType());
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in s.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.rectTransform.parentTransform = d;
				d.children.Add(childCopy.rectTransform);
			}
			return go;
		}

		/// <summary>Copies serialized fields (every field of engine types), re-pointing references inside the clone.</summary>
		static void CopyFields(object source, object target, Dictionary<Object, Object> map, bool allFields)
		{
			for (Type t = source.GetType(); t != null && t != typeof(object); t = t.BaseType)
				if (t != typeof(Object) && t != typeof(Component) && t != typeof(MonoBehaviour) && t != typeof(Transform))
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!allFields && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))) continue;
					if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(target, Remap(f.GetValue(source), map));
				}
		}

		/// <summary>What Unity serializes: plain values, engine objects, [Serializable] classes, arrays and lists of them.</summary>
		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				if (!array.GetType().GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && !value.GetType().GetGenericArguments()[0].IsValueType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			if (value != null && !(value is string) && value.GetType().IsClass && Serializable(value.GetType()))
			{
				object copy = Activator.CreateInstance(value.GetType());
				CopyFields(value, copy, map, false);
				return copy;
			}
			return value;
		}

		#endregion
	}
}
