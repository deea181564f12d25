/*
 * Flags trigger overlap; any single exit clears the flag, even while another collider still
 * overlaps.
 */
using UnityEngine;

public class BetweenInteractablesTrigger : MonoBehaviour
{
    public bool IsTouchingOtherInteractableTrigger;

    private void OnTriggerEnter(Collider other)
    {
        IsTouchingOtherInteractableTrigger = true;
    }

    private void OnTriggerExit(Collider other)
    {
        IsTouchingOtherInteractableTrigger = false;
    }
}
