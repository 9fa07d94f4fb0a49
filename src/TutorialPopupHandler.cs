using PriveLio;
using TMPro;
using UnityEngine;

public class TutorialPopupHandler : UGUIPopup
{
    #region UI data object references

    /// <summary>
    /// The lbl title.
    /// </summary>
    public TextMeshProUGUI lblTitle;

    /// <summary>
    /// The lbl content.
    /// </summary>
    public TextMeshProUGUI lblContent;
    #endregion

    #region Members

    /// <summary>
    /// The hint count.
    /// </summary>
	[System.NonSerialized]
	public int hintCount = 1;
    #endregion

    #region UGUIPopup implement

    // bi-direction
    public override void DoDataExchange()
    {
    }

    // events,
    public override void OnEscape()
    {
        this.HandleOnClickOkButton();
    }

    /// <summary>
    /// With no parameter or no "hintCount" key, the count falls back to 1.
    /// </summary>
    public override void OnEnterView(UGUIRoot.Parameter enterParameter)
    {
        BMSoundHelper.Play("8_popup", false, 1f);

        if (enterParameter == null || enterParameter.paramMap.ContainsKey("hintCount") == false)
        {
            this.hintCount = 1;
        }
        else
        {
            this.hintCount = (int)enterParameter["hintCount"];
        }
    }

    public override void OnShowAnim()
    {
    }

    public override void OnHideAnim()
    {
    }

    public override void OnLeaveView()
    {
    }
    #endregion

    /// <summary>
    /// Sets the UI data.
    /// </summary>
    public void Set()
    {
    }

    /// <summary>
    /// Handles the on click ok button.
    /// </summary>
    public void HandleOnClickOkButton()
    {
        BMSoundHelper.Play("14_reward_get", false, 1f);
        this.Close();
    }
}
