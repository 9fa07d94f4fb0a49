/// <summary>
/// Game-wide events, and the callback of the full-screen curtain tap.
/// </summary>
public class EventCallbackManager : SingletonMonoBehaviour<EventCallbackManager>
{
	public delegate void VoidDelegate();
	public delegate void GenericDelegate<T>(T arg);

	/// <summary>
	/// Raised when one puzzle action (a release on the board) has finished.
	/// </summary>
	public event VoidDelegate onPuzzleOneStep;

	/// <summary>
	/// Raised when the player asks for an undo by holding a dot.
	/// </summary>
	public event VoidDelegate onUndoByPressingDot;

	private VoidDelegate __onGlobalCurtainClick;

	public void DoPuzzleOneStepEvent()
	{
		if (onPuzzleOneStep != null)
			onPuzzleOneStep();
	}

	public void DoUndoEventByPressingDot()
	{
		if (onUndoByPressingDot != null)
			onUndoByPressingDot();
	}

	/// <summary>
	/// While registered, a tap on the curtain (HandleOnClickGlobalCurtain) calls callback.
	/// </summary>
	public void RegisterGlobalCurtainClickEvent(VoidDelegate callback)
	{
		__onGlobalCurtainClick += callback;
	}

	/// <summary>
	/// The curtain's click handler.
	/// </summary>
	public void HandleOnClickGlobalCurtain()
	{
		if (__onGlobalCurtainClick != null)
			__onGlobalCurtainClick();
	}

	/// <summary>
	/// Removes every registered curtain callback.
	/// </summary>
	public void Clear()
	{
		__onGlobalCurtainClick = null;
	}
}
