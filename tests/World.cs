using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh player for each test: no objects, an empty data folder, the host's scenes and prefabs registered.</summary>
public static class World
{
	public static void Fresh(bool editor = false)
	{
		Engine.Reset();
		Application.isEditor = editor;
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Program.Register();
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
