using System;
using System.Collections;
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using Context = PriveLio.Context;
using Debug = PriveLio.Diagnostics.Debugger;
using ControlCenter = PriveLio.ControlCenter;
using Profile = PriveLio.Profile;


public class Director : UGUIDirector<Director>
{

    private bool sendTokenToAppsFlyer = false;

    public string stCurrentClearpackageName = "None";
    public bool isCurrentClearpackage = false;
    public bool isLockActionProcess = false;
    public Data.Package nextClearPackage = null;

    private SevenDayRewardLocalPush  sevenDayRewardLocalPush = new SevenDayRewardLocalPush("7dayrewardalarm", "title", "message", 86760.0f);

    private bool __isRichPrev = false;
    private bool __isRequireUpdate = false;

    public Director()
    {
    }


    #region *** Unity Event ***

    void Awake()
    {
        SetABTest();

        Platform.Init();

        bool isRich = false;
        isRich = UncleBill.IsRich;

        if (!isRich)
        {
            Context.AdManager.Run(273);

            if(Context.BMPlatform.isFirstRun) 
            {
                Context.AdManager.SkipInterstitial(420f); // 7min
            }
        }
        else
        {
            Context.AdManager.Stop();
        }
    }

    void Start()
    {
        bool isFirstTrySetupLanguage = (Application.systemLanguage == SystemLanguage.Korean) && !BMTerms.IsTermsAgree();
        Handheld.StopActivityIndicator();
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;

        SingletonMonoBehaviour<UGUIRoot>.Instance.EnableAndroidEscapeEvent = true;

        bool isEnabledNoti = DataContainer<Data.Root>.Data.gameOption.record.noti;

        SingletonMonoBehaviour<MainThreadKeeper>.Instance.Initialize();

        RegisterExceptionHandler();

        LocalDataCenter.attendance.Initialize();
        LocalDataCenter.levelUnlocker.UpdateLevelLockingStatus();
        LocalDataCenter.packageUnlocker.UpdatePackageLockingStatus();
        LocalDataCenter.packageUnlocker.UpdatePackageClearStatus();

        Wallet.itemChangedCallback += HandleOnChangedItem;

        StartCoroutine(CoObserveRichStatus());

        if (isFirstTrySetupLanguage)
        {
            BMTerms.ShowTerms();

            StartCoroutine(CoProcessChangeToFirstScene());
        }
        else
        {
            ProcessChangeToFirstScene();
        }
    }

    private void SetABTest()
    {
        const string Postfix = "A";
        var installVersionString = Profile.InstallVersion.Replace(".", string.Empty);
        var installVersion = Convert.ToInt32(installVersionString);

        var installDate = SeltaVex.BMTool.GetUniqueIndex(10);

        DWATTHelper.Prefix = "." + Postfix;
        DataContainer<Data.Root>.SetPostfix(Postfix);
    }


    private IEnumerator CoProcessChangeToFirstScene()
    {
        YieldInstruction waitFrame = new WaitForEndOfFrame();

        while (!BMTerms.IsTermsAgree())
        {
            yield return waitFrame;
        }

        ProcessChangeToFirstScene();
    }

    private void ProcessChangeToFirstScene() 
    {
        int today = -1;

        if (!LocalDataCenter.attendance.Visit(out today))
        {
            Debug.Log("SevenDayRewardPopupHandler.Attendance.Visit:false");
        }

        LocalDataCenter.attendance.willBeReceived = today;
        BMSoundHelper.StopBGMAll(true);
        BMSoundHelper.PlayBGM("1_mainscene");

        if (Context.BMPlatform.isFirstRun)
        {
            TutorialManager.BeginBasicTutorial("playscene", "NewBorn", 1); //NewBorn
        }
        else
        {
            UGUIScene.ChangeTo("MainScene");
        }
    }

    private void HandleOnChangedItem(InventoryItem item, int count)
    {

        bool isRich = false;
        isRich = UncleBill.IsRich;

        if (!__isRichPrev && isRich)
        {
            HandleOnChangedRichStatus(true); // Always Remove banner ads
            __isRichPrev = true;
        }
    }
    private IEnumerator CoObserveRichStatus()
    {
        YieldInstruction waitSeconds = new WaitForSeconds(3.0f);

        bool isRich = false;

        while (true)
        {
            yield return waitSeconds;

            isRich = UncleBill.IsRich;

            if (!__isRichPrev && isRich)
            {
                if (__isRequireUpdate)
                {
                    HandleOnChangedRichStatus(true); // Always Remove banner ads
                }

                __isRichPrev = true;
                break;
            }
        }
    }

    public void HandleOnChangedRichStatus(bool isRichCurrent)
    {
        __isRequireUpdate = false;

        if (isRichCurrent)
        {
            Context.AdManager.Stop();
        }

        SingletonMonoBehaviour<UGUIRoot>.Instance.UpdateBannerStatus(isRichCurrent);
    }

    void OnPushMessageArrived(ControlCenter.Msg msg)
    {
    }

    void OnApplicationPause(bool paused)
    {
        #if !UNITY_EDITOR
        ProcessOfLocalPush(paused);
        #endif
    }


    public void ProcessOfLocalPush(bool register, bool ignoreOption = false)
    {
        bool isEnabledNoti = DataContainer<Data.Root>.Data.gameOption.record.noti;

        if (!ignoreOption)
        {
            if (!isEnabledNoti)
            {
                return;
            }
        }

        if (register)
        {
            LocalPush.UnRegisterAll();

            sevenDayRewardLocalPush.Register();
        }
        else
        {
            LocalPush.UnRegisterAll();
        }
    }

    void OnApplicationQuit()
    {
    }

    #endregion


    #region *** Process Exception ***

    public void RegisterExceptionHandler()
    {
        AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionEventHandler;
    }


    public void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs args)
    {
        object exceptionObject = args.ExceptionObject;

        Type exceptionObjectType = exceptionObject.GetType();
        string errMsg = string.Empty;

        if (string.IsNullOrEmpty(errMsg))
        {
            return;
        }

        Debug.LogError(errMsg);
    }

    #endregion

    public override void DoDataExchange()
    {
    }
}
