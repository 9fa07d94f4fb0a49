using UnityEngine;

/// <summary>
/// Base of the event components that sit on a pooled board item of type T (DotEvent, LineEvent).
/// </summary>
public abstract class ObjectBaseEventTrigger<T> : MonoBehaviour where T : RecycledPrefab
{
}
