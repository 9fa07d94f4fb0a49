/*
 * Shows the level-clear popup in one of three styles: level, package or tutorial. OnPreEnterView
 * lays out the style's objects and the level label. OnEnterView stores the replay and next
 * callbacks, awards clear points to the Wallet and starts a coroutine that counts the shown total
 * upward. GetAnimName chooses the animator state and updates the director's package-clear fields.
 * The show hooks freeze and then play that state. Button handlers close the popup and run the
 * stored callbacks; after replay or next on a level, they may open a review popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PriveLio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ClearPopupHandler : UGUIPopup
{
	/// <summary>
	/// The one-based level shown in the label (current level + 1); IsAvailableReviewPopup checks it
	/// for 30 or 50.
	/// </summary>
	private int                          __clearLevelNumber = 0;

	private Action onClickReplay;
	private Action onClickNext;

	public TextMeshProUGUI lblContent;
	public Animator popupAnimator;


	public UGUIButton btnWatch;
	public RectTransform rtfmBottom;
	public TextMeshProUGUI ClearPoint;
	public TextMeshProUGUI ClearTitleContent;
	int currentlevel;

	/// <summary>
	/// The Wallet total read before this clear's gain is added; the counter starts from it.
	/// </summary>
	int valClearPoint = 0;
	/// <summary>
	/// Selects the counting script in CoPointCountAct. It is 1 plus the current package page, 0
	/// when the level was already cleared, or 1 when there is no play scene.
	/// </summary>
	int UpClearPoint = 0;
	public List<GameObject> objLevelStyleList = new List<GameObject>();
	public List<GameObject> objPackageStyleList = new List<GameObject>();
	public List<GameObject> objTutorialStyleList = new List<GameObject>();

	/// <summary>
	/// The text and the color are drawn independently, so any phrase can appear in any of the five
	/// colors.
	/// </summary>
	private string[] TitleContent = { "Good job!", "Well done!", "Thumbs up!", "Way to go!", "You rock!" };
	private Color[] TitleColor = { new Color32(255, 120, 0, 255), new Color32(26, 176, 15, 255), new Color32(184, 99, 255, 255), new Color32(255, 116, 214, 255), new Color32(232, 81, 56, 255) };

	public enum Style
	{
		LEVEL,
		PACKAGE,
		TUTORIAL,
	}

	public override void DoDataExchange()
	{
	}


	/// <summary>
	/// Returns false for levels below 6 of the "NewBorn" pack and for every even level number.
	/// NewBorn level 3 is hidden, level 7 is shown, and level 8 of any pack is hidden. It
	/// overwrites currentlevel and expects the play scene to exist.
	/// </summary>
	bool GetVisbleRewardBar()
	{
		bool isShow = true;
		var playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
		currentlevel = playScene.GetCurrentLevel();
		Debug.Log(playScene.GetCurrentLevelPackName());
		if (playScene.GetCurrentLevelPackName() == "NewBorn")
		{
			if (currentlevel < 6)
				isShow = false;
		}

		int parity = currentlevel % 2;

		if (parity == 0)
			isShow = false;
		return isShow;
	}

	public override void OnEnterView(UGUIRoot.Parameter enterParameter)
	{
		onClickReplay = (Action)enterParameter["replay"];
		onClickNext = (Action)enterParameter["next"];
		var playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
		if (playScene != null)
			currentlevel = playScene.GetCurrentLevel();

		// The style comes from the stored open parameter, not from the enterParameter passed here.
		Style style = (Style)_storedOpenParameter["style"];
		if (style != Style.TUTORIAL && playScene != null)
			playScene.TopMiniCard.Play("idle");

		BMSoundHelper.Play("7_clear");

		InitClearTitle();

		int plusConstvalue = 1;
		var pagenum = 0;
		if (playScene != null)
		{
			pagenum = playScene.GetCurrentPackagePage();
		}
		// Page 0 gives 1, page 2 gives 3.
		UpClearPoint = plusConstvalue + pagenum;

		int allCount = Wallet.GetItemCount("clearpoint");
		Debug.Log("TotalClearPoint:" + allCount);
		if (playScene != null)
		{
			// On a first clear the wallet gains one more point than UpClearPoint. Page 2 gives
			// UpClearPoint 3, a gain of 4, and a label that ticks four times.
			if (playScene.isAlreadyClearLevel == false)
			{

				valClearPoint = allCount;
				int plusVal = UpClearPoint + 1;
				Wallet.Gain("clearpoint", plusVal);

				Wallet.Save();


			}
			else
			{
				// A replayed level gains nothing; the label just rewrites the unchanged total
				// after the delay.
				UpClearPoint = 0;
				valClearPoint = allCount;
			}

		}
		else
		{
			// Without a play scene the gain is fixed at 2, matching the two ticks that
			// UpClearPoint 1 produces.
			Wallet.Gain("clearpoint", 2);
			Wallet.Save();
			valClearPoint = allCount;
			UpClearPoint = 1;

		}
		Debug.Log("valClearPoint + UpClearPoint:" + (valClearPoint + UpClearPoint));
		// The label starts at the pre-gain total, and the coroutine then raises it to the new one.
		ClearPoint.text = (valClearPoint + "");
		Debug.Log("valClearPoint:" + valClearPoint + "UpClearPoint:" + UpClearPoint);

		StartCoroutine("CoPointCountAct");
	}

	/// <summary>
	/// Each branch waits 1.7 s, then counts from valClearPoint + 1 up to valClearPoint +
	/// UpClearPoint + 1, the amount added to the wallet. Only UpClearPoint values 0 through 5 have
	/// a branch; any higher value leaves the label at its starting total.
	/// </summary>
	IEnumerator CoPointCountAct()
	{
		if (UpClearPoint == 0)
		{
			yield return new WaitForSeconds(1.7f);
			ClearPoint.text = "" + (valClearPoint + UpClearPoint);
		}
		else if (UpClearPoint == 1)
		{
			yield return new WaitForSeconds(1.7f);
			ClearPoint.text = "" + (valClearPoint + 1);
			yield return new WaitForSeconds(0.2f);
			ClearPoint.text = "" + (valClearPoint + 2);
		}
		else if (UpClearPoint == 2)
		{
			yield return new WaitForSeconds(1.7f);
			ClearPoint.text = "" + (valClearPoint + 1);
			yield return new WaitForSeconds(0.2f);
			ClearPoint.text = "" + (valClearPoint + 2);
			yield return new WaitForSeconds(0.1f);
			ClearPoint.text = "" + (valClearPoint + 3);
		}
		else if (UpClearPoint == 3)
		{
			yield return new WaitForSeconds(1.7f);
			ClearPoint.text = "" + (valClearPoint + 1);
			yield return new WaitForSeconds(0.3f);
			ClearPoint.text = "" + (valClearPoint + 2);
			yield return new WaitForSeconds(0.2f);
			ClearPoint.text = "" + (valClearPoint + 3);
			yield return new WaitForSeconds(0.1f);
			ClearPoint.text = "" + (valClearPoint + 4);
		}
		else if (UpClearPoint == 4)
		{
			yield return new WaitForSeconds(1.7f);
			ClearPoint.text = "" + (valClearPoint + 1);
			yield return new WaitForSeconds(0.2f);
			ClearPoint.text = "" + (valClearPoint + 2);
			yield return new WaitForSeconds(0.2f);
			ClearPoint.text = "" + (valClearPoint + 3);
			yield return new WaitForSeconds(0.2f);
			ClearPoint.text = "" + (valClearPoint + 4);
			yield return new WaitForSeconds(0.2f);
			ClearPoint.text = "" + (valClearPoint + 5);
		}
		else if (UpClearPoint == 5)
		{
			yield return new WaitForSeconds(1.7f);
			ClearPoint.text = "" + (valClearPoint + 1);
			yield return new WaitForSeconds(0.2f);
			ClearPoint.text = "" + (valClearPoint + 2);
			yield return new WaitForSeconds(0.1f);
			ClearPoint.text = "" + (valClearPoint + 3);
			yield return new WaitForSeconds(0.1f);
			ClearPoint.text = "" + (valClearPoint + 4);
			yield return new WaitForSeconds(0.05f);
			ClearPoint.text = "" + (valClearPoint + 5);
			yield return new WaitForSeconds(0.05f);
			ClearPoint.text = "" + (valClearPoint + 6);
		}
	}
	void InitClearTitle()
	{
		int titleColorIndex = UnityEngine.Random.Range(0, TitleColor.Length);
		ClearTitleContent.color = TitleColor[titleColorIndex];

		int titleTextIndex = UnityEngine.Random.Range(0, TitleContent.Length);
		ClearTitleContent.text = TitleContent[titleTextIndex];

	}

	/// <summary>
	/// Besides choosing the state, it sets the director's current-package-clear flag and name:
	/// false and "None" for a level, true and the pack name for a package. Tutorial leaves both
	/// unchanged. It runs in both show hooks, so these fields are written twice.
	/// </summary>
	string GetAnimName()
	{
		string outVal = string.Empty;
		Style style = (Style)_storedOpenParameter["style"];
		switch (style)
		{
			case Style.LEVEL:
				{
					UGUIDirector<Director>.Instance.isCurrentClearpackage = false;
					UGUIDirector<Director>.Instance.stCurrentClearpackageName = "None";
					if (GetVisbleRewardBar() == false)
						outVal = "appearNormal02";
					else
					{
						outVal = "appearReward";
					}
				}
				break;
			case Style.PACKAGE:
				{
					UGUIDirector<Director>.Instance.isCurrentClearpackage = true;
					var playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
					UGUIDirector<Director>.Instance.stCurrentClearpackageName = playScene.GetCurrentLevelPackName();
					if (GetVisbleRewardBar() == false)
						outVal = "appearNormal02";
					else
					{
						outVal = "appearReward";
					}
				}
				break;

			case Style.TUTORIAL:
				outVal = "appearNormal02";
				break;
		}

		return outVal;
	}
	public override void OnPreShowAnim()
	{
		// Starting at time 0 with speed 0 holds the popup on the first frame of its appear
		// animation until OnShowAnim restarts the same state at normal speed.
		popupAnimator.enabled = true;
		
		string animName = GetAnimName();
		popupAnimator.Play(animName, 0, 0.0f);
		popupAnimator.speed = 0.0f;


	}
	public override void OnShowAnim()
	{

		popupAnimator.enabled = true;
		string animName = GetAnimName();
		popupAnimator.Play(animName, 0, 0.0f);
		popupAnimator.speed = 1.0f;


	}

	void PlayAnimation()
	{

	}
	public override void OnPreEnterView(UGUIRoot.Parameter enterParameter)
	{
		base.OnPreEnterView(enterParameter);

		Style style = (Style)enterParameter["style"];
		SetUI(style);

		var playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();
		if (playScene != null)
			currentlevel = playScene.GetCurrentLevel();

		// Example: current level 4 gives "level 5 clear!".
		__clearLevelNumber = currentlevel + 1;
		lblContent.text = string.Format("level {0} clear!", __clearLevelNumber.ToString());

		string packageName = enterParameter["packageName"].ToString();
	}

	public override void OnLeaveView()
	{
		popupAnimator.enabled = false;
	}

	/// <summary>
	/// Deactivates all three style lists before activating only the chosen one, so nothing from a
	/// previous style stays visible.
	/// </summary>
	void SetUI(Style style)
	{
		objLevelStyleList.ForEach(item =>
		{
			CBUtility.SetActiveOptimizely(item, false);
		});

		objPackageStyleList.ForEach(item =>
		{
			CBUtility.SetActiveOptimizely(item, false);
		});

		objTutorialStyleList.ForEach(item =>
		{
			CBUtility.SetActiveOptimizely(item, false);
		});

		if (style == Style.LEVEL)
		{
			objLevelStyleList.ForEach(item =>
			{
				CBUtility.SetActiveOptimizely(item, true);
			});

			bool isActiveRewardedVideo = CBUtility.IsPossibleToShowVideo();

			// A zero scale hides the bottom bar without deactivating it when no rewarded video can
			// be shown.
			rtfmBottom.localScale = isActiveRewardedVideo == true ? Vector3.one : Vector3.zero;
			btnWatch.enabled = true;
			btnWatch.interactable = isActiveRewardedVideo;

		}
		else if (style == Style.PACKAGE)
		{
			objPackageStyleList.ForEach(item =>
			{
				CBUtility.SetActiveOptimizely(item, true);

			});
		}
		else if (style == Style.TUTORIAL)
		{
			objTutorialStyleList.ForEach(item =>
			{
				CBUtility.SetActiveOptimizely(item, true);

			});
		}
	}


	/// <summary>
	/// Passes only at clear levels 30 and 50. Random.Range(0, 2) returns 0 or 1, which halves the
	/// chance, and the review handler must also report that it is available.
	/// </summary>
	bool IsAvailableReviewPopup()
	{
		switch (__clearLevelNumber)
		{
			case 30:
			case 50:
				break;

			default:
				return false;
		}

		if (UnityEngine.Random.Range(0, 2) > 0)
		{
			return false;
		}

		if (ReviewPopupHandler.IsAvailable == false)
		{
			return false;
		}

		return true;
	}

	bool ShowReviewPopup()
	{
		if (IsAvailableReviewPopup() == false)
		{
			return false;
		}

		UGUIPopup.ShowPopup("ReviewPopup", null);
		return true;
	}

	public void HandleOnClickReplayButton()
	{
		BMSoundHelper.Play("13_refresh");
		onClickReplay();

		// The review check runs in the close callback, after this popup is gone.
		Close(null, (UGUIRoot.Parameter parameter) =>
		{
			ShowReviewPopup();
		});
	}

	public void HandleOnClickNextButton()
	{
		var playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();

		popupAnimator.Play("hide");
		// Package: the mini card plays "play" and then next runs, both after the close. Tutorial:
		// next runs after the close. Level: next runs at once, and the review check follows the
		// close.
		if ((Style)_storedOpenParameter["style"] == Style.PACKAGE)
		{
			Close(null, (UGUIRoot.Parameter dummyParam) =>
			{
				playScene.TopMiniCard.Play("play");
				onClickNext();
			});
		}
		else if ((Style)_storedOpenParameter["style"] == Style.TUTORIAL)
		{
			Close(null, (UGUIRoot.Parameter dummyParam) =>
			{
				onClickNext();
			});
		}
		else
		{
			onClickNext();

			Close(null, (UGUIRoot.Parameter parameter) =>
			{
				ShowReviewPopup();
			});
		}
	}

	public void HandleOnClickHomeButton()
	{
		popupAnimator.Play("hide");
		var playScene = SingletonMonoBehaviour<UGUIRoot>.Instance.GetPlayScene();

		// In the tutorial style, home does the same as next; the other styles go back through the
		// play scene and then close.
		LockImpl(string.Empty);
		if ((Style)_storedOpenParameter["style"] == Style.TUTORIAL)
		{
			Close(null, (UGUIRoot.Parameter dummyParam) =>
			{
				onClickNext();
			});
		}
		else
		{
			playScene.HandleOnClickBackButton();
			Close(null);
		}

	}

	public void HandleOnClickRewardButton()
	{
		Debug.Log("HandleOnClickRewardButton");
		// The bottom bar is hidden and the watch button disabled before the video starts, so it
		// can't be triggered again meanwhile.
		rtfmBottom.localScale = Vector3.zero;
		btnWatch.enabled = false;
		LockImpl(string.Empty);
		CBUtility.ShowVideo("playscene", (bool success) =>
		{
			// Unlocks whether or not the video succeeded; only success grants the 20 coins and
			// opens the hint popup.
			UnlockImpl();

			if (success == true)
			{
				HandleOnEarnHint();

				Parameter param = new Parameter();
				param.Set("hintCount", 20);
				UGUIPopup.ShowPopup("HintPopup", param);
			}
		});
	}

	void HandleOnEarnHint()
	{
		DWATTHelper.logEvent("UseVideoAds", "Complete", string.Empty);

		CBUtility.Gain("coin", 20);
	}

	public override void OnEscape()
	{
		HandleOnClickNextButton();
	}

	public override void OnHideAnim()
	{
	}

	void HandleOnClosePopup(UGUIRoot.Parameter parameter)
	{
	}

}
