/*
 * Shows a seven-day attendance reward popup. The static entry point takes the pending attendance
 * day (1–7) and resets it. It collects which days were already received, then opens the popup with
 * a zero-based today index. When the popup first shows, it clones one day cell per parent slot.
 * Each time it shows, it previews all seven cells, and then OnShowAnim grants today's reward and
 * lays out every cell's state.
 */
using AlleLix.DWATT;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SevenDayRewardPopupHandler : UGUIPopup
{
	public const int REWARD_DAY_COUNT = 7;

	private bool __isInitialized;

	public DayRewardItem objItemSource;

	public Transform[] tfmItemParentArray;

	[NonSerialized]
	public List<DayRewardItem> objItemList;

	/// <summary>
	/// The pending day is reset to -1 before it is validated, so even an out-of-range value is
	/// consumed. Returns false without opening anything. For example, a pending day of 3 opens the
	/// popup with today = 2.
	/// </summary>
	public static bool ShowSevenDayRewardPopup(Action onClose)
	{
		List<bool> list = new List<bool>();
		int willBeReceived = LocalDataCenter.attendance.willBeReceived;
		LocalDataCenter.attendance.willBeReceived = -1;
		for (int i = 1; i <= REWARD_DAY_COUNT; i++)
		{
			list.Add(LocalDataCenter.attendance.HasRecivedReward(i));
		}
		if (willBeReceived < 1 || willBeReceived > REWARD_DAY_COUNT)
		{
			PriveLio.Diagnostics.Debugger.Log("SevenDayRewardPopupHandler.Attendance.InvalidToday : " + willBeReceived);
			return false;
		}
		PriveLio.Diagnostics.Debugger.Log("SevenDayRewardPopupHandler.Attendance.Success:" + willBeReceived);
		willBeReceived--;
		UGUIPopup.ShowPopup("SevenDayRewardPopup", new UGUIRoot.Parameter().Set("rewarded", list).Set("today", willBeReceived), delegate
		{
			onClose();
		});
		return true;
	}

	/// <summary>
	/// Builds the cells only once, one per parent, and hides the template. The callers index cells
	/// 0–6, so at least seven parents are expected.
	/// </summary>
	private void Initialize()
	{
		if (!__isInitialized)
		{
			__isInitialized = true;
			objItemList = new List<DayRewardItem>();
			for (int i = 0; i < tfmItemParentArray.Length; i++)
			{
				DayRewardItem dayRewardItem = UnityEngine.Object.Instantiate<DayRewardItem>(objItemSource, tfmItemParentArray[i]);
				dayRewardItem.TfmCached.localPosition = Vector3.zero;
				objItemList.Add(dayRewardItem);
				CBUtility.SetActiveOptimizely(dayRewardItem.ObjCached, false);
			}
			CBUtility.SetActiveOptimizely(objItemSource.ObjCached, false);
		}
	}

	public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
	{
		base.OnPreEnterView(enterParameter);
		Initialize();
		for (int i = 0; i < REWARD_DAY_COUNT; i++)
		{
			objItemList[i].Preview(i + 1);
		}
	}

	public override void OnEnterView(UGUIRoot.Parameter enterParameter)
	{
	}

	/// <summary>
	/// Grants that day's item from the reward table and stores the day index under a prefs key. It
	/// then has the Director re-register the local push.
	/// </summary>
	private void ProcessReceive(int today)
	{
		PriveLio.Diagnostics.Debugger.Assert(today > -1 && today < DataContainer<Data.Root>.Data.sevenDayReward.rewardArray.Length, "SevenDayRewardPopup.ProcessReceive.today : " + today);
		Data.SevenDayRewardPerDay sevenDayRewardPerDay = DataContainer<Data.Root>.Data.sevenDayReward.rewardArray[today];
		string itemKey = sevenDayRewardPerDay.itemKey;
		int itemCount = sevenDayRewardPerDay.itemCount;
		CBUtility.Gain(itemKey, itemCount);
		PlayerPrefsHelper.intValue["key.att.push"] = today;
		UGUIDirector<Director>.Instance.ProcessOfLocalPush(register: true);
	}

	/// <summary>
	/// Editor check with today = 3: cell 0 is NOT_REWARDED, cells 1–2 are REWARDED, cell 3 is TODAY
	/// and cells 4–6 are HIDE. The eighth list entry is never read.
	/// </summary>
	[ContextMenu("Test")]
	public void Test()
	{
		Initialize();
		Set(new List<bool>
		{
			false,
			true,
			true,
			true,
			false,
			true,
			false,
			false
		}, 3);
	}

	/// <summary>
	/// The list entry at index i belongs to day i + 1, and it is only consulted for days before
	/// today. Today and later days ignore it.
	/// </summary>
	public void Set(List<bool> rewardedList, int today)
	{
		for (int i = 0; i < REWARD_DAY_COUNT; i++)
		{
			DayRewardItem.ItemType itemType = DayRewardItem.ItemType.NONE;
			if (i == today)
			{
				itemType |= DayRewardItem.ItemType.TODAY;
			}
			else if (i > today)
			{
				itemType |= DayRewardItem.ItemType.HIDE;
			}
			else if (rewardedList[i])
			{
				itemType |= DayRewardItem.ItemType.REWARDED;
			}
			else
			{
				itemType |= DayRewardItem.ItemType.NOT_REWARDED;
			}
			objItemList[i].Set(i + 1, itemType, DataContainer<Data.Root>.Data.sevenDayReward.rewardArray[i].itemKey, DataContainer<Data.Root>.Data.sevenDayReward.rewardArray[i].itemCount);
		}
	}

	public override void DoDataExchange()
	{
	}

	/// <summary>
	/// Escape behaves like the get button and just closes the popup.
	/// </summary>
	public override void OnEscape()
	{
		HandleOnClickGetButton();
	}

	public override void OnLeaveView()
	{
		objItemList.ForEach(delegate(DayRewardItem item)
		{
			CBUtility.SetActiveOptimizely(item.ObjCached, false);
		});
	}

	public override void OnShowAnim()
	{
		// The reward is granted here, when the show animation starts, before the cells are laid
		// out.
		List<bool> rewardedList = _storedOpenParameter["rewarded"] as List<bool>;
		int today = (int)_storedOpenParameter["today"];
		ProcessReceive(today);
		Set(rewardedList, today);
	}

	public override void OnHideAnim()
	{
	}

	public void HandleOnClickGetButton()
	{
		Close();
	}
}
