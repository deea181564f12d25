/*
 * Forwards a pointer click to the dock, moving its character group by this arrow's delta with the
 * true flag set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharacterSelectionArrowTouchDetector : MonoBehaviour, IPointerClickHandler {

    public CharacterSelectionDock characterSelectionDock;
	public float delta;

    public void OnPointerClick(PointerEventData eventData)
    {
		characterSelectionDock.SetCharactersGroupInPosition(delta, true);
    }
}
