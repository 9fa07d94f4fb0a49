using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out shared effect objects (pointers, undo effect) and the line materials.
/// </summary>
public class UGUIResourceLinker : SingletonMonoBehaviour<UGUIResourceLinker>
{
	/// <summary>
	/// Number of line colours; matLineResourceList has a material for each index below it.
	/// </summary>
	public const int LINE_COLOR_COUNT = 10;

	public List<Material> matLineResourceList = new List<Material>();

	private GameObject __objUndoEffect;
	private GameObject __objHintPointer;
	private GameObject __objPlaySceneHintPointer;
	private GameObject __objTutorialPointer;

	void Awake()
	{
		while (matLineResourceList.Count < LINE_COLOR_COUNT)
		{
			Material material = new Material(Shader.Find("Sprites/Default"));
			material.name = "Line" + matLineResourceList.Count;
			matLineResourceList.Add(material);
		}
	}

	/// <summary>
	/// The undo effect (an Animator), made once and moved under parent.
	/// </summary>
	public GameObject GetUndoEffect(RectTransform parent)
	{
		if (__objUndoEffect == null)
		{
			__objUndoEffect = CreateEffect("UndoEffect", parent);
		}
		return PlaceUnder(__objUndoEffect, parent);
	}

	public GameObject GetHintPointer(Transform parent)
	{
		if (__objHintPointer == null)
		{
			__objHintPointer = CreatePointer("HintPointer", parent);
		}
		return PlaceUnder(__objHintPointer, parent);
	}

	public GameObject GetPlaySceneHintPointer(Transform parent)
	{
		if (__objPlaySceneHintPointer == null)
		{
			__objPlaySceneHintPointer = CreatePointer("PlaySceneHintPointer", parent);
		}
		return PlaceUnder(__objPlaySceneHintPointer, parent);
	}

	public GameObject GetTutorialPointer(Transform parent)
	{
		if (__objTutorialPointer == null)
		{
			__objTutorialPointer = CreatePointer("TutorialPointer", parent);
		}
		return PlaceUnder(__objTutorialPointer, parent);
	}

	/// <summary>
	/// A new drag pointer under parent on every call.
	/// </summary>
	public GameObject CreateDragPointer(Transform parent)
	{
		return CreateEffect("DragPointer", parent);
	}

	/// <summary>
	/// A hidden object under parent with an Animator.
	/// </summary>
	private static GameObject CreateEffect(string name, Transform parent)
	{
		GameObject obj = new GameObject(name);
		obj.transform.SetParent(parent, false);
		obj.AddComponent<Animator>();
		obj.SetActive(false);
		return obj;
	}

	/// <summary>
	/// A finger pointer: an Animator on the root and a TrailRenderer on its child.
	/// </summary>
	private static GameObject CreatePointer(string name, Transform parent)
	{
		GameObject obj = CreateEffect(name, parent);
		GameObject objTrail = new GameObject("Trail");
		objTrail.transform.SetParent(obj.transform, false);
		objTrail.AddComponent<TrailRenderer>();
		return obj;
	}

	private static GameObject PlaceUnder(GameObject obj, Transform parent)
	{
		if (obj.transform.parent != parent)
		{
			obj.transform.SetParent(parent, false);
		}
		return obj;
	}
}
