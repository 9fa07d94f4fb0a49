// Stand-in for HOTween 1.x (namespaces Holoville.HOTween, .Core, .Core.Easing, .Plugins), the tween library the
// game's scripts call. A tween moves public properties or fields (float, Vector2, Vector3, Color, or a Vector3
// along a PlugVector3Path) of its target by reflection, linearly, frame by frame from a hidden "HOTween" object
// that survives scene loads. Delay, Loops (-1 = forever, Restart or Yoyo), Id, OnUpdate and OnComplete are kept;
// Kill stops without completing, Complete jumps to the end and calls OnComplete. A tween whose target object
// was destroyed is dropped. Time comes only from Time.deltaTime, so runs are repeatable.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;

namespace Holoville.HOTween.Core
{
	public class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	/// <summary>Advances every playing tween once a frame.</summary>
	internal class HOTweenUpdater : MonoBehaviour
	{
		void Update() { HOTween.Step(Time.deltaTime); }
	}
}

namespace Holoville.HOTween.Core.Easing
{
}

namespace Holoville.HOTween.Plugins
{
	/// <summary>A Vector3 path walked point to point, each segment taking the same share of the time.</summary>
	public class PlugVector3Path
	{
		readonly Vector3[] path;
		readonly bool isRelative;

		public PlugVector3Path(Vector3[] p_path, bool p_isRelative, PathType p_pathType)
		{
			path = p_path;
			isRelative = p_isRelative;
		}

		internal Vector3 Evaluate(Vector3 start, float f)
		{
			Vector3 offset = isRelative ? start : Vector3.zero;
			int segments = path.Length - 1;
			if (segments < 1) return offset + path[0];
			float s = Math.Min(Math.Max(f, 0f), 1f) * segments;
			int i = Math.Min((int)s, segments - 1);
			return offset + Vector3.Lerp(path[i], path[i + 1], s - i);
		}
	}
}

namespace Holoville.HOTween
{
	public enum EaseType { Linear, EaseOutBounce }
	public enum LoopType { Restart, Yoyo }
	public enum PathType { Linear }

	public interface IHOTweenComponent { }

	/// <summary>What tweens and sequences share: id, loops, delay, callbacks and the seek over time.</summary>
	public abstract class ABSTweenComponent : IHOTweenComponent
	{
		internal string id;
		internal float delay;
		internal TweenDelegate.TweenCallback onComplete, onUpdate;
		internal float elapsed;
		internal bool playing, dead, started, completeFired;
		float lastT;

		public int loops { get; set; } = 1;
		public LoopType loopType { get; set; }

		internal abstract float Duration { get; }
		internal abstract bool Alive { get; }
		internal abstract void Apply(float t);

		internal float Span { get { return delay + Duration * Math.Max(1, loops); } }

		/// <summary>Moves to <paramref name="time"/> since this component began (delay included); true once at its end.</summary>
		internal bool Seek(float time)
		{
			float local = time - delay, d = Duration;
			if (local < 0 && !started) return false;
			local = Math.Max(0f, local);
			int n = Math.Max(1, loops);
			bool done = d <= 0 || (loops >= 0 && local >= d * n);
			int cycle = done ? n - 1 : (int)(local / d);
			float t = done ? Math.Max(0f, d) : local - cycle * d;
			if (loopType == LoopType.Yoyo && cycle % 2 == 1) t = Math.Max(0f, d) - t;
			if (!started || t != lastT)
			{
				started = true;
				lastT = t;
				Apply(t);
				if (onUpdate != null) onUpdate();
			}
			if (!done) completeFired = false;
			else if (!completeFired)
			{
				completeFired = true;
				if (onComplete != null) onComplete();
			}
			return done;
		}

		/// <summary>Jumps to the end (of the first loop when looping forever) and calls OnComplete.</summary>
		internal void Finish()
		{
			if (loops >= 0) { Seek(Span); return; }
			started = true;
			Apply(Duration);
			if (onUpdate != null) onUpdate();
			if (!completeFired && onComplete != null) { completeFired = true; onComplete(); }
		}
	}

	public class Tweener : ABSTweenComponent
	{
		class Prop { public string name; public object end; public bool relative; public MemberInfo member; public object from, to; }

		readonly object target;
		readonly float duration;
		readonly List<Prop> props = new List<Prop>();
		bool captured;

		internal Tweener(object p_target, float p_duration, TweenParms p)
		{
			target = p_target;
			duration = p_duration;
			foreach (TweenParms.PropValue v in p.props)
				props.Add(new Prop { name = v.name, end = v.value, relative = v.relative });
			delay = p.delay;
			loops = p.loops;
			id = p.id;
			onComplete = p.onComplete;
			onUpdate = p.onUpdate;
		}

