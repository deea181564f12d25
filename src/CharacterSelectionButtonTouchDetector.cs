/*
 * Relays begin-drag, drag and end-drag events from this touch area to the dock, each tagged with
 * the CharacterSelectionButton found in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSelectionButtonTouchDetector : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public CharacterSelectionDock dock;

	private CharacterSelectionButton button;

	void Awake(){
		// GetComponentInParent checks this object first, then its ancestors.
		button = GetComponentInParent<CharacterSelectionButton> ();
	}

	public void OnBeginDrag (PointerEventData eventData)
	{
		dock.OnDragBeginOnButton (eventData, button);
	}

	public void OnDrag (PointerEventData eventData)
	{
		dock.OnDragOnButton (eventData, button);
	}

	public void OnEndDrag (PointerEventData eventData)
	{
		dock.OnDragEndOnButton (eventData, button);
	}
}
