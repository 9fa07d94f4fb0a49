using UnityEngine;

public static class DefineHelper
{
	/// <summary>
	/// True when running in the Unity editor.
	/// </summary>
	public static bool IsEditor
	{
		get { return Application.isEditor; }
	}
}
