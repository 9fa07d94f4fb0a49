/*
 * Drives the settings popup. It mirrors the saved music, sound and notification options as on/off
 * object pairs, applies and saves each toggle, and offers tutorial, leave-game, support and policy
 * actions. OnEnterView reads the scene context from the enter parameter, and the tutorial and
 * music handlers use it to choose between main-scene and play-scene behaviour.
 */
using UnityEngine;
using Holoville.HOTween;

public class SettingPopupHandler : UGUIPopup
{
    private int playSceneGameMode;
    private bool isPlayScene;
    private string __lastPlayPackageName;
    private int __lastPlayLevelIndex;
    //
    public GameObject[] objMusicArray;
    public GameObject[] objSoundArray;
    public GameObject[] objNotificationArray;

    public GameObject objBtnOnlyMain_Tutorial;
    public GameObject objBtnPlayScene_Tutorial;
    public GameObject objBtnPlayScene_Leave;

    #region UGUIPopup
    // bi-direction
    public override void DoDataExchange()
    {
    }

    // events,
    public override void OnEscape()
    {
        this.HandleOnClickCloseButton();
    }

    public override void OnLeaveView()
    {
    }

    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        this.Set();
        // Missing optional keys fall back to normal mode, an empty package name and level 0.
        // isPlayScene is cast without a check, so callers must supply it.
        this.playSceneGameMode = (!enterParameter.HasKey("playSceneGameMode")) ? GameMode.MODE_NORMAL : (int)enterParameter["playSceneGameMode"];
        this.isPlayScene = (bool)enterParameter["isPlayScene"];
        this.__lastPlayPackageName = (!enterParameter.HasKey("lastPlayPackageName")) ? string.Empty : enterParameter["lastPlayPackageName"].ToString();
        this.__lastPlayLevelIndex = (!enterParameter.HasKey("lastPlayLevelIndex")) ? 0 : (int)enterParameter["lastPlayLevelIndex"];
        // The play-scene tutorial button stays hidden in both cases; the main scene shows its
        // tutorial button and the play scene shows the leave button.
        if (!this.isPlayScene)
        {
            this.objBtnOnlyMain_Tutorial.SetActive(true);
            this.objBtnPlayScene_Tutorial.SetActive(false);
            this.objBtnPlayScene_Leave.SetActive(false);
        }
        else
        {            
            this.objBtnOnlyMain_Tutorial.SetActive(false);
            this.objBtnPlayScene_Tutorial.SetActive(false);
            this.objBtnPlayScene_Leave.SetActive(true);
        }
    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }
   #endregion

    /// <summary>
    /// Index 0 of each array shows when the option is on and index 1 when it is off, so each array
    /// needs at least two entries.
    /// </summary>
    public void Set()
    {
        // bgm
        CBUtility.SetActiveOptimizely(this.objMusicArray[0], Data.root.gameOption.record.bgm);
        CBUtility.SetActiveOptimizely(this.objMusicArray[1], !Data.root.gameOption.record.bgm);

        // sfx
        CBUtility.SetActiveOptimizely(this.objSoundArray[0], Data.root.gameOption.record.sfx);
        CBUtility.SetActiveOptimizely(this.objSoundArray[1], !Data.root.gameOption.record.sfx);

        // noti
        CBUtility.SetActiveOptimizely(this.objNotificationArray[0], Data.root.gameOption.record.noti);
        CBUtility.SetActiveOptimizely(this.objNotificationArray[1], !Data.root.gameOption.record.noti);
    }

    public void HandleOnClickCloseButton()
    {       
        this.Close();
    }

    public void HandleOnClickMusic(bool isOn)
    {
        BMSoundHelper.EnableBGM = isOn;
        Data.root.gameOption.record.bgm = isOn;
        Data.root.gameOption.SaveContext();
        this.Set();

        // Turning music on restarts the track for the current scene; turning it off only disables
        // BGM.
        if (isOn)
        {
            string bgmKey = (this.isPlayScene == true) ? "2_play scene" : "1_mainscene";
            BMSoundHelper.PlayBGM(bgmKey);
        }
    }

    public void HandleOnClickSound(bool isOn)
    {
        BMSoundHelper.EnableSFX = isOn;
        Data.root.gameOption.record.sfx = isOn;
        Data.root.gameOption.SaveContext();
        this.Set();
    }

    public void HandleOnClickNotification(bool isOn)
    {
		// Local push scheduling is toggled through the director before the option is saved.
		UGUIDirector<Director>.Instance.ProcessOfLocalPush(isOn);
        Data.root.gameOption.record.noti = isOn;
        Data.root.gameOption.SaveContext();
        this.Set();
    }

    public void HandleOnClickSupport()
    {
        SeltaVex.Share.SendFeedback();
    }

    public void HandleOnClickTutorial()
    {
       this.Close(
           paramDelegate: (UGUIRoot.Parameter dummyParam) =>
           {
               // The tutorial starts from the delegate given to Close, using the last played
               // package and level. Daily puzzle mode always uses the main-scene tutorial.
               string tutorialName = (this.isPlayScene == true) ? "playscene" : "mainscene";

               // NOTE: 플레이 모드가 daily면 메인신 튜토리얼로 진행한다.
               if (this.playSceneGameMode == GameMode.MODE_DAILY_PUZZLE)
               {
                   tutorialName = "mainscene";
               }

               TutorialManager.BeginBasicTutorial(
                tutorialName, this.__lastPlayPackageName, this.__lastPlayLevelIndex);
           });
    }

    public void HandleOnClickAboutUs()
    {
        UGUIPopup.ShowPopup("AboutUsPopup", new UGUIRoot.Parameter().Set("isPlayScene", this.isPlayScene));
    }

    public void HandleOnClickLeaveGameButton()
    {
        // Hands off to the play scene's back-button handling before closing this popup.
        PlaySceneHandler playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
        playScene.HandleOnClickBackButton();

        this.Close();
    }

    public void HandleOnClickPrivacyPolicyNotice()
    {
        SeltaVex.Share.ShowPrivacyPolicyNotice();
    }
}
