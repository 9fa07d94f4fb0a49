/*
 * Runs the main title screen. On entry it queues any popup named in the "popup" parameter and
 * makes sure a saved next-play level exists. It also hides the package button on first run,
 * refreshes the daily mark and coin label, and reveals the title after a short delay. CheckPopup
 * then shows the event popup, the seven-day reward and the queued popups one at a time, each
 * calling CheckPopup again when it closes. The play button resumes the saved level or starts the
 * tutorial, and other handlers open the package list, popups and, in the editor, the edit scenes.
 */
using PriveLio;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 의 핸들링 관련 Class 구현
/// </summary>
public class MainSceneHandler : UGUIScene {

    // 투표하기 버튼 및 화면 회전 체크 버튼
	public Transform tfmLogoParent		= null;

    // 구글 또는 애플 기기 체크 버튼
    public UGUIButton[] btnGoogleOrAppleArray = null;

	public TextMeshProUGUI lblPlayButton = null;
    public TextMeshProUGUI lblABTestBtn = null;

	public GameObject dailyButtonMark				= null;

	// 코인 갯수 표시 텍스트
	public TextMeshProUGUI lblCoinCount				= null;

    public GameObject objPackageBtn = null;
    public GameObject objTitle = null;

    public GameObject ABTestBtn = null;

    [Header("Google")]
    public GameObject[] objGoogleArray = null;

    [Header("Apple")]
    public GameObject[] objAppleArray = null;

    [Header("Editor")]
    public GameObject[] objEditorArray = null;


    /// <summary>
    /// 다이얼로그 출력을 위한 정적 함수
    /// </summary>
	public static void MoveToMainSceneWithDailyPuzzlePopup()
    {
        // OnEnterView queues this exact name, and CheckPopup matches it to open the daily puzzle
        // through its own handler.
        UGUIScene.ChangeTo("MainScene", new UGUIRoot.Parameter()
            .Set("popup", "DailyPuzzlePopup"));
    }

    public override GameObject[] GetGoogleOnlyObjectArray()
    {
        return objGoogleArray;
    }
    public override GameObject[] GetAppleOnlyObjectArray()
    {
        return objAppleArray;
    }
    public override GameObject[] GetEditorOnlyObjectArray()
    {
        return objEditorArray;
    }

    /// <summary>
    /// 화면 각종 데이터 초기화 함수 override
    /// </summary>
	public override void DoDataExchange()
    {
		// Also called from Update every frame, so the coin label follows the wallet.
		lblCoinCount.text = PriveLio.Wallet.GetItemCount ("coin").ToString();
    }

    public override void OnEscape()
    {
        // 팝업 열려있다면 리턴.
        if (UGUIPopup.IsOpen())
        {
            return;
        }

        ExitPopupHandler.ShowExitPopup("MainScene");
    }

    public override void OnLeaveView()
    {
    }

    /// <summary>
    /// Kept out of Unity serialization. It is not cleared on entry, so names left unshown stay
    /// queued for a later CheckPopup.
    /// </summary>
    [NonSerialized]
    public List<string> willBeShownPopupList = new List<string>();

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        // Hidden here and shown again by CoActionTitle 0.2 s later.
        objTitle.SetActive(false);
        // 팝업 예약 랜딩이라면, 해당 팝업을 실행한다.
        if (enterParameter != null && enterParameter.HasKey("popup"))
        {
            string popupName = enterParameter["popup"].ToString();
            if (!string.IsNullOrEmpty(popupName))
            {
                willBeShownPopupList.Add(popupName);
            }
        }

