/*
 * Forwards pointer clicks on the drawer to its CashRegister, passing the parent Interactable. The
 * register switches this object's 2D collider on or off to allow or block those clicks.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class CashRegisterDrawer : MonoBehaviour, IPointerClickHandler {
    public CashRegister register;

    BoxCollider2D touchDetector;
    Interactable interactable;

    public void DisableTouchDetector() {
        touchDetector.enabled = false;
    }

    public void EnableTouchDetector() {
        touchDetector.enabled = true;
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData) {
        register.OnTouchDetectorTap(interactable);
    }

    void Awake() {
        interactable = GetComponentInParent<Interactable>();
        touchDetector = GetComponent<BoxCollider2D>();
    }
}
