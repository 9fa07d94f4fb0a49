// Stand-ins for smaller outside SDKs the game's scripts call: AppsFlyer (attribution), Fabric Crashlytics (crash
// reporting), UberLogger's UberDebug (channel logging) and 2D Toolkit (tk2d) components. Nothing leaves the
// machine; the tk2d components only keep their colour.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>AppsFlyer: events are not sent anywhere.</summary>
public static class AppsFlyer
{
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		/// <summary>A test crash: throws, as the real one ends the app.</summary>
		public static void Crash() { throw new InvalidOperationException("Crashlytics test crash"); }
	}
}

/// <summary>UberLogger: a log line tagged with its channel.</summary>
public static class UberDebug
{
	public static void LogChannel(string channel, string message) { Debug.Log("[" + channel + "] " + message); }
}

public class tk2dUIItem : MonoBehaviour { }

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color { get; set; }
}

public class tk2dTextMesh : MonoBehaviour
{
	public Color color { get; set; }
}

public class tk2dUIScrollPage : MonoBehaviour { }
