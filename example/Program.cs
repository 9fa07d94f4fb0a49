// The host: a console program that does Unity's part for the game's scripts (see README.md).
// It registers the Unity scenes and the prefabs with the engine stand-in, loads "EmptyScene", runs frames,
// and reads commands from standard input, one a line. What it prints, the game computed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	const float FrameTime = 1f / 60f;

	const string Prototype = "infiniteScroll.itemPrototype";

	/// <summary>
	/// Prefab name, the game type it is built from, and the types that its scroll lists hold in the scene
	/// asset (field paths from the component).
	/// </summary>
	static readonly (string name, Type type, (string, Type)[] links)[] Prefabs =
	{
		("MainScene", typeof(MainSceneHandler), null),
		("PackageScene", typeof(PackageSceneHandler), new[] { ("scrollRoot." + Prototype, typeof(PackagePageHandler)),
			("scrollRoot." + Prototype + ".scrollRect", typeof(SnapScrollRect)), ("scrollRoot." + Prototype + ".scrollRect.infiniteScroll", typeof(InfiniteScroll)),
			("scrollRoot." + Prototype + ".scrollRect." + Prototype, typeof(PackageWidgetHandler)) }),
		("LevelScene", typeof(LevelSceneHandler), new[] { ("pageSource=scrollRoot." + Prototype, typeof(LevelPageHandler)) }),
		("PlayScene", typeof(PlaySceneHandler), null),
		("BasicTutorialScene", typeof(BasicTutorialSceneHandler), null),
		("EditScene", typeof(EditSceneHandler), null),
		("PackageEditScene", typeof(PackageEditSceneHandler), new[] { ("scrollRootSrc." + Prototype, typeof(PackageEditContainer)), ("scrollRootDst." + Prototype, typeof(PackageEditContainer)) }),
		("SettingPopup", typeof(SettingPopupHandler), null),
		("StorePopup", typeof(StorePopupHandler), new[] { ("scrollRoot." + Prototype, typeof(StoreItemHandler)) }),
		("ClearPopup", typeof(ClearPopupHandler), null),
		("HintPopup", typeof(TutorialPopupHandler), null),
		("Tutorial3_Popup", typeof(TutorialPopupHandler), null),
		("AboutUsPopup", typeof(AboutUsPopupHandler), new[] { ("scroll.itemPrototype", typeof(ClearPuzzleContainer)), ("scrollRoot." + Prototype, typeof(ClearPuzzleContainer)) }),
		("SevenDayRewardPopup", typeof(SevenDayRewardPopupHandler), null),
		("UnlockPackagePopup", typeof(UnlockPackagePopupHandler), null),
		("ExitPopup", typeof(ExitPopupHandler), null),
		("ReviewPopup", typeof(ReviewPopupHandler), null),
		("DailyPuzzlePopup", typeof(DailyPuzzlePopupHandler), null),
		("DailyPuzzleClearPopup", typeof(DailyPuzzleClearPopupHandler), null),
		("DailyPuzzlePlayMorePopup", typeof(DailyPuzzlePlayMorePopupHandler), null),
		("DotObject", typeof(DotObject), null),
		("LineObject", typeof(LineObject), null),
		("LineShineEffect", typeof(LineShineEffect), null),
	};

	/// <summary>Prefab name, field path from the component, and the number the scene asset sets there.</summary>
	static readonly (string name, string field, object value)[] Values =
	{
		("PackageEditScene", "scrollRootSrc." + Prototype + ".containerType", (int)Dradarex.UnityCommon.CONTAINER_TYPE.TYPE_1),
		("PackageEditScene", "scrollRootDst." + Prototype + ".containerType", (int)Dradarex.UnityCommon.CONTAINER_TYPE.TYPE_2),
		// The store popup's first build reads its list's item limit before setting it.
		("StorePopup", "scrollRoot.infiniteScroll.limited.max", 5),
		("LevelScene", "scrollRoot.infiniteScroll.direction", InfiniteScroll.Direction.Horizontal),
	};

	public static int Main(string[] args)
	{
		int dataAt = Array.IndexOf(args, "--data");
		Application.persistentDataPath = Path.GetFullPath(dataAt >= 0 && dataAt + 1 < args.Length ? args[dataAt + 1] : "playerdata");
		Application.isEditor = args.Contains("--editor");
		Start();
		string command;
		while (!Application.quitRequested && (command = Console.ReadLine()) != null)
		{
			try { Run(command.Trim()); }
			catch (Exception e)
			{
				Exception inner = e is TargetInvocationException ? e.InnerException : e;
				Console.WriteLine("error: " + inner.Message);
				Debug.LogException(inner);
			}
		}
		return 0;
	}

	/// <summary>Registers the scenes and prefabs, loads "EmptyScene" and runs frames until the first view shows.</summary>
	public static void Start()
	{
		Register();
		Application.LoadLevel("EmptyScene");
		Wait(1f);
	}

	public static void Register()
	{
		Engine.RegisterScene("EmptyScene", () => Engine.Create(typeof(EmptySceneHandler), "EmptySceneHandler"));
		Engine.RegisterScene("Loading", () => Engine.Create(typeof(LoadingSceneHandler), "LoadingSceneHandler"));
		Engine.RegisterScene("Play", () =>
		{
			Engine.Create(typeof(Director), "Director");
			// The UI root is a screen-space canvas: screen-sized, centred on the screen.
			var root = (RectTransform)Engine.Create(typeof(UGUIRoot), "UGUIRoot").transform;
			root.sizeDelta = new Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height);
			root.position = root.sizeDelta / 2f;
		});
		foreach (var prefab in Prefabs)
			Engine.RegisterPrefab(prefab.name, prefab.type, prefab.links ?? new (string, Type)[0]);
		foreach (var value in Values)
			Engine.RegisterPrefabValue(value.name, value.field, value.value);
	}

	static void Wait(float seconds)
	{
		for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameTime)); i < n && !Application.quitRequested; i++)
			Engine.Frame(FrameTime);
	}

	public static void Run(string line)
	{
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return;
		switch (words[0])
		{
			case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
			case "press": Press(words[1], words.Skip(2).ToArray()); Wait(FrameTime); break;
			case "drag": Drag(Point(words[1]), Point(words[2])); break;
			case "swipe": Swipe(words[1]); break;
			case "back": Engine.PressKey(KeyCode.Escape); Wait(FrameTime); break;
			case "pause": Engine.Broadcast("OnApplicationPause", true); Wait(FrameTime); break;
			case "resume": Engine.Broadcast("OnApplicationPause", false); Wait(FrameTime); break;
			case "key":
				// key NAME COMMAND: the command runs while the key is held (a click with Shift held).
				Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
				if (words.Length > 2) Run(string.Join(" ", words.Skip(2))); else Wait(FrameTime);
				break;
			case "set": Set(words[1], string.Join(" ", words.Skip(2))); Wait(FrameTime); break;
			case "show": Show(); break;
			case "quit": Application.Quit(); break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
		}
	}

	#region Views

	/// <summary>The open popup on top, else the current scene.</summary>
	static UGUIViewController TopView()
	{
		return UGUIPopup.openPopups.LastOrDefault() as UGUIViewController ?? UGUIViewController.currentHandler;
	}

	static List<Component> ActiveComponents(UGUIViewController view)
	{
		return view.GetComponentsInChildren<Component>().Where(c => !(c is Transform)).ToList();
	}

	static void Press(string target, string[] args)
	{
		UGUIViewController view = TopView();
		if (view == null) { Console.WriteLine("no view"); return; }
		if (view.IsLocked) { Console.WriteLine("locked: " + view.name); return; }
		string[] parts = target.Split('@');
		string method = parts[0];
		int nth = parts.Length > 1 ? int.Parse(parts[1]) : 1;
		var candidates = new List<Component>();
		if (parts.Length == 1) candidates.Add(view);
		candidates.AddRange(ActiveComponents(view));
		// The full-screen curtain's button, outside every view.
		candidates.Add(SingletonMonoBehaviour<EventCallbackManager>.Instance);
		foreach (Component c in candidates)
		{
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
			if (m == null || --nth > 0) continue;
			object[] values = m.GetParameters().Select((p, i) => Argument(view, p.ParameterType, args[i])).ToArray();
			m.Invoke(c, values);
			return;
		}
		Console.WriteLine("no button: " + target);
	}

	static object Argument(UGUIViewController view, Type type, string word)
	{
		if (word.StartsWith("#"))
		{
			int n = int.Parse(word.Substring(1));
			Component c = ActiveComponents(view).Where(type.IsInstanceOfType).ElementAtOrDefault(n - 1);
			if (c == null) throw new ArgumentException("no " + type.Name + " " + word);
			return c;
		}
		if (type.IsEnum) return Enum.Parse(type, word);
		return Convert.ChangeType(word, type, CultureInfo.InvariantCulture);
	}

	static void Set(string field, string value)
	{
		UGUIViewController view = TopView();
		FieldInfo f = view.GetType().GetField(field);
		if (f == null) { Console.WriteLine("no field: " + field); return; }
		f.SetValue(view, Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
	}

	#endregion

	#region Board

	static int[] Point(string word)
	{
		return word.Split(',').Select(int.Parse).ToArray();
	}

	/// <summary>Touches dot from, drags and releases on dot to, one unit off each centre, through the board's event trigger.</summary>
	static void Drag(int[] from, int[] to)
	{
		PuzzleCtrl puzzle = TopView()?.GetComponentInChildren<PuzzleCtrl>();
		if (puzzle == null || puzzle.board.dotArray == null) { Console.WriteLine("no board"); return; }
		Vector2 start = DotOnScreen(puzzle, from), end = DotOnScreen(puzzle, to);
		var data = new PointerEventData(null) { position = start };
		puzzle.eventTrigger.OnPointerDown(data);
		Wait(FrameTime);
		const int steps = 4;
		for (int i = 1; i <= steps; i++)
		{
			Vector2 next = Vector2.Lerp(start, end, i / (float)steps);
			data.delta = next - data.position;
			data.position = next;
			puzzle.eventTrigger.OnDrag(data);
			Wait(FrameTime);
		}
		puzzle.eventTrigger.OnPointerUp(data);
		Wait(FrameTime);
	}

	static Vector2 DotOnScreen(PuzzleCtrl puzzle, int[] xy)
	{
		Vector3 centre = puzzle.board[xy[0], xy[1]].dotObject.transform.position;
		return RectTransformUtility.WorldToScreenPoint(puzzle.sceneCamera, centre) + new Vector2(1, 0);
	}

	#endregion

	/// <summary>A finger drags the top view's scroll list a screen's width to the left (the next page) or right, and lets go.</summary>
	static void Swipe(string way)
	{
		SnapScrollRect list = TopView()?.GetComponentInChildren<SnapScrollRect>();
		if (list == null) { Console.WriteLine("no scroll list"); return; }
		Vector2 start = list.transform.position;
		Vector2 end = start + new Vector2(way == "left" ? -Screen.width : Screen.width, 0);
		var data = new PointerEventData(null) { position = start };
		list.OnInitializePotentialDrag(data);
		list.OnBeginDrag(data);
		const int steps = 12;
		for (int i = 1; i <= steps; i++)
		{
			Vector2 next = Vector2.Lerp(start, end, i / (float)steps);
			data.delta = next - data.position;
			data.position = next;
			list.OnDrag(data);
			Wait(FrameTime);
		}
		list.OnEndDrag(data);
		Wait(FrameTime);
	}

	static void Show()
	{
		UGUIViewController scene = UGUIViewController.currentHandler;
		Console.WriteLine("scene: " + (scene == null ? Engine.CurrentScene : scene.name));
		Console.WriteLine("popups: " + string.Join(", ", UGUIPopup.openPopups.Select(p => p.name)));
		var views = new List<UGUIViewController>();
		if (scene != null) views.Add(scene);
		views.AddRange(UGUIPopup.openPopups);
		string last = null;
		foreach (UGUIViewController view in views)
			foreach (Component c in ActiveComponents(view).Where(OnScreen))
			{
				// The labels of an array (lblPrice0, lblPrice1, ...) that say the same thing print once.
				string line = c is TMPro.TMP_Text label && !string.IsNullOrEmpty(label.text) ? view.name + "/" + label.name.TrimEnd("0123456789".ToCharArray()) + ": " + label.text : null;
				if (line != null && line != last) Console.WriteLine(line);
				last = line ?? last;
				string marks = Marks(c);
				if (marks.Length > 0) Console.WriteLine(view.name + "/" + c.name + " shows " + marks);
				// The scene's board, then any other board by name (the minimap, the previews of cleared levels).
				if (c is PuzzleCtrl board && board.board.dotArray != null)
					Console.WriteLine((board == scene?.GetComponentInChildren<PuzzleCtrl>() ? "" : view.name + "/" + c.name + " ") + "lines: " + Lines(board));
			}
	}

	static string Lines(PuzzleCtrl puzzle)
	{
		return string.Join(" ", puzzle.board.allLineList.Select(l => l.dot1 + "-" + l.dot2));
	}

	/// <summary>What lies off the screen, such as the other pages of a scroll, is not shown.</summary>
	static bool OnScreen(Component c)
	{
		Vector3 p = c.transform.position;
		return p.x > -1 && p.x < UnityEngine.Screen.width + 1 && p.y > -1 && p.y < UnityEngine.Screen.height + 1;
	}

	/// <summary>The objects of a game component's fields that the game switches on and off and that are on now.</summary>
	static string Marks(Component c)
	{
		string space = c.GetType().Namespace ?? "";
		if (c is RecycledPrefab || space.StartsWith("UnityEngine") || space == "TMPro") return "";
		var names = new List<string>();
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			object value = f.GetValue(c);
			GameObject[] objects = value is GameObject go ? new[] { go } : (value as IEnumerable<GameObject>)?.ToArray() ?? new GameObject[0];
			List<int> on = Enumerable.Range(0, objects.Length).Where(i => objects[i] != null && objects[i].activeInHierarchy && Engine.IsSwitch(objects[i])).ToList();
			if (on.Count > 0)
				names.Add(value is GameObject ? f.Name : f.Name + "[" + (on.Count > 1 && on.Last() - on[0] == on.Count - 1 ? on[0] + "-" + on.Last() : string.Join(",", on)) + "]");
		}
		return string.Join(", ", names);
	}
}
