/// <summary>
/// The game's own namespace, imported by PackageWidgetHandler.cs; nothing the scripts use lives in it.
/// </summary>
namespace movethedots
{
}
