/*
 * Runs the package selection screen: a paged scroll of packages with one dot per page, left and
 * right arrows, and a title from packagePageNameArray. OnEnterView fits the scroll to the screen
 * width, sets or refreshes its page count, and draws page 0's indicators before jumping to any
 * page passed in. The scroll then reports page changes through HandleOnPageChanged. Package
 * widgets call back into GetPackagePage and HandleOnClickPackage, and Update refreshes the coin
 * label every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PriveLio.Diagnostics;
using Data;
using TMPro;

public class PackageSceneHandler : UGUIScene
{
	[NonSerialized]
	public static readonly string[]	packagePageNameArray =
	{
				
		"Kindergarten",		
		"Elementary School",
		"Middle School",
		"High School",
		"University",
		"Graduate",

	};
	
	
	
	string								__currentPackageName;

	public SnapScrollRect			scrollRoot;
	public ToggleGroup				toggleGroup;
	public Toggle					original;

	public TextMeshProUGUI			lblStarCount;
	public TextMeshProUGUI			lblPackageTitle;
	public TextMeshProUGUI			lblCoinCount;

	public List<Toggle>				toggleList = new List<Toggle>();

	public GameObject				objLeftArrow;
	public GameObject				objRightArrow;

	public Animator					Act_PackageClear;

	public override void DoDataExchange()
	{
		lblCoinCount.text = "" + PriveLio.Wallet.GetItemCount("coin");
	}
	public override void OnEscape()
	{
		if (UGUIPopup.IsOpen())
			return;

		ChangeTo("MainScene");
	}
	public override void OnLeaveView()
	{
		// Clears both director flags so the widgets' clear action does not start again the next
		// time the screen is shown.
		UGUIDirector<Director>.Instance.isCurrentClearpackage = false;
		UGUIDirector<Director>.Instance.isLockActionProcess = false;
		if (Act_PackageClear != null)
		{
			Act_PackageClear.gameObject.SetActive(false);
		}
	}

	public void Update()
	{
		DoDataExchange ();
	}

	public override void OnEnterView(UGUIRoot.Parameter enterParameter)
	{
		FitScroll();
		RefreshScroll();

		// Draws dots, arrows and title for page 0 directly, so they are correct before any
		// callback from the scroll.
		HandleOnPageChanged(0, DataContainer<Root>.Data.GetPackagePageCount());
		Canvas.ForceUpdateCanvases();

		lblStarCount.text = "" + DataContainer<Root>.Data.GetTotalStarCount();
		if (enterParameter != null)
		{
			// The parameter must carry a PackagePage entry holding an int. ChangedPage then asks
			// the scroll to move to that page.
			int			changedPageIndex = (int)enterParameter["PackagePage"];
			ChangedPage(changedPageIndex);
		}
		
		DoDataExchange ();
	}
	public override void OnChangedScreenAspect()
	{
		FitScroll();
	}
	public void RefreshScroll()
	{
		int				totalPageCount = DataContainer<Root>.Data.GetPackagePageCount();
		scrollRoot.infiniteScroll.limited.max = totalPageCount;

		// Set and the callback registration run only on the first call, so HandleOnPageChanged is
		// never registered twice. Later calls just Refresh against the new max.
		if (scrollRoot.infiniteScroll.started == false)
		{
			scrollRoot.infiniteScroll.started = true;
			scrollRoot.infiniteScroll.Set();
			scrollRoot.infiniteScroll.RegisterPageCallback(HandleOnPageChanged);			
		}
		else
		{
			scrollRoot.infiniteScroll.Refresh();
		}
	}
	void HandleOnPageChanged(int page, int total)
	{
		SelectPageDot(page, total);
		ShowArrow(page, total);


		PriveLio.Diagnostics.Debugger.Assert(page < packagePageNameArray.Length,"packagepage is over page");
		lblPackageTitle.text	= packagePageNameArray[page];
	}
	
	void FitScroll()
	{
		var				pageHandlerArray = scrollRoot.GetComponentsInChildren<PackagePageHandler>();

		// 스크롤 댔을때 해상도가 달라 오브젝트가 넘쳐버리는 현상의 최종 해결. 정확한 해상도 가져오기..
		float			sceneWidth		= SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.rtfmStretchedCameraSpace.rect.width; 
		RectTransform	rt				= scrollRoot.GetComponent<RectTransform>();
		Vector2			sizeDelta		= rt.sizeDelta;

		// The scroll view and every page get the same width, and the x offsets are zeroed, so one
		// page fills the screen.
		rt.sizeDelta					= sizeDelta.SetX(sceneWidth);
		Vector2 anchoredPosition = rt.anchoredPosition;
		anchoredPosition.x				= 0f;
		rt.anchoredPosition				= anchoredPosition;


		anchoredPosition						= scrollRoot.content.anchoredPosition;
		anchoredPosition.x					= 0f;
		scrollRoot.content.anchoredPosition	= anchoredPosition;

		pageHandlerArray.SafeArrayForEach((page)=>
			{
				page.SetWidth(sceneWidth);
			});

		

	}

	public void SelectPageDot(int page, int total)
	{
		// With one page or none, the dot row is hidden.
		toggleGroup.gameObject.SetActiveOptimizely(total > 1);

		// Grows the dot list by cloning original under the group. For example, total 6 with 4 dots
		// creates two.
		while (toggleList.Count < total)
		{
			Toggle			toggle			= Instantiate(original, toggleGroup.transform);
			toggle.gameObject.SetActiveOptimizely(true);
			toggleList.Add(toggle);
		}

		while (total < toggleList.Count)
		{
			// Removes the last child and the list entry at the same index, which assumes the
			// group's children are exactly the toggles in toggleList. DestroyImmediate lets the
			// next pass read the reduced childCount.
			int				childCount		= toggleGroup.transform.childCount;
			Toggle			toggle			= toggleGroup.transform.GetChild(childCount - 1).GetComponent<Toggle>();
			toggleList.RemoveAt(childCount - 1);
			DestroyImmediate(toggle.gameObject);
		}

		toggleGroup.SetAllTogglesOff();
		// page must be below total, or this indexes past the list.
		toggleList[page].isOn = true;
	}

	void ShowArrow(int page, int total)
	{
				// Page 0 hides the left arrow; the last page, total - 1, hides the right one.
				objLeftArrow				.SetActiveOptimizely(page > 0);
				objRightArrow				.SetActiveOptimizely(page < total - 1);
	}
	public void HandleOnClickShowRightArrow()
	{
		// Only sets the target index and flags the move. The ends are guarded by ShowArrow hiding
		// the arrows there.
		scrollRoot.infiniteScroll.PageMoveIndex++;
		scrollRoot.infiniteScroll.isPageMove =  true;
	}
	public void HandleOnClickShowLeftArrow()
	{
		scrollRoot.infiniteScroll.PageMoveIndex--;
		scrollRoot.infiniteScroll.isPageMove =  true;
	}
	public void ChangedPage(int pageindex)
	{
		scrollRoot.infiniteScroll.PageMoveIndex= pageindex;
		scrollRoot.infiniteScroll.isPageMove =  true;
	}
	public Package[] GetPackagePage(int page)
	{
		return DataContainer<Root>.Data.GetPackageByPage(page);
	}
	public void HandleOnClickPackage(PackageWidgetHandler widgetHandler)
	{
		string					packageName			= widgetHandler.packageName;
		Debugger.Assert(!string.IsNullOrEmpty(packageName));

		Package					package				= DataContainer<Root>.Data.FindPackage(packageName);
		Debugger.Assert(package != null);


		string 					localKey = widgetHandler.MakePackageKey();
		// IsPossibleToShowNewMark tests this key with HasKey, so storing a value here hides the
		// package's new mark. UpdateItem then redraws the widget.
		PlayerPrefsHelper.intValue[localKey] = 0;
		widgetHandler.UpdateItem();

		// A locked package opens the unlock popup instead of entering the level scene.
		if (UnlockPackagePopupHandler.OpenUnlockPackagePopup(package, widgetHandler)) 
			return;
		
		LevelSceneHandler.ChangeToLevelScene(packageName);
	}
	public void HandleOnClickBackButton()
	{
		
		ChangeTo("MainScene");
	}
	public void HandleOnClickStoreButton()
	{
		UGUIPopup.ShowPopup("StorePopup");
	}
}
