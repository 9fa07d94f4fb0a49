/// <summary>
/// Holds the kinds of transition a view may ask for when it opens or closes.
/// </summary>
public class UGUITransitionBase
{
	public enum TransitionType
	{
		NONE,
		FADE
	}
}
