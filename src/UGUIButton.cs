using UnityEngine.UI;

public class UGUIButton : Button
{
	/// <summary>
	/// Enables the button, or greys it out and ignores taps.
	/// </summary>
	public void ChangeInteractableTo(bool isInteractable)
	{
		interactable = isInteractable;
	}
}
