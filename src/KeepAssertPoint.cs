/// <summary>
/// Keep assert point.
/// </summary>
public class KeepAssertPoint
{
	/// <summary>
	/// Keep the specified message.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void Keep(string message)
	{
        // Every message is appended to one stored string with a newline in between; nothing ever
        // trims it.
        LocalDataCenter.assertPoint.KeepInternal(message);
	}

	/// <summary>
	/// Keeps the internal.
	/// </summary>
	/// <param name="message">Message.</param>
	private void KeepInternal(string message)
	{
		const string key = "key.localAssert";

		if (PlayerPrefsHelper.HasKey(key) == false)
		{
			PlayerPrefsHelper.strValue[key] = string.Empty;
		}

		string prevAssert = PlayerPrefsHelper.strValue[key];

		PlayerPrefsHelper.strValue[key] = prevAssert + "\n" + message;
	}
}
