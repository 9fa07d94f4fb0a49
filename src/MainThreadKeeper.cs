using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs queued actions on the main thread, in its Update, a given number of frames later.
/// </summary>
public class MainThreadKeeper : SingletonMonoBehaviour<MainThreadKeeper>
{
	private class QueuedAction
	{
		public int frame;
		public Action action;
	}

	private static readonly List<QueuedAction> __queue = new List<QueuedAction>();

	/// <summary>
	/// Made on the main thread, kept across scene loads.
	/// </summary>
	public void Initialize()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}

	public static void AddQueueAfterSeveralFrames(int frames, Action action)
	{
		__queue.Add(new QueuedAction { frame = Time.frameCount + frames, action = action });
	}

	void Update()
	{
		List<QueuedAction> dueList = __queue.FindAll((QueuedAction item) => item.frame <= Time.frameCount);
		__queue.RemoveAll((QueuedAction item) => item.frame <= Time.frameCount);
		foreach (QueuedAction item in dueList)
		{
			item.action();
		}
	}
}
