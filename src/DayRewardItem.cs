/*
 * Drives one day cell of the seven-day reward popup. Preview shows only the "Day N" label with the
 * animator off. Set shows either the hint count or a gift, depending on the ItemType flags,
 * together with the today, rewarded and not-rewarded markers and a matching animation.
 */
using System;
using UnityEngine;

public class DayRewardItem : CachedMonoBehaviour
{
	/// <summary>
	/// These are bit flags; Set tests each bit separately, so flags can be combined.
	/// </summary>
	[Flags]
	public enum ItemType
	{
		NONE = 0,
		HIDE = 1,
		TODAY = 2,
		REWARDED = 4,
		NOT_REWARDED = 8
	}

	public TMPro.TextMeshProUGUI lblDay;

	public GameObject objHintParent;

	public TMPro.TextMeshProUGUI lblHintCount;

	public GameObject objGift;

	public GameObject objRewarded;

	public GameObject objNotRewarded;

	public GameObject objBlank;

	public GameObject objToday;

	public Animator rewardAnimator;

	public void Preview(int day)
	{
		rewardAnimator.enabled = false;
		lblHintCount.text = string.Empty;
		lblDay.text = $"Day {day}";
		CBUtility.SetActiveOptimizely(ObjCached, true);
	}

	/// <summary>
	/// A HIDE cell shows the gift at full scale in place of the hint count. The blank marker shows
	/// for both rewarded and not-rewarded days. When flags combine, REWARDED wins the animation, so
	/// TODAY|REWARDED plays "check".
	/// </summary>
	public void Set(int day, ItemType itemType, string itemKey, int hintCount)
	{
		CBUtility.SetActiveOptimizely(ObjCached, true);
		lblHintCount.text = hintCount.ToString();
		PriveLio.Diagnostics.Debugger.Assert(itemKey.Equals("hint"), "item is not hint");
		CBUtility.SetActiveOptimizely(objGift, (itemType & ItemType.HIDE) != ItemType.NONE);
		if ((itemType & ItemType.HIDE) != ItemType.NONE)
		{
			objGift.transform.localScale = Vector3.one;
		}
		CBUtility.SetActiveOptimizely(objHintParent, (itemType & ItemType.HIDE) == ItemType.NONE);
		CBUtility.SetActiveOptimizely(objToday, (itemType & ItemType.TODAY) != ItemType.NONE);
		CBUtility.SetActiveOptimizely(objRewarded, (itemType & ItemType.REWARDED) != ItemType.NONE);
		CBUtility.SetActiveOptimizely(objNotRewarded, (itemType & ItemType.NOT_REWARDED) != ItemType.NONE);
		CBUtility.SetActiveOptimizely(objBlank, (itemType & ItemType.REWARDED) != ItemType.NONE || (itemType & ItemType.NOT_REWARDED) != ItemType.NONE);
		if ((itemType & ItemType.REWARDED) != ItemType.NONE)
		{
			rewardAnimator.enabled = true;
			rewardAnimator.Play("check", 0, 0f);
		}
		else if ((itemType & ItemType.TODAY) != ItemType.NONE)
		{
			rewardAnimator.enabled = true;
			rewardAnimator.Play("appear", 0, 0f);
		}
		else
		{
			rewardAnimator.enabled = false;
			rewardAnimator.StopPlayback();
		}
	}
}