		internal object Target { get { return target; } }
		internal override float Duration { get { return duration; } }
		internal override bool Alive { get { return !(target is UnityEngine.Object o) || o != null; } }

		internal override void Apply(float t)
		{
			if (!captured)
			{
				captured = true;
				foreach (Prop p in props) Capture(p);
			}
			float f = duration > 0 ? Math.Min(t / duration, 1f) : 1f;
			foreach (Prop p in props)
			{
				if (p.member == null) continue;
				PlugVector3Path path = p.end as PlugVector3Path;
				object value = path != null ? path.Evaluate((Vector3)p.from, f) : Lerp(p.from, p.to, f);
				if (p.member is PropertyInfo pi) pi.SetValue(target, value);
				else ((FieldInfo)p.member).SetValue(target, value);
			}
		}

		/// <summary>The start value is read when the tween first runs (after its delay), as HOTween does.</summary>
		void Capture(Prop p)
		{
			for (Type type = target.GetType(); type != null && p.member == null; type = type.BaseType)
			{
				const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
				PropertyInfo pi = type.GetProperty(p.name, flags);
				if (pi != null && pi.CanWrite && pi.CanRead) p.member = pi;
				else p.member = type.GetField(p.name, flags);
			}
			if (p.member == null)
			{
				Debug.Log("HOTween: " + target.GetType().Name + " has no property " + p.name);
				return;
			}
			PropertyInfo prop = p.member as PropertyInfo;
			Type valueType = prop != null ? prop.PropertyType : ((FieldInfo)p.member).FieldType;
			p.from = prop != null ? prop.GetValue(target) : ((FieldInfo)p.member).GetValue(target);
			if (p.end is PlugVector3Path) return;
			p.to = Coerce(p.end, valueType);
			if (p.relative) p.to = Add(p.from, p.to);
		}

		static object Coerce(object v, Type type)
		{
			if (type == typeof(float) && !(v is float)) return Convert.ToSingle(v);
			if (type == typeof(Vector3) && v is Vector2 v2) return (Vector3)v2;
			if (type == typeof(Vector2) && v is Vector3 v3) return (Vector2)v3;
			return v;
		}

		static object Add(object a, object b)
		{
			if (a is float f) return f + (float)b;
			if (a is Vector2 v2) return v2 + (Vector2)b;
			if (a is Vector3 v3) return v3 + (Vector3)b;
			if (a is Color c) { Color d = (Color)b; return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a); }
			return b;
		}

