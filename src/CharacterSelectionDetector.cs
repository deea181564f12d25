/*
 * Acts as a drop target that adds a dragged interactable's character to the dock at positionDelta
 * while the dock is open, playing the close-window sound.
 */
using UnityEngine;
using CalviLioKit;

public class CharacterSelectionDetector : MonoBehaviour, IDragAndDropEvents {

	public CharacterSelectionDock dock;
	public int positionDelta;
    
	/// <summary>
	/// Hovering and leaving need no response here.
	/// </summary>
	void IDragAndDropEvents.OnDraggingOver(Interactable interactable)
	{
	}
	
	void IDragAndDropEvents.OnDragExit(Interactable interactable)
	{
	}
	
	bool IDragAndDropEvents.OnDragEndedOverThis(Interactable interactable)
    {
		// Items without a character, or drops while the dock is closed, return false and leave the
		// dock unchanged.
		if (interactable.character != null && dock.slider.dockOpened) {
			dock.AddCharacterToDock(interactable.character, positionDelta);
			GameManager.instance.soundKit.PlayClip(SceneSound.instance.CloseWindow, SoundKitChannel.SFX_CHANNEL);
			return true;
		}

		return false;
	}
}
