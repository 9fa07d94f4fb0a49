/*
 * Draws one package cell in the paged package list and plays its clear and unlock animations.
 * UpdateItemImpl looks the package up by the parent page and row index, then sets the name,
 * difficulty dots, star count, hint pulse, lock or done state and page header. Two director fields
 * drive the animations. A matching stCurrentClearpackageName starts CoActionBadge, which moves the
 * badge and switches to the done state. A matching nextClearPackage starts CoActionLockOpen, which
 * reveals the cell after a delay and then enters the play scene at the saved next level.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using PriveLio;
using PriveLio.Diagnostics;
using Data;
using TMPro;
using movethedots;

using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Core.Easing;
using System.Linq;
public class PackageWidgetHandler : ScrollItem
{
	public TextMeshProUGUI	lblPackageName;

	[NonSerialized]
	public string			packageName;

	public UGUIButton		buttonPackage;

	public GameObject		objDoingParent;
	public TextMeshProUGUI	lblStarCount;
	public TextMeshProUGUI	lblDescription;
	public GameObject		objDoneParent;
	public GameObject		objLockedParent;
	public GameObject		objLockedBG;
	public UGUIButton		packageBtnObj;

	public PackagePageHandler	parentHandler;

	public GameObject		newMark;

	public Sprite			DiffultyDot_Red; 
	public Sprite[]			DiffultyDot_Color;

	public GameObject[]		objDiffultyArray;
	public GameObject[]		topWidgetArray;

	public Animator 		Act_PackageClear;
	public GameObject 		objAct_Badge;
	public GameObject 		objEffLocked;
	public GameObject 		objCommignSoonTitle;
	GameObject 				LockObjDoing;
	GameObject 				LockObjDone;
	GameObject 				LockObjLocked;

	public Sequence			BtnHint_seq;

	protected Sequence 			refreshTweenSequence;
	/// <summary>
	/// Local state read only by the two coroutines. Both start false, so CoActionLockOpen shows the
	/// in-progress state unless CoActionBadge has set it to cleared.
	/// </summary>
	bool						isPackageLocked = false;
	bool						isPackCleared	= false;
	Vector3						OriginPos 		= new Vector3();

	private string LastPackName = "MiddleSchool";
	/// <summary>
	/// Only the package with this name shows objCommignSoonTitle.
	/// </summary>
	private string LastPackageName = "6thGrade";

	Package GetPackage(int index)
	{
		// index is the row within the parent's page; an index past that page's array throws.
		int 			pageindex		= parentHandler.packagePage;
		Package[]		packages		= parentHandler.sceneHandler.GetPackagePage(pageindex);
		return packages[index];
	}

	public override float GetVirtualLength(int index)
	{		
		return 180f;
	}

	/// <summary>
	/// Inserts a space before each capital letter after the first character, so MiddleSchool
	/// becomes Middle School and 6thGrade becomes 6th Grade.
	/// </summary>
	private void SetPackageNameText(string packageName)
	{
		StringBuilder sb = new StringBuilder ();

		for(int i=0;i<packageName.Length;i++)
		{
			if (i > 0 && Char.IsUpper (packageName [i]))
				sb.Append (" ");
			
			sb.Append (packageName [i]);

		}

		lblPackageName.text = sb.ToString();
	}

	public override void UpdateItemImpl(int index)
	{
		Package			package				= GetPackage(index);
		Debugger.Assert(package != null, "PackageWidgetHandler.Package : null");

		packageName		= package.packageName;
		SetPackageNameText(packageName);

		int difficulty	= package.difficulty;
		// Shows the first difficulty dots and hides the rest; for example, difficulty 3 with five
		// dots shows dots 0 to 2. Under postfix A or B, the package named Child uses the red
		// sprite. Every other case picks the sprite by the package's page.
		for (int i=0 ; i < objDiffultyArray.Length; i++) 
		{		
			if (DataContainer<Root>.GetPostfix() == "A"||DataContainer<Root>.GetPostfix() == "B")
			{
				if(package.packageName =="Child")					
				{
					if( i < difficulty)
					{
						objDiffultyArray [i].SetActive(true);
						objDiffultyArray [i].GetComponent<Image>().sprite = DiffultyDot_Red;
					}
					else
					{
						objDiffultyArray [i].SetActive(false);
					}
				}
				else
				{
					if( i < difficulty)
					{				
						objDiffultyArray [i].SetActive(true);
						objDiffultyArray [i].GetComponent<Image>().sprite = DiffultyDot_Color[package.page];
					}
					else
					{
						objDiffultyArray [i].SetActive(false);
					}
				}
			}
			else
			{
				if( i < difficulty)
				{				
					objDiffultyArray [i].SetActive(true);
					objDiffultyArray [i].GetComponent<Image>().sprite = DiffultyDot_Color[package.page];
				}
				else
				{
					objDiffultyArray [i].SetActive(false);
				}
			}
		}


		// A package counts as cleared only when its last level is cleared, so levelArray must not
		// be empty.
		bool			isCleared		= package.levelArray[package.levelArray.Length - 1].record.isCleared;
		

		// 클리어 액션 처리 
		if (UGUIDirector<Director>.Instance.isCurrentClearpackage )
		{
				// All three must hold: this is the package named as just cleared, it is unlocked,
				// and its last level is cleared.
				if (UGUIDirector<Director>.Instance.stCurrentClearpackageName == packageName && package.record.isLocked == false && isCleared == true) 
				{					
					UGUIDirector<Director>.Instance.isLockActionProcess = true;
					Debug.Log ("clear!!!");
					// Moves the scroll to this package's page so the animation is on screen.
					parentHandler.sceneHandler.ChangedPage(package.page);
					Act_PackageClear.gameObject.SetActive (true);
					StopCoroutine (CoActionBadge());
					StartCoroutine (CoActionBadge());
				}
		}
		
			lblStarCount	.text			= string.Format("{0}/{1}", package.GetClearCount(), package.GetTotalCount());

		// The hint pulse runs only for an unlocked package that is started but unfinished, such as
		// 3/10 with the last level uncleared. It also requires that no unlock is pending.
		if (package.GetClearCount() > 0 && package.GetTotalCount() > package.GetClearCount() && package.record.isLocked == false && isCleared == false && UGUIDirector<Director>.Instance.nextClearPackage == null) 
		{			
			BtnScaleLoop (buttonPackage.gameObject);
		}
		else
		{
			    BtnScaleLoopStop (buttonPackage.gameObject);
		}
	


		lblDescription	.text			= package.description;

		if (UGUIDirector<Director>.Instance.nextClearPackage != null)
		{	
				// The matching cell consumes the pending unlock by setting it to null and keeps
				// the locked look until CoActionLockOpen reveals it. Cells updated afterwards see
				// null and take the plain branch.
				if(UGUIDirector<Director>.Instance.nextClearPackage == package)
				{
					UGUIDirector<Director>.Instance.nextClearPackage = null;
					CBUtility.SetActiveOptimizely(objLockedParent,			true);
					CBUtility.SetActiveOptimizely(objLockedBG,				true);				
					// Transition None keeps the locked button from tinting when pressed.
					packageBtnObj.transition = Selectable.Transition.None;
					StopCoroutine (CoActionLockOpen());
					StartCoroutine (CoActionLockOpen());
				}				
				else
				{
					CBUtility.SetActiveOptimizely(newMark,			false);
					// Exactly one of in-progress, done or locked is shown. Locked takes
					// precedence; otherwise the cleared state decides.
					CBUtility.SetActiveOptimizely(objDoingParent,	!package.record.isLocked	&&	!isCleared);
					CBUtility.SetActiveOptimizely(objDoneParent,	!package.record.isLocked	&&	isCleared);
					CBUtility.SetActiveOptimizely(objLockedParent,	 package.record.isLocked);
					CBUtility.SetActiveOptimizely(objLockedBG,		 package.record.isLocked);
					if(package.record.isLocked)
						{
							packageBtnObj.transition = Selectable.Transition.None;
						}
					else	
					{
							packageBtnObj.transition = Selectable.Transition.ColorTint;
					}
				}
		}
		else
		{
			
			CBUtility.SetActiveOptimizely(newMark,			false);
			CBUtility.SetActiveOptimizely(objDoingParent,	!package.record.isLocked	&&	!isCleared);
			CBUtility.SetActiveOptimizely(objDoneParent,	!package.record.isLocked	&&	isCleared);
					CBUtility.SetActiveOptimizely(objLockedParent,	 package.record.isLocked);
					CBUtility.SetActiveOptimizely(objLockedBG,		 package.record.isLocked);
					if(package.record.isLocked)
						packageBtnObj.transition = Selectable.Transition.None;
					else	
						packageBtnObj.transition = Selectable.Transition.ColorTint;
			
		}


		// topWidgetArray needs one header per page.
		Debugger.Assert(package.page < topWidgetArray.Length, "PackageWidgetHandler.package page >= widget length");		

		for (int i = 0; i < topWidgetArray.Length; i++) 
		{

			if (DataContainer<Root>.GetPostfix() == "A"||DataContainer<Root>.GetPostfix() == "B")
			{
				if(package.packageName =="Child")					
				{
					// Under postfix A or B, the Child package activates header 4 and leaves every
					// other header as it was.
					CBUtility.SetActiveOptimizely(topWidgetArray [4], true);
				}
				else
				{
					CBUtility.SetActiveOptimizely(topWidgetArray [i], i==package.page);	
				}
			}
			else
			{
				// Only the header matching the package's page stays active.
				CBUtility.SetActiveOptimizely(topWidgetArray [i], i==package.page);	
			}
		}
	


		//마지막 컨텐츠 처리
		if (packageName == LastPackageName) {
			objCommignSoonTitle.SetActive (true);
		} else {
			objCommignSoonTitle.SetActive (false);
		}
	}
	
	public void BtnScaleLoopStop(GameObject go)
	{
		// Completes tweens whose id is the object's name, kills the hint sequence and restores the
		// resting scale of 0.899.
		HOTween.Complete (go.name);
		Vector3 defaultScale = new Vector3 (0.899f, 0.899f, 0.899f);
		if (BtnHint_seq != null) 
		{
			BtnHint_seq.loops = 0;
			BtnHint_seq.Clear();
			HOTween.Complete (BtnHint_seq);
			HOTween.Kill (BtnHint_seq);
			BtnHint_seq = null;
		}

		

		go.transform.localScale = defaultScale;
		
	}
	public void BtnScaleLoop(GameObject go)
	{
		HOTween.Complete (go.name);
		Vector3 defaultScale = new Vector3 (0.899f, 0.899f, 0.899f);
		// The sequence and its one tween are made only while there is none; a stop drops it.
		if (BtnHint_seq == null) 
		{
			// Loops(-1) repeats without end. With Yoyo, the scale moves toward 0.944 (0.899 ×
			// 1.05) over 0.8 s and back.
			BtnHint_seq = new Sequence(new SequenceParms ().Loops (-1));
			BtnHint_seq.Append(HOTween.To(go.transform, 0.8f, new TweenParms ().Prop ("localScale", defaultScale * 1.05f)));
		}
		BtnHint_seq.loopType = Holoville.HOTween.LoopType.Yoyo;
		BtnHint_seq.Play ();


	}

	private void initsequence()
	{
		OriginPos = objAct_Badge.transform.position;
		// A new sequence is built on each call, moving the badge over 0.5 s to the done group's
		// position. OriginPos keeps the start point so CoActionBadge can put the badge back.
		refreshTweenSequence = new Sequence(new SequenceParms());
		refreshTweenSequence.Insert(0, HOTween.To(objAct_Badge.transform, 0.5f,
			new TweenParms().Prop("position", objDoneParent.transform.position)
				.OnComplete(()=>{})
		));

		Debug.Log("refreshTweenSequence!!! start!");
	}
	
	IEnumerator CoActionBadge()
	{
		// The flags are cleared first so later UpdateItemImpl calls do not start the clear action
		// again.
		UGUIDirector<Director>.Instance.isCurrentClearpackage = false;
		UGUIDirector<Director>.Instance.stCurrentClearpackageName = "None";
		// Timeline: a 1.9 s wait, the 0.5 s badge move inside a 0.6 s wait, then the state switch
		// and a 0.8 s effect, about 3.3 s in all.
		yield return new WaitForSeconds(1.9f);
		Debug.Log ("CoBadge!!! start!");
		initsequence ();
		refreshTweenSequence.Play ();		
		yield return new WaitForSeconds (0.6f);

		// From here the cell shows the done state from local fields, not from the package record.
		isPackageLocked = false;
		isPackCleared = true;

		objAct_Badge.transform.position = OriginPos;
		
		CBUtility.SetActiveOptimizely(objDoingParent,	!isPackageLocked	&&	!isPackCleared);
		CBUtility.SetActiveOptimizely(objDoneParent,	!isPackageLocked	&&	 isPackCleared);
		CBUtility.SetActiveOptimizely(objLockedParent,	 isPackageLocked);
		CBUtility.SetActiveOptimizely(objLockedBG,		 isPackageLocked);
		if(isPackageLocked)
			packageBtnObj.transition = Selectable.Transition.None;
		else	
			packageBtnObj.transition = Selectable.Transition.ColorTint;
		objEffLocked.SetActive(true);
		Act_PackageClear.gameObject.SetActive(false);
		yield return new WaitForSeconds (0.8f);
		objEffLocked.SetActive(false);

    }

	IEnumerator CoActionLockOpen()
	{	
		// The locked look set by UpdateItemImpl stays up for 3.8 s. The whole routine runs about
		// 4.6 s before changing scene.
		yield return new WaitForSeconds (3.8f);
				Debug.Log ("ColockedOpen!!! start!");        


		CBUtility.SetActiveOptimizely(newMark,			IsPossibleToShowNewMark( packageName, MakePackageKey() ) );

		CBUtility.SetActiveOptimizely(objDoingParent,	!isPackageLocked	&&	!isPackCleared);
		CBUtility.SetActiveOptimizely(objDoneParent,	!isPackageLocked	&&	isPackCleared);
		CBUtility.SetActiveOptimizely(objLockedParent,	isPackageLocked);
		CBUtility.SetActiveOptimizely(objLockedBG,		isPackageLocked);
		if(isPackageLocked)
			packageBtnObj.transition = Selectable.Transition.None;
		else	
			packageBtnObj.transition = Selectable.Transition.ColorTint;
		objEffLocked.SetActive(true);
		yield return new WaitForSeconds (0.8f);
		objEffLocked.SetActive(false);



		// Ends by starting play at the saved next level, so the reveal leads straight into the
		// play scene.
		LocalDataCenter.NextPlayLevel	nextLevel	= LocalDataCenter.nextPlayLevel.Load();
		PlaySceneHandler.MoveToPlayScene(GameMode.MODE_NORMAL,nextLevel.packageName, nextLevel.levelIndex);
    }

	


	bool IsPossibleToShowNewMark(string packageName, string localKey)
	{		
		// Packages in this list never show the new mark. Any other package shows it until its key
		// exists.
		List<string> onetimemarkPackageList = new List<string>(){"Oak", "Spruce", "Pine", "Maple", "Bamboo"};
		bool isOneTimeMarkPackage = onetimemarkPackageList.Contains(packageName);

		if (isOneTimeMarkPackage)
			return false;
		else 
			return !PlayerPrefsHelper.HasKey(localKey);
	}

	public string MakePackageKey()
	{
		// For example, packageName Oak gives key.newcontent.Oak.
		return string.Format("key.newcontent.{0}", packageName);
	}
}
