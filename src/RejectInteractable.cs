/*
 * Refuses a drop by turning the item back into a physics body and pushing it along
 * rejectionDirection. It always returns false.
 */
using UnityEngine;
public class RejectInteractable : MonoBehaviour, IDragAndDropEvents
{
    public Vector3 rejectionDirection;
    public float rejectionForce;

    void IDragAndDropEvents.OnDraggingOver(Interactable interactable)
    {
    }

    void IDragAndDropEvents.OnDragExit(Interactable interactable)
    {
    }

    bool IDragAndDropEvents.OnDragEndedOverThis(Interactable interactable)
    {
        interactable.rigidbody.isKinematic = false;
        interactable.rigidbody.useGravity = true;
        interactable.betweenInteractablesCollider.gameObject.SetActive(true);
        interactable.surfaceCollider.isTrigger = false;
        float forceToApply = rejectionForce;
        if (interactable.character != null)
        {
            // Items with a character get thirty times the force, so a rejectionForce of 10 becomes
            // 300.
            forceToApply = rejectionForce * 30f;
        }
        interactable.rigidbody.AddForce(rejectionDirection * forceToApply);

        return false;
    }
}
