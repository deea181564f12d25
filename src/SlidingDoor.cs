/*
 * A sliding door that counts as open only when it is open and its paired door is not; a tap is
 * passed on to Door.OnTap.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SlidingDoor : Door, IPointerClickHandler {
	public Door otherDoor;

	public override bool GetIfDoorOpen ()
	{
		return isDoorOpen && !otherDoor.isDoorOpen;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		OnTap ();
	}
}
