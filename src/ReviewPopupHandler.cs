using UnityEngine;

/// <summary>
/// "ReviewPopup": asks the player to rate the game, until the player has gone to the store page.
/// </summary>
public class ReviewPopupHandler : UGUIPopup
{
	const string REVIEWED_KEY = "key.review.done";

	public static bool IsAvailable
	{
		get { return !PlayerPrefsHelper.HasKey(REVIEWED_KEY); }
	}

	public override void DoDataExchange()
	{
	}

	public override void OnEscape()
	{
		Close();
	}

	public override void OnEnterView(Parameter enterParameter)
	{
	}

	public override void OnLeaveView()
	{
	}

	public override void OnShowAnim()
	{
	}

	public override void OnHideAnim()
	{
	}

	public void HandleOnClickReviewButton()
	{
		PlayerPrefsHelper.intValue[REVIEWED_KEY] = 1;
		PriveLio.Store.UncleBill.OpenStore();
		Close();
	}

	public void HandleOnClickCloseButton()
	{
		Close();
	}
}
