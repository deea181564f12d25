/*
 * Shows a random price tag when an item with InteractableWeight is dragged over the reader. The
 * first pass of a new item shows particles at the reader's screen position and plays a beep. It
 * also shows one price object, drawn so it differs from the previous pick. OnDragEndedOverThis
 * always returns false.
 */
using UnityEngine;
using UnityEngine.Events;

public class BarcodeReader : MonoBehaviour, IDragAndDropEvents
{
    public GameObject[] priceObjects;
    private Vector3 screenPosition;
    private Interactable lastInteractable;
    private int lastPriceIndex = -1;

    public void OnDragExit(Interactable interactable) { }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        return false;
    }

    public void OnDraggingOver(Interactable interactable)
    {
        // The reader reacts once per distinct item: dragging the same item over again does nothing
        // until another item has been read.
        if (interactable.GetComponent<InteractableWeight>() != null && lastInteractable != interactable)
        {
            lastInteractable = interactable;
            screenPosition = Camera.main.WorldToScreenPoint(transform.position);
            EffectsController.instance.ShowTapParticles(screenPosition);
            HidePrices();
            var priceIndex = 0;
            while (true)
            {
                // Range(0, 3) yields 0, 1 or 2, so only the first three price objects are used;
                // after a pick of 1, the loop redraws until it gets 0 or 2.
                priceIndex = Random.Range(0, 3);
                if (priceIndex != this.lastPriceIndex)
                {
                    this.lastPriceIndex = priceIndex;
                    priceObjects[priceIndex].SetActive(true);
                    GameManager.instance.soundKit.PlayClip(SceneSound.instance.barcodeReader);
                    break;
                }
            }
        }
    }

    void HidePrices()
    {
        for (int i = 0; i < priceObjects.Length; i++)
        {
            priceObjects[i].SetActive(false);
        }
    }

    void Start()
    {
        HidePrices();
    }
}
