/*
 * Holds at most one plate. A drop is accepted only when it is a plate, the slot is empty and the
 * plate is not busy. Start stores a plate set in the Inspector without moving it.
 */
using UnityEngine;

public class PlatesShowcaseSlot : MonoBehaviour, IDragAndDropEvents
{
    public PlatesShowcasePlate plateStored;

    void IDragAndDropEvents.OnDraggingOver(Interactable interactable)
    {
        //Do nothing
    }

    void IDragAndDropEvents.OnDragExit(Interactable interactable)
    {
        //Do nothing
    }

    bool IDragAndDropEvents.OnDragEndedOverThis(Interactable interactable)
    {
        // Returning false rejects the drop, so the plate keeps its own handling.
        if (plateStored != null)
            return false;

        if (interactable.GetComponent<PlatesShowcasePlate>() == null)
            return false;

        if (interactable.GetBusy())
        {
            return false;
        }

        plateStored = interactable.GetComponent<PlatesShowcasePlate>();
        plateStored.StoreInShowcaseSlot(this);
        return true;
    }

    public void OnReleasedPlate()
    {
        plateStored = null;
    }

    private void Start()
    {
        if (plateStored != null)
            plateStored.StoreInShowcaseSlot(this, true);
    }
}
