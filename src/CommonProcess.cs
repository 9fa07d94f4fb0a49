using System;

using UnityEngine;
using UnityEngine.Networking;

using PriveLio;
using PriveLio.Diagnostics;
using PriveLio.Store;


//===========================================

/// <summary>
/// 공통 기능 클래스.
/// 모든 게임의 초기화 시점(OnAwake, OnStart, OnQuit)의 공통적 처리 코드들을 포함한다.
/// 하지만 Monobehaviour 계열 이 아니므로 OnAwake 등의 시점을 캐치받지 못하며 각 게임의 Lobby등의 Monobehaviour 류에서 호출하여 사용 한다.
/// </summary>
public class CommonProcess
{
    public CommonProcess()
    {

    }


    #region Test
    // 각 게임의 Lobby 에서 호출해서 사용.
    public static void ProcessOnAwake(GameObject objDirector, string androidCpKey, string iosCpKey)
    {
        Screen.fullScreen = false;

        Platform.Init();

        bool rich = false;
        rich = UncleBill.IsRich;
        // Ads are set up only when UncleBill.IsRich is false. The first-run interstitial skip
        // applies only in that case.
        if (!rich)
        {
            Context.AdManager.Run(273);
            if (Context.BMPlatform.isFirstRun)
            {
                Context.AdManager.SkipInterstitial(240f);
            }
        }
    }

    public static void ProcessOnStart(MonoBehaviour director, string androidAdAppKey, string iosAdAppKey, bool sound)
    {
        // The terms prompt depends on the device language, so non-Korean devices never see it.
        if (SystemLanguage.Korean == Application.systemLanguage)
        {
            if (!BMTerms.IsTermsAgree())
            {
                BMTerms.ShowTerms();
            }
        }


        Input.multiTouchEnabled = false;

        // Mobile platforms run slower by default unless a target is set.
        Application.targetFrameRate = 60;

        SingletonMonoBehaviour<UGUIRoot>.Instance.EnableAndroidEscapeEvent = true;

        MainThreadKeeper.Instance.Initialize();

        // Each call adds the handler again, so calling ProcessOnStart twice makes it fire twice
        // per exception.
        RegisterExceptionHandler();
    }
    #endregion // Test

    #region 크래시 감지 
    public static void RegisterExceptionHandler()
    {
        AppDomain.CurrentDomain.UnhandledException += UnhandledExceptionEventHandler;
    }

    // 글로벌 예외 핸들러 등록 
    public static void UnhandledExceptionEventHandler(object sender, UnhandledExceptionEventArgs args)
    {
        var exception = args.ExceptionObject;
        var exceptionType = exception.GetType();

        string stacktrace = string.Empty;

        if (string.IsNullOrEmpty(stacktrace))
        {
            return;
        }

        Debugger.LogError(stacktrace);

        return;
    }
    #endregion // 크래시 감지

    #region 각 게임의 Lobby 에서 호출해서 사용.
    public static void ProcessOnQuit()
    {
    }
    #endregion // 각 게임의 Lobby 에서 호출해서 사용.

    private static bool sendTokenToAppsFlyer = false;
}