		static object Lerp(object a, object b, float f)
		{
			if (a is float x) return x + ((float)b - x) * f;
			if (a is Vector2 v2) return Vector2.Lerp(v2, (Vector2)b, f);
			if (a is Vector3 v3) return Vector3.Lerp(v3, (Vector3)b, f);
			if (a is Color c) return Color.Lerp(c, (Color)b, f);
			return f < 1f ? a : b;
		}
	}

	/// <summary>Tweens placed on one timeline; it waits for Play.</summary>
	public class Sequence : ABSTweenComponent
	{
		readonly List<KeyValuePair<float, ABSTweenComponent>> items = new List<KeyValuePair<float, ABSTweenComponent>>();

		public Sequence(SequenceParms p)
		{
			loops = p.loops;
			id = p.id;
			onComplete = p.onComplete;
		}

		internal override float Duration
		{
			get
			{
				float d = 0;
				foreach (KeyValuePair<float, ABSTweenComponent> i in items) d = Math.Max(d, i.Key + i.Value.Span);
				return d;
			}
		}

		internal override bool Alive
		{
			get
			{
				foreach (KeyValuePair<float, ABSTweenComponent> i in items)
					if (!i.Value.dead && !i.Value.Alive) return false;
				return true;
			}
		}

		internal override void Apply(float t)
		{
			foreach (KeyValuePair<float, ABSTweenComponent> i in items.ToArray())
				if (!i.Value.dead) i.Value.Seek(t - i.Key);
		}

		public float Append(IHOTweenComponent p_twMember) { return Insert(Duration, p_twMember); }

		public float Insert(float p_time, IHOTweenComponent p_twMember)
		{
			var c = (ABSTweenComponent)p_twMember;
			HOTween.Detach(c);
			items.Add(new KeyValuePair<float, ABSTweenComponent>(p_time, c));
			return Duration;
		}

		public void Play()
		{
			if (dead || playing) return;
			playing = true;
			HOTween.Register(this);
		}

		public void Clear() { items.Clear(); }
	}

	public class SequenceParms
	{
		internal int loops = 1;
		internal string id;
		internal TweenDelegate.TweenCallback onComplete;

		public SequenceParms Loops(int p_loops) { loops = p_loops; return this; }
		public SequenceParms Id(string p_id) { id = p_id; return this; }
		public SequenceParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }
	}

	public class TweenParms
	{
		internal struct PropValue { public string name; public object value; public bool relative; }

		internal readonly List<PropValue> props = new List<PropValue>();
		internal float delay;
		internal int loops = 1;
		internal string id;
		internal TweenDelegate.TweenCallback onComplete, onUpdate;

		public TweenParms Prop(string p_propName, object p_endValOrPlugin) { return Prop(p_propName, p_endValOrPlugin, false); }
		public TweenParms Prop(string p_propName, object p_endValOrPlugin, bool p_isRelative)
		{
			props.Add(new PropValue { name = p_propName, value = p_endValOrPlugin, relative = p_isRelative });
			return this;
		}
		/// <summary>Every tween here runs linearly; the ease is accepted and not applied.</summary>
		public TweenParms Ease(EaseType p_easeType) { return this; }
		public TweenParms Ease(EaseType p_easeType, float p_overshootOrAmplitude) { return this; }
		public TweenParms Delay(float p_delay) { delay = p_delay; return this; }
		public TweenParms Loops(int p_loops) { loops = p_loops; return this; }
		public TweenParms Id(string p_id) { id = p_id; return this; }
		public TweenParms OnComplete(TweenDelegate.TweenCallback p_function) { onComplete = p_function; return this; }
		public TweenParms OnUpdate(TweenDelegate.TweenCallback p_function) { onUpdate = p_function; return this; }
	}

	public static class HOTween
	{
		static readonly List<ABSTweenComponent> __tweens = new List<ABSTweenComponent>();
		static HOTweenUpdater __updater;

		/// <summary>Starts a tween at once (unless it is then put into a Sequence).</summary>
		public static Tweener To(object p_target, float p_duration, TweenParms p_parms)
		{
			var t = new Tweener(p_target, p_duration, p_parms);
			t.playing = true;
			Register(t);
			return t;
		}

		public static Tweener To(object p_target, float p_duration, string p_propName, object p_endVal)
		{
			return To(p_target, p_duration, new TweenParms().Prop(p_propName, p_endVal));
		}

		public static int Kill(Tweener p_tweener) { return Kill((ABSTweenComponent)p_tweener); }
		public static int Kill(Sequence p_sequence) { return Kill((ABSTweenComponent)p_sequence); }

		public static int Complete(Tweener p_tweener) { return Complete((ABSTweenComponent)p_tweener); }
		public static int Complete(Sequence p_sequence) { return Complete((ABSTweenComponent)p_sequence); }

		/// <summary>Completes the playing tweens and sequences with this id.</summary>
		public static int Complete(string p_id)
		{
			int n = 0;
			foreach (ABSTweenComponent c in __tweens.ToArray())
				if (c.id == p_id) n += Complete(c);
			return n;
		}

		/// <summary>Completes the playing tweens of this target.</summary>
		public static int Complete(object p_target)
		{
			int n = 0;
			foreach (ABSTweenComponent c in __tweens.ToArray())
				if (c is Tweener t && ReferenceEquals(t.Target, p_target)) n += Complete(c);
			return n;
		}

		static int Kill(ABSTweenComponent c)
		{
			if (c == null || c.dead) return 0;
			Detach(c);
			c.dead = true;
			return 1;
		}

		static int Complete(ABSTweenComponent c)
		{
			if (c == null || c.dead) return 0;
			Kill(c);
			if (c.Alive) c.Finish();
			return 1;
		}

		internal static void Register(ABSTweenComponent c)
		{
			if (__updater == null)
			{
				var go = new GameObject("HOTween");
				__updater = go.AddComponent<HOTweenUpdater>();
				UnityEngine.Object.DontDestroyOnLoad(go);
			}
			if (!__tweens.Contains(c)) __tweens.Add(c);
		}

		/// <summary>Takes a tween off the frame loop (it was killed, or a Sequence drives it now).</summary>
		internal static void Detach(ABSTweenComponent c)
		{
			c.playing = false;
			__tweens.Remove(c);
		}

		internal static void Step(float dt)
		{
			foreach (ABSTweenComponent c in __tweens.ToArray())
			{
				if (c.dead || !c.playing) continue;
				if (!c.Alive) { Kill(c); continue; }
				c.elapsed += dt;
				bool done;
				try { done = c.Seek(c.elapsed); }
				catch (Exception e) { Debug.LogException(e); done = true; }
				if (done) Kill(c);
			}
		}
	}
}
