/*
 * Binds the generic event trigger base to LineObject, adding no behaviour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LineEvent : ObjectBaseEventTrigger<LineObject> 
{
}
