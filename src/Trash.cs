/*
 * Bin that opens its lid when an interactable with a disposable is dragged over it, and closes it
 * when the drag leaves. A drop over it disposes the item with smoke and closes the lid. isMetalic
 * picks the open and close sounds.
 */
using UnityEngine;
using CalviLioKit;
using DG.Tweening;

public class Trash : MonoBehaviour, IDragAndDropEvents
{
    public Transform binTop;
    public Vector3 binTopOpenRotation;
    public bool isMetalic;

    /// <summary>
    /// Guards both directions, so each open sound and close sound plays once per open.
    /// </summary>
    private bool isTrashOpen;

    public void OnDraggingOver(Interactable interactable)
    {
        if (interactable.disposable != null && !isTrashOpen)
        {
            OpenBin();
        }
    }

    public void OnDragExit(Interactable interactable)
    {
        if (interactable.disposable != null)
        {
            CloseBin(false);
        }
    }

    public bool OnDragEndedOverThis(Interactable interactable)
    {
        if (interactable.disposable != null)
        {
            Vector3 smokeScreenPos = Camera.main.WorldToScreenPoint(transform.position);
            // The smoke is drawn 100 screen pixels above the bin's projected position.
            smokeScreenPos.y = smokeScreenPos.y + 100;
            EffectsController.instance.ShowSmokeParticles(smokeScreenPos);
            interactable.disposable.Dispose();

            CloseBin(true);
            return true;
        }
        // Returning false rejects items without a disposable, and the lid state is left unchanged.
        return false;
    }

    private void OpenBin()
    {
        binTop.DOKill();
        binTop.DOLocalRotate(binTopOpenRotation, 0.2f).SetEase(Ease.OutQuint);

        isTrashOpen = true;

        if (isMetalic)
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.openMetalicBin);
        }
        else
        {
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.openPlasticBin);
        }
    }

    private void CloseBin(bool isTrashingSomething)
    {
        if (isTrashOpen)
        {
            isTrashOpen = false;
            binTop.DOKill();

            binTop.DOLocalRotate(Vector3.zero, 1.5f).SetEase(Ease.OutElastic);

            if (isMetalic)
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.closeMetalicBin);
            }
            else
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.closePlasticBin);
            }
        }
    }
}
