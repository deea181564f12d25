/*
 * Re-enables the interactable's between-interactables trigger and collider 0.1 seconds after
 * RestoreColliders is called, using a coroutine on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InteractableCollectable : MonoBehaviour
{
    public Interactable interactable { get; private set; }
    public void RestoreColliders ()
    {
        StartCoroutine (RestoreCollidersDelayed ());
    }

    /// <summary>
    /// Unity stops the coroutine if this object is deactivated before the delay ends.
    /// </summary>
    private IEnumerator RestoreCollidersDelayed ()
    {
        yield return new WaitForSeconds (.1f);
        interactable.betweenInteractablesTrigger.enabled = true;
        interactable.betweenInteractablesCollider.enabled = true;
    }

    private void Awake ()
    {
        interactable = GetComponent<Interactable>();
    }
}
