using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game as a player meets it, through the host program: a fresh player (empty data folder), a restart with
/// the same data folder, and the host's commands with what they print.
/// </summary>
public static class World
{
	static string __dataPath;

	/// <summary>No objects, an empty data folder, the host's scenes and prefabs registered; nothing started.</summary>
	public static void Fresh(bool editor = false)
	{
		__dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Reset(editor);
		Program.Register();
	}

	/// <summary>A first start of the game with an empty data folder.</summary>
	public static string Start(bool editor = false)
	{
		__dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		return Restart(editor);
	}

	/// <summary>The process ends and the game starts again with the same data folder.</summary>
	public static string Restart(bool editor = false)
	{
		Reset(editor);
		return Capture(Program.Start);
	}

	/// <summary>Runs host commands, one a line, and returns what they printed.</summary>
	public static string Run(params string[] commands)
	{
		return Capture(() => { foreach (string command in commands) Program.Run(command); });
	}

	/// <summary>The game's process-wide state as a new process has it.</summary>
	static void Reset(bool editor)
	{
		Engine.Reset();
		Application.isEditor = editor;
		Application.persistentDataPath = __dataPath;
		PriveLio.Context.BMPlatform = null;
		PriveLio.Wallet.itemChangedCallback = null;
		PriveLio.Store.UncleBill.IsRich = false;
		PriveLio.Alarm.scheduled.Clear();
		UGUIViewController.currentHandler = null;
		typeof(UGUIPopup).GetMethod("ForgetAll", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
		foreach (FieldInfo f in typeof(LocalDataCenter).GetFields(BindingFlags.Static | BindingFlags.Public))
			f.SetValue(null, Activator.CreateInstance(f.FieldType));
		GameConfiguration.allowPressDot = true;
		DataContainer<Data.Root>.SetPostfix("A");
		DataContainer<Data.Root>.Reload();
	}

	static string Capture(Action action)
	{
		TextWriter stdout = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		try { action(); }
		finally { Console.SetOut(stdout); }
		return output.ToString();
	}

	/// <summary>A level from paths of flat dot indices (y * width + x), one colour per path.</summary>
	public static Data.Level Level(int width, int height, int[][] start, int[][] answer = null)
	{
		return new Data.Level
		{
			width = width,
			height = height,
			startPointArray = Paths(start),
			answerPointArray = Paths(answer ?? start),
		};
	}

	static Data.DrawPoint[] Paths(int[][] paths)
	{
		return Array.ConvertAll(paths, p => new Data.DrawPoint { value = 1, drawPointArray = p });
	}
}
