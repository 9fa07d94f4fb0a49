using UnityEngine;

/// <summary>
/// One page of the level scene's scroll: up to 20 level widgets, filled from LevelSceneHandler.GetLevelPage.
/// </summary>
public class LevelPageHandler : ScrollItem
{
	const int LEVEL_PER_PAGE = 20;

	public Transform tfmLevelWidgetParent;
	public LevelWidgetHandler widgetSource;

	/// <summary>
	/// Makes the page's widgets from the hidden source widget, once.
	/// </summary>
	public void Initialize()
	{
		CBUtility.SetActiveOptimizely(widgetSource.gameObject, false);
		while (tfmLevelWidgetParent.childCount < LEVEL_PER_PAGE)
		{
			LevelWidgetHandler widget = Instantiate(widgetSource, tfmLevelWidgetParent);
			widget.pageHandler = this;
			CBUtility.SetActiveOptimizely(widget.gameObject, true);
		}
	}

	/// <summary>
	/// Pages sit side by side, each as wide as the screen, as the package scene's pages are.
	/// </summary>
	public override float GetVirtualLength(int index)
	{
		return SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.rtfmStretchedCameraSpace.rect.width;
	}

	public override void UpdateItemImpl(int page)
	{
		LevelSceneHandler sceneHandler = GetComponentInParent<LevelSceneHandler>();
		var levelList = sceneHandler.GetLevelPage(page);
		int lastLevelIndex = sceneHandler.GetLevelCount() - 1;
		for (int i = 0; i < tfmLevelWidgetParent.childCount; i++)
		{
			Transform tfmWidget = tfmLevelWidgetParent.GetChild(i);
			bool used = i < levelList.Count;
			CBUtility.SetActiveOptimizely(tfmWidget.gameObject, used);
			if (!used)
				continue;
			// Named by level, as the scroll names its pages by index.
			tfmWidget.name = "Level" + levelList[i].num;
			tfmWidget.GetComponent<LevelWidgetHandler>().SetLevel(levelList[i], levelList[i].levelIndex == lastLevelIndex);
		}
	}
}
