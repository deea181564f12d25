/*
 * Refills a drinkable item when a serving item is dragged over it. The interactable field is the
 * receiving item, and the dragged item arrives as the argument. Nothing happens for the item
 * itself, or when it has no drinkable, cannot be refilled, is stored behind a closed door, is
 * stored in a covered receiver, or sits in a covered cluster. Otherwise a serving item that has
 * content and is not busy triggers Refill with its drink type.
 */
using UnityEngine;

public class ServingReceiver : MonoBehaviour, IDragAndDropEvents
{
    public Interactable interactable;
    public bool isFood;
    public bool isDrink;

    public void OnDraggingOver(Interactable otherInteractable)
    {
        if (otherInteractable == interactable) return;

        if (isDrink)
        {
            if (interactable.drinkable == null) return;

            if (!interactable.drinkable.CanBeRefilled()) return;

            if (interactable.storable != null)
            {
                if (!interactable.storable.CanBeDragged()) return;

                if (interactable.storable.receiverOwner != null && interactable.storable.receiverOwner.isCovered) return;

            }
            if (interactable.cluster != null && interactable.cluster.ParentCluster.IsCovered && interactable.cluster.IsInCluster)  return;

            InteractableServing serving = otherInteractable.GetComponent<InteractableServing>();
            // Refill runs only after the other checks pass, and the pour animation and
            // IServingEvents notification follow only when it returns true.
            if (serving != null && serving.hasContent && !serving.IsBusy && interactable.drinkable.Refill(serving.drinkType))
            {
                serving.ShowServingTransition();

                if (otherInteractable.GetComponent<IServingEvents>() != null) otherInteractable.GetComponent<IServingEvents>().OnServedContent();
            }

            
            
        }
        
    }

    public void OnDragExit(Interactable interactable)
    {
        
    }

    /// <summary>
    /// Ending a drag over this component is never treated as accepted.
    /// </summary>
    public bool OnDragEndedOverThis(Interactable interactable)
    {
        return false;
    }
}
