/// <summary>
/// Two-value mode that says whether a listener is required.
/// </summary>
public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER
}
