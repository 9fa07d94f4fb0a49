/*
 * Runs a scripted tutorial on top of the play scene, with its progress saved in PlayerPrefsHelper
 * so it can resume at a stored step. ProcessStep is the hub for each step. It locks input, hides
 * the old guide and message, shows that step's highlight and message, and limits which dots and
 * lines can be used. It then starts a looping pointer animation, logs the step, and unlocks 0.2 s
 * later. Finish logs a skip or a completion, lifts every limit, marks the tutorial as executed and
 * picks the next scene from the zone read in OnPreEnterView. Several inherited play-scene hooks
 * are overridden as no-ops.
 */
using PriveLio.Diagnostics;
using AlleLix.DWATT;
using Data;
using DataBuilder;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using JsonFx.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasicTutorialSceneHandler : PlaySceneHandler
{
	/// <summary>
	/// Invalid (-1) is what LastStep reports when no step has been stored yet. Finish stores -2
	/// instead.
	/// </summary>
	public enum CommanStep { Invalid = -1 }

	[Serializable]
	public class HighlightObject
	{
		public int showStep;
		public List<GameObject> objTargetList = new List<GameObject>();
	}

	[Header("BasicTutorial.General")]
	public GameObject objUndoButton;
	public GameObject objHighlightBackground;
	public TMPro.TextMeshProUGUI lblMessage;
	public List<HighlightObject> highlightObjectList = new List<HighlightObject>();
	private Tweener __messageTweener;
	private Tweener __colorTweener;
	private Queue<Tweener> tutorialGuideTweenerQueue = new Queue<Tweener>();
	private Queue<Sequence> guideSequenceQueue = new Queue<Sequence>();
	public GameObject objTutorialParent;
	public GameObject BasicTutorialScene;
	private TrailRenderer __tutorialTrailRenderer;
	private Animator __tutorialAnimator;
	public Transform tfmDestinationParent;
	private DotObject __destination;
	private string __zone;
	private string __lastPackageName;
	private int __lastLevelIndex;
	[Header("")]
	public GameObject objSkipButton;
	public GameObject guideLine;
	public UnityEngine.UI.Image[] sprGuideLineArray;

	/// <summary>
	/// The step is persisted, so it outlives this scene. OnEnterView and the step callbacks write
	/// it, and HandleOnClearLevel reads it.
	/// </summary>
	public static int LastStep
	{
		get
		{
			string key = "key.tutorial.intro";
			if (!PlayerPrefsHelper.HasKey(key))
			{
				return (int)CommanStep.Invalid;
			}
			return PlayerPrefsHelper.intValue[key];
		}
		set
		{
			PlayerPrefsHelper.intValue["key.tutorial.intro"] = value;
		}
	}

	/// <summary>
	/// Only whether the key exists matters. The setter always writes 0, so assigning false also
	/// marks the tutorial as executed.
	/// </summary>
	public static bool IsExecuted
	{
		get
		{
			return PlayerPrefsHelper.HasKey("key.tutorial.executed");
		}
		set
		{
			PlayerPrefsHelper.intValue["key.tutorial.executed"] = 0;
		}
	}

	/// <summary>
	/// The pointer is looked up again on every access. The trail renderer and animator below are
	/// cached from the first lookup.
	/// </summary>
	public GameObject TutorialPointer
	{
		get
		{
			return SingletonMonoBehaviour<UGUIResourceLinker>.Instance.GetTutorialPointer(objTutorialParent.transform);
		}
	}

	public TrailRenderer TutorialTrailRenderer
	{
		get
		{
			if (__tutorialTrailRenderer == null)
			{
				__tutorialTrailRenderer = TutorialPointer.GetComponentInChildren<TrailRenderer>();
			}
			return __tutorialTrailRenderer;
		}
	}

	public Animator TutorialAnimator
	{
		get
		{
			if (__tutorialAnimator == null)
			{
				__tutorialAnimator = TutorialPointer.GetComponent<Animator>();
			}
			return __tutorialAnimator;
		}
	}

	/// <summary>
	/// Created only once, as an empty dot at half opacity. It marks where the guide pointer ends.
	/// </summary>
	public DotObject Destination
	{
		get
		{
			if (__destination == null)
			{
				__destination = DotObject.GetOrCreateItem("Destination", tfmDestinationParent);
				__destination.ShowEmptyDot();
				__destination.objDotEmpty.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 0.5f);
			}
			return __destination;
		}
	}

	/// <summary>
	/// A fade is used when arriving from the play scene or main scene. Otherwise the always-on
	/// handler runs FadeOut(-1f) then FadeIn(3f), and no transition is reported.
	/// </summary>
	public override UGUITransitionBase.TransitionType GetTransitionInType()
	{
		if ("playscene".Equals(__zone) || "mainscene".Equals(__zone))
		{
			return UGUITransitionBase.TransitionType.FADE;
		}
		SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeOut(-1f);
		SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeIn(3f);
		return UGUITransitionBase.TransitionType.NONE;
	}

	/// <summary>
	/// The "Again." prefix is added once the tutorial has been executed, so repeat runs log as
	/// "Again.Entered" and not "Entered".
	/// </summary>
	private void LogStep(int step)
	{
		string arg = (!IsExecuted) ? string.Empty : "Again.";
		DWATTHelper.logEvent("Tutorial.Basic", arg + "Entered", step);
	}

	private void LogSkip()
	{
		string arg = (!IsExecuted) ? string.Empty : "Again.";
		DWATTHelper.logEvent("Tutorial.Basic", arg + "Skip", string.Empty);
	}

	private void LogFinish()
	{
		string arg = (!IsExecuted) ? string.Empty : "Again.";
		DWATTHelper.logEvent("Tutorial.Basic", arg + "Finish", string.Empty);
	}

	/// <summary>
	/// The order matters: input is locked first and released by UnlockStep after the switch. Steps
	/// with no case, such as 4, 6 and 7, still hide the guide, clear the message and highlight,
	/// log, and unlock.
	/// </summary>
	public void ProcessStep(int step)
	{
		LockImpl(string.Empty);
		HideGuide();
		PrepareMessage();
		HighlightOn(step);
		SetMessage(step);
		switch (step)
		{
		case 0:
		{
			HideUndoButton();
			GameConfiguration.allowPressDot = false;
			GameConfiguration.allowDragLine = true;
			// ActiveOnlyOneDot takes (y, x), so (1, 0) enables only board[0,1], which is the same
			// dot the guide ends on.
			ActiveOnlyOneDot(1, 0);
			Vector3 guideStart = puzzleCtrl.board[0, 0].dotObject.TfmCached.position;
			Vector3 guideEnd = puzzleCtrl.board[0, 1].dotObject.TfmCached.position;
			ShowGuide(guideStart, guideEnd, 0.7f);
			CBUtility.SetActiveOptimizely(objSkipButton, true);
			break;
		}
		case 1:
			// Steps 1 and 3 lift every restriction that steps 0 and 2 imposed.
			puzzleCtrl.ClearCursor();
			ClearAll();
			break;
		case 2:
		{
			GameConfiguration.allowPressDot = false;
			GameConfiguration.allowDragLine = true;
			// Takes the first line with either endpoint on row y == 3 and makes it the only
			// draggable line. (2, 1) then enables board[1,2], the guide's end.
			Line onlyOneLine = puzzleCtrl.board.allLineList.Find((Line line) => line.dot1.y == 3 || line.dot2.y == 3);
			GameConfiguration.AllowDragOnlyOneLine(onlyOneLine);
			ActiveOnlyOneDot(2, 1);
			Vector3 guideStart = puzzleCtrl.board[1, 3].dotObject.TfmCached.position;
			Vector3 guideEnd = puzzleCtrl.board[1, 2].dotObject.TfmCached.position;
			ShowGuide(guideStart, guideEnd, 0.7f);
			break;
		}
		case 3:
			puzzleCtrl.ClearCursor();
			ClearAll();
			break;
		}
		LogStep(step);
		// The earlier pending unlock is cancelled, so rapid step changes keep exactly one 0.2 s
		// unlock timer. ClearAll's own CancelInvoke runs before this, so steps 1 and 3 still
		// unlock.
		CancelInvoke("UnlockStep");
		Invoke("UnlockStep", 0.2f);
	}

	private void UnlockStep()
	{
		UnlockImpl();
	}

	/// <summary>
	/// The three values are packed into one parameter because a coroutine started by name takes a
	/// single argument. Stopping by name first keeps only one guide loop running.
	/// </summary>
	public void ShowGuide(Vector3 src, Vector3 dst, float delay)
	{
		UGUIRoot.Parameter parameter = new UGUIRoot.Parameter
		{
			paramMap = new Dictionary<string, object>
			{
				{
					"dst",
					dst
				},
				{
					"src",
					src
				},
				{
					"delay",
					delay
				}
			}
		};
		StopCoroutine("CoShowTutorialGuide");
		StartCoroutine("CoShowTutorialGuide", parameter);
	}

	public void HideGuide()
	{
		StopCoroutine("CoShowTutorialGuide");
		CBUtility.SetActiveOptimizely(objTutorialParent, false);
		CBUtility.SetActiveOptimizely(TutorialPointer, false);
		CBUtility.SetActiveOptimizely(Destination.ObjCached, false);
	}

	/// <summary>
	/// Loops until stopped. Each pass moves the pointer from src to dst over 1 s with the trail on,
	/// then pauses 0.5 s. Every tweener is queued, and the queue is drained only when a new run
	/// starts.
	/// </summary>
	private IEnumerator CoShowTutorialGuide(UGUIRoot.Parameter parameter)
	{
		Vector3 dst = (Vector3)parameter["dst"];
		Vector3 src = (Vector3)parameter["src"];
		float delay = (float)parameter["delay"];
		while (tutorialGuideTweenerQueue.Count > 0)
		{
			HOTween.Kill(tutorialGuideTweenerQueue.Dequeue());
		}
		yield return new WaitForSeconds(delay);
		CBUtility.SetActiveOptimizely(objTutorialParent, false);
		CBUtility.SetActiveOptimizely(TutorialPointer, true);
		Transform tfmTarget = TutorialPointer.transform;
		tfmTarget.position = src;
		CBUtility.SetActiveOptimizely(Destination.ObjCached, true);
		Destination.TfmCached.position = dst;
		float duration = 1f;
		while (true)
		{
			TutorialTrailRenderer.enabled = true;
			TutorialAnimator.Play("play", 0, 0f);
			tfmTarget.position = src;
			tutorialGuideTweenerQueue.Enqueue(HOTween.To(tfmTarget, duration, new TweenParms().Prop("position", dst)));
			float endTime = Time.time + duration;
			while (Time.time < endTime)
			{
				yield return new WaitForEndOfFrame();
				// Re-evaluated every frame, so the guide group hides while the player drags a line
				// or presses a dot, and reappears afterwards.
				CBUtility.SetActiveOptimizely(objTutorialParent, !puzzleCtrl.isDraggingLine && !puzzleCtrl.isPressingDot);
			}
			TutorialTrailRenderer.enabled = false;
			yield return new WaitForSeconds(0.5f);
		}
	}

	/// <summary>
	/// Kills any running label tweens and hides the label, so an old message cannot keep animating
	/// into the new step.
	/// </summary>
	private void PrepareMessage()
	{
		if (__messageTweener != null)
		{
			HOTween.Kill(__messageTweener);
			__messageTweener = null;
		}
		if (__colorTweener != null)
		{
			HOTween.Kill(__colorTweener);
			__colorTweener = null;
		}
		CBUtility.SetActiveOptimizely(lblMessage.gameObject, false);
		lblMessage.text = string.Empty;
	}

	/// <summary>
	/// Only steps 0–2 have text; any other step hides the label. Each message starts transparent at
	/// posFrom and waits 0.7 s, then over 0.5 s slides to posTo and fades to opaque. For step 0
	/// that means y 363 to 175.
	/// </summary>
	private void SetMessage(int step)
	{
		if (__messageTweener != null)
		{
			HOTween.Kill(__messageTweener);
			__messageTweener = null;
		}
		if (__colorTweener != null)
		{
			HOTween.Kill(__colorTweener);
			__colorTweener = null;
		}
		string message = string.Empty;
		Vector3 posFrom = Vector3.zero;
		Vector3 posTo = Vector3.zero;
		switch (step)
		{
		case 0:
			message = "Move the Dot!";
			posFrom = new Vector3(0f, 363f, 0f);
			posTo = new Vector3(0f, 175f, 0f);
			break;
		case 1:
			message = "Drag the line to the point.";
			posFrom = new Vector3(0f, 363f, 0f);
			posTo = new Vector3(0f, 211f, 0f);
			break;
		case 2:
			message = "Drag lines to make \nthe same shape as above.";
			posFrom = new Vector3(0f, 327f, 0f);
			posTo = new Vector3(0f, 177f, 0f);
			break;
		default:
			CBUtility.SetActiveOptimizely(lblMessage.gameObject, false);
			return;
		}
		CBUtility.SetActiveOptimizely(lblMessage.gameObject, true);
		lblMessage.text = message;
		TweenParms parms = new TweenParms().Prop("localPosition", posTo).Delay(0.7f);
		Transform tfmTarget = lblMessage.transform;
		tfmTarget.localPosition = posFrom;
		__messageTweener = HOTween.To(tfmTarget, 0.5f, parms);
		parms = new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Delay(0.7f);
		lblMessage.color = new Color(1f, 1f, 1f, 0f);
		__colorTweener = HOTween.To(lblMessage, 0.5f, parms);
	}

	/// <summary>
	/// Restores free play: dots can be pressed, any line can be dragged, every dot can be a cursor
	/// target, and registered event callbacks are cleared. It also stops the named coroutines and
	/// any pending unlock.
	/// </summary>
	private void ClearAll()
	{
		GameConfiguration.allowDragLine = true;
		GameConfiguration.AllowDragOnlyOneLine(null);
		GameConfiguration.allowPressDot = true;
		SingletonMonoBehaviour<EventCallbackManager>.Instance.Clear();
		ActiveAllDot();
		while (guideSequenceQueue.Count > 0)
		{
			HOTween.Kill(guideSequenceQueue.Dequeue());
		}
		StopCoroutine("CoShowTutorialGuide");
		StopCoroutine("CoFadeOutAndIn");
		StopCoroutine("CoFadeAndSwapLevel");
		CancelInvoke("UnlockStep");
	}

	/// <summary>
	/// The inherited level-text, hint and button-status hooks are deliberately left empty in the
	/// tutorial.
	/// </summary>
	protected override void SetLevelText(Data.Level level)
	{
	}

	public override void HideHint()
	{
	}

	/// <summary>
	/// A clear popup appears only when LastStep is 0 or 2, with no replay. Its "next" action
	/// completes the tutorial. At any other step, clearing the level shows nothing.
	/// </summary>
	public override void HandleOnClearLevel()
	{
		switch (LastStep)
		{
		case 0:
			UGUIPopup.ShowPopup("ClearPopup", new UGUIRoot.Parameter().Set("replay", null).Set("next", new Action(HandleOnClickFinishTutorialButton)).Set("style", ClearPopupHandler.Style.TUTORIAL).Set("levelIndex", -1).Set("packageName", string.Empty));
			break;
		case 2:
			UGUIPopup.ShowPopup("ClearPopup", new UGUIRoot.Parameter().Set("replay", null).Set("next", new Action(HandleOnClickFinishTutorialButton)).Set("style", ClearPopupHandler.Style.TUTORIAL).Set("levelIndex", -1).Set("packageName", string.Empty));
			break;
		}
	}

	private void ActiveAllDot()
	{
		CBUtility.ForEach2D(puzzleCtrl.board.dotArray, delegate(Dot dot)
		{
			dot.dotObject.allowSearchCursorTarget = true;
		});
	}

	/// <summary>
	/// Every dot is first excluded from cursor search. Note the swapped order: the (y, x) arguments
	/// index board[x, y].
	/// </summary>
	private void ActiveOnlyOneDot(int y, int x)
	{
		CBUtility.ForEach2D(puzzleCtrl.board.dotArray, delegate(Dot dot)
		{
			dot.dotObject.allowSearchCursorTarget = false;
		});
		puzzleCtrl.board[x, y].dotObject.allowSearchCursorTarget = true;
	}

	public override void CheckButtonStatus(PuzzleCtrl.ActionType actionType)
	{
	}

	public override void UpdateHintButtonStatus(bool enableHintButton)
	{
	}

	/// <summary>
	/// This only acts when no popup is open. Confirming exit calls Finish() with its default, so
	/// the exit is logged as a skip.
	/// </summary>
	public override void OnEscape()
	{
		if (!UGUIPopup.IsOpen())
		{
			ExitPopupHandler.ShowExitPopup("BasicTutorialScene", _currentPackageName, delegate
			{
				Finish();
			});
		}
	}

	public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
	{
		base.OnPreEnterView(enterParameter);
		// The zone is stored here. It later decides the transition type and where Finish sends the
		// player.
		__zone = _storedOpenParameter["zone"].ToString();
	}

	public override void OnEnterView(UGUIRoot.Parameter enterParameter)
	{
		base.OnEnterView(enterParameter);
		__lastPackageName = _storedOpenParameter["lastPackageName"].ToString();
		__lastLevelIndex = (int)_storedOpenParameter["lastLevelIndex"];
		// The start step is written to prefs, then read back through LastStep. If it is above 0,
		// step 0 runs first to set up its state. For example, startStep 2 runs ProcessStep(0) and
		// then ProcessStep(2).
		LastStep = (int)enterParameter["startStep"];
		if (LastStep > 0)
		{
			ProcessStep(0);
		}
		TopMiniCard.Play("play");
		ProcessStep(LastStep);
	}

	/// <summary>
	/// Uses the first entry whose showStep matches. Each target grows from near-zero to full scale
	/// over 0.4 s after a 0.3 s delay. A step with no entry just hides the background.
	/// </summary>
	public void HighlightOn(int step)
	{
		HighlightOff();
		HighlightObject highlightObject = highlightObjectList.Find((HighlightObject obj) => obj.showStep == step);
		if (highlightObject == null)
		{
			CBUtility.SetActiveOptimizely(objHighlightBackground, false);
			return;
		}
		CBUtility.SetActiveOptimizely(objHighlightBackground, true);
		Vector3 from = new Vector3(0.001f, 0.001f, 1f);
		Vector3 to = new Vector3(1f, 1f, 1f);
		highlightObject.objTargetList.ForEach(delegate(GameObject go)
		{
			Transform transform = go.transform;
			transform.localScale = from;
			HOTween.To(transform, 0.4f, new TweenParms().Prop("localScale", to).Delay(0.3f));
			CBUtility.SetActiveOptimizely(go, true);
		});
	}

	/// <summary>
	/// Only active targets are animated. They shrink over 0.3 s and are deactivated when the tween
	/// completes.
	/// </summary>
	public void HighlightOff()
	{
		CBUtility.SetActiveOptimizely(objHighlightBackground, false);
		Vector3 to = new Vector3(0.001f, 0.001f, 1f);
		highlightObjectList.ForEach(delegate(HighlightObject obj)
		{
			obj.objTargetList.ForEach(delegate(GameObject go)
			{
				if (go.activeSelf)
				{
					HOTween.To(go.transform, 0.3f, new TweenParms().Prop("localScale", to).OnComplete(delegate
					{
						CBUtility.SetActiveOptimizely(go, false);
					}));
				}
			});
		});
	}

	public void HandleOnClickSkipTutorialButton()
	{
		ExitPopupHandler.ShowExitPopup("BasicTutorialScene", _currentPackageName, delegate
		{
			Finish();
		});
	}

	private void HideUndoButton()
	{
		CBUtility.SetActiveOptimizely(objUndoButton, false);
	}

	/// <summary>
	/// Records step 1 before the level swap, because CoFadeAndSwapLevel processes whatever LastStep
	/// holds.
	/// </summary>
	private void ChangeNextLevel()
	{
		LastStep = 1;
		StopCoroutine("CoFadeAndSwapLevel");
		StartCoroutine("CoFadeAndSwapLevel");
	}

	/// <summary>
	/// Input stays locked through a 0.5 s fade-out. Level index 1 of the current package then
	/// replaces the current level before fading back in.
	/// </summary>
	private IEnumerator CoFadeAndSwapLevel()
	{
		HideGuide();
		LockImpl(string.Empty);
		SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeOut(0.5f);
		yield return new WaitForSeconds(0.5f);
		LeaveLevel(true, true);
		Data.Level level = DataContainer<Root>.Data.FindLevel(_currentPackageName, 1);
		LoadLevel(level, true, true);
		SingletonMonoBehaviour<UGUIRoot>.Instance.alwaysOnHandler.FadeIn(0.5f);
		ProcessStep(LastStep);
	}

	private void ShowUndoButton()
	{
		CBUtility.SetActiveOptimizely(objUndoButton, true);
	}

	/// <summary>
	/// Each step callback stores the step first, so a resume or HandleOnClearLevel sees the step
	/// now being processed.
	/// </summary>
	private void Step2Callback()
	{
		LastStep = 2;
		ProcessStep(2);
	}

	private void Step3Callback()
	{
		LastStep = 3;
		ProcessStep(3);
	}

	private void Step4Callback()
	{
		LastStep = 4;
		ProcessStep(4);
	}

	public void Step6Callback()
	{
		LastStep = 6;
		ProcessStep(6);
	}

	public void Step7Callback()
	{
		LastStep = 7;
		ProcessStep(7);
	}

	/// <summary>
	/// Hides the tutorial scene object and finishes as a completion, not a skip.
	/// </summary>
	public void HandleOnClickFinishTutorialButton()
	{
		BasicTutorialScene.SetActive(false);
		Finish(false);
	}

	public void RemoveTutorialScene()
	{
	}

	/// <summary>
	/// Stores -2 as the step and marks the tutorial executed. From the first scene, it grants 3
	/// hints and opens level 0 of the first package on page 0. Otherwise it marks the current level
	/// cleared and unlocks level index + 1. From the play scene it returns to the stored package
	/// and level, advancing NewBorn level 0 to level 1. From anywhere else it goes to MainScene.
	/// </summary>
	public void Finish(bool skip = true)
	{
		if (skip)
		{
			LogSkip();
		}
		else
		{
			LogFinish();
			EndStageEvent(true, 1);
		}
		ClearAll();
		LastStep = -2;
		IsExecuted = true;
		if ("firstscene".Equals(__zone))
		{
			Package package = DataContainer<Root>.Data.GetPackageByPage(0)[0];
			CBUtility.Gain("hint", 3);
			PlaySceneHandler.MoveToPlayScene(GameMode.MODE_NORMAL, package.packageName, 0);
			return;
		}
		_currentLevel.record.isCleared = true;
		_currentLevel.SaveContext();
		Data.Level nextLevel = DataContainer<Root>.Data.FindLevel(_currentPackageName, _currentLevel.levelIndex + 1);
		nextLevel.record.isLocked = false;
		nextLevel.SaveContext();
		if ("playscene".Equals(__zone))
		{
			if (__lastPackageName == "NewBorn" && __lastLevelIndex == 0)
			{
				UnityEngine.Debug.Log("package:" + __lastPackageName + ",level:" + (__lastLevelIndex + 1));
				PlaySceneHandler.MoveToPlayScene(GameMode.MODE_NORMAL, __lastPackageName, __lastLevelIndex + 1);
			}
			else
			{
				UnityEngine.Debug.Log("package:" + __lastPackageName + ",level:" + __lastLevelIndex);
				PlaySceneHandler.MoveToPlayScene(GameMode.MODE_NORMAL, __lastPackageName, __lastLevelIndex);
			}
		}
		else
		{
			UGUIScene.ChangeTo("MainScene");
		}
	}

	protected override IEnumerator CoClose(UGUIRoot.Parameter parameter, UGUIRoot.UGUIParamDelegate onClose)
	{
		// The base close runs as a coroutine on the Director instance, so it is owned by that
		// MonoBehaviour and not by this handler.
		yield return UGUIDirector<Director>.Instance.StartCoroutine(base.CoClose(parameter, onClose));
	}
}
