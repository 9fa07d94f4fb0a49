/// <summary>
/// A compile-time constant that is always false.
/// </summary>
public class RealtimeDB
{
	/// <summary>
	/// The use.
	/// </summary>
	public const bool use = false;
}
