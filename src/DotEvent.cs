/*
 * Binds the generic event trigger base to DotObject, adding no members.
 */
using UnityEngine.EventSystems;

public class DotEvent: ObjectBaseEventTrigger<DotObject> {
    
}
