using System;

/// <summary>
/// The event popup the main scene offers first. The game's data holds no event, so none is opened.
/// </summary>
public static class EventPopupHandler
{
	/// <summary>
	/// Answers whether an event popup was opened; onClose would run when it closes.
	/// </summary>
	public static bool OpenEventPopup(Action onClose)
	{
		return false;
	}
}