        SetLastPlayStatus();
        CheckButtonStatus();
        UpdateMark();
        DoDataExchange();
        StartCoroutine(CoActionTitle());
        CheckPopup();
    }

    IEnumerator CoActionTitle()
    {
        yield return new WaitForSeconds (0.2f);
        objTitle.SetActive (true);
    }

    void SetLastPlayStatus()
    {
        // With no saved record, it seeds the first level of the first package on page 0, which
        // requires that page to hold a package with at least one level.
        var nextLevel = LocalDataCenter.nextPlayLevel.Load();

        if (nextLevel == null)
        {
            var pageFirst = DataContainer<Data.Root>.Data.GetPackageByPage(0);
            LocalDataCenter.nextPlayLevel.SetNextLevel(true, pageFirst[0], pageFirst[0].levelArray[0]);
            nextLevel = LocalDataCenter.nextPlayLevel.Load();
        }
        if (PriveLio.Context.BMPlatform.isFirstRun)
        {
            objPackageBtn.SetActive(false);
        }
        else
        {
            objPackageBtn.SetActive(true);
        }

    }

    public void CheckPopup()
    {

        // 이벤트 팝업을 열 수 있다면 연다.
        if (EventPopupHandler.OpenEventPopup(() => {
            CheckPopup();
        }))
            return;

        if (SevenDayRewardPopupHandler.ShowSevenDayRewardPopup(() => {
            CheckPopup();
        }))
            return;

        if (willBeShownPopupList.Count < 1)
            return;

        // First in, first out. The name is removed before opening so the re-entrant call sees the
        // next entry. The daily puzzle opens without a callback, so any names after it wait for
        // the next CheckPopup call.
        string firstName = willBeShownPopupList[0];
        if (firstName.Equals("DailyPuzzlePopup"))
        {
            willBeShownPopupList.RemoveAt(0);
            DailyPuzzlePopupHandler.OpenDailyPuzzlePopup();
        }
        else
        {
            willBeShownPopupList.RemoveAt(0);
            // 가능한 팝업을 연다.
            UGUIPopup.ShowPopup(firstName, onExit: (parameter) =>
            {
                // 다음 팝업을 연다.
                CheckPopup();
            });
        }
    }


    /// <summary>
    /// Returns true only for level 0 of "NewBorn" or "New Born" while it is uncleared, which is the
    /// same rule LevelSceneHandler applies to taps.
    /// </summary>
    bool isTutorialPlay(int selectLevel, string packageName)
    {
        // 튜토리얼 패키지 체크
        bool isTutorialPlay = false;
        if (packageName == "NewBorn" || packageName == "New Born")
        {
            isTutorialPlay = true;
        }
        if (isTutorialPlay && selectLevel == 0)
        {
            Data.Level level = DataContainer<Data.Root>.Data.FindLevel(packageName, selectLevel);

            // 튜토리얼 레벨은 한번 도전으로 클리어 후 이동.
            if (!level.record.isCleared)
            {
                return true;
            }
        }

        return false;
    }

    public void HandleOnClickDailyPuzzleButton()
    {
        LocalDataCenter.notifyByMark.SetDailyMarkAsClicked ();
        UpdateMark ();

        DailyPuzzlePopupHandler.OpenDailyPuzzlePopup();
    }

    public void HandleOnClickPlayButton()
    {
        LocalDataCenter.NextPlayLevel nextLevel = LocalDataCenter.nextPlayLevel.Load ();

        objTitle.SetActive(false);

        // 튜토리얼 체크
        if (isTutorialPlay(nextLevel.levelIndex, nextLevel.packageName) == false)
        { // 튜토리얼 아니면
            PlaySceneHandler.MoveToPlayScene(GameMode.MODE_NORMAL, nextLevel.packageName, nextLevel.levelIndex);
        }
        else
        { // 튜토리얼
            // The tutorial takes the 1-based level number.
            TutorialManager.BeginBasicTutorial("playscene", nextLevel.packageName, nextLevel.levelIndex + 1);
        }
    }

    public void HandleOnClickPackageButton()
    {
        objTitle.SetActive(false);
        LocalDataCenter.NextPlayLevel nextLevel = LocalDataCenter.nextPlayLevel.Load ();
        // When the lookup gives null, the package list opens without a page parameter.
        Data.Package package =  DataContainer<Data.Root>.Data.FindPackage (nextLevel.packageName);
        if (package != null) 
        {
            UGUIScene.ChangeTo("PackageScene", new UGUIRoot.Parameter()
                .Set("PackagePage", package.page));
        }
        else 
        {
            UGUIScene.ChangeTo("PackageScene");
        }
    }

	public void HandleOnClickChangeSceneButton()
    {
        if (DefineHelper.IsEditor)
        {
            UGUIScene.ChangeTo("EditScene");
        }
    }

    public void HandleOnClickPackageEditScene()
    {
        if (DefineHelper.IsEditor)
        {
            UGUIScene.ChangeTo("PackageEditScene");
        }
    }

    public void HandleOnClickSettingButton()
    {
        UGUIPopup.ShowPopup("SettingPopup",
            new UGUIRoot.Parameter().Set("isPlayScene",false)
            );
    }

    public void OnClickDataSelector() 
    {
        // Cycles A, then B, then C, then back to A; any other postfix resets to A, and the data is
        // then reloaded.
        if(DataContainer<Data.Root>.GetPostfix() == "A")
        {
            DataContainer<Data.Root>.SetPostfix("B");
        }
        else if(DataContainer<Data.Root>.GetPostfix() == "B")
        {
            DataContainer<Data.Root>.SetPostfix("C");
        }
        else if(DataContainer<Data.Root>.GetPostfix() == "C")
        {
            DataContainer<Data.Root>.SetPostfix("A");
        }
        else
        {
            DataContainer<Data.Root>.SetPostfix("A");
        }

        DataContainer<Data.Root>.Reload();
    }

    public void Update()
    {
        DoDataExchange();
    }

    public void HandleOnClickReviewButton()
    {
        PriveLio.Store.UncleBill.OpenStore();
    }

    public void HandleOnClickStoreButton()
    {
        UGUIPopup.ShowPopup("StorePopup");
    }


    /// <summary>
    /// Records the click before refreshing the mark so the refresh sees the clicked state.
    /// </summary>
    void UpdateMark()
    {
        LocalDataCenter.notifyByMark.UpdateDailyButtonMark(dailyButtonMark);
    }


    void CheckButtonStatus()
    {
    }

    public void HandleOnClickGoogleOrAppleButton (ParameterizedButton parameter)
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
            Debug.Log("NetworkReachability.NotReachable");
			CheckButtonStatus ();
            return;
        }

        if (DefineHelper.IsEditor)
        {
            CheckButtonStatus();
            return;
        }
    }

}
