/*
 * When a drag starts over the rack, hides this object's BoxCollider2D for 0.3 seconds and passes
 * the pointer data to clothesRack.ReleaseInteractableCluster.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DragAndDropFromDressRack : MonoBehaviour, IBeginDragHandler, IDragHandler
{
    public ClothesRack clothesRack;

    private BoxCollider2D touchCollider;

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        touchCollider.gameObject.SetActive(false);
        clothesRack.ReleaseInteractableCluster(eventData);
        Sequence invokeSequence = DOTween.Sequence();
        invokeSequence.AppendInterval(.3f);
        invokeSequence.AppendCallback(() =>
        {
            touchCollider.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Left empty, but Unity only sends OnBeginDrag to objects that also implement IDragHandler.
    /// </summary>
    void IDragHandler.OnDrag(PointerEventData eventData)
    {
    }

    private void Start()
    {
        touchCollider = GetComponent<BoxCollider2D>();
    }
}
