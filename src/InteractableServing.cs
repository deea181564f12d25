/*
 * Plays a pouring motion on a serving item's view and blocks overlapping runs.
 * ShowServingTransition starts four tweens at once: a 0.2 s tilt to ServingRotation with a lift to
 * 0.5 in local y, then, after a 0.4 s delay, a 0.4 s turn to EndServingRotation with a move back
 * to the origin, so a full run takes 0.8 s. IsBusy is set at the start and cleared when the last
 * rotation finishes, or by CancelServingTransition, which kills any tweens still held and snaps
 * the view back to local zero.
 */
using DG.Tweening;
using UnityEngine;

public class InteractableServing : MonoBehaviour
{
    
    /// <summary>
    /// Public so ServingReceiver can skip a serving item that is mid-pour.
    /// </summary>
    [HideInInspector]
    public bool IsBusy;
    public DrinkTypes drinkType;
    Interactable interactable;
    Tweener initRotationTweener;
    Tweener finalRotationTweener;
    Tweener initMoveTweener;
    Tweener finalMoveTweener;

    public Vector3 ServingRotation = new Vector3(0f, 0f, 0f);
    public Vector3 EndServingRotation = new Vector3(0f, 0f, 0f);

    public bool hasContent = true;

    public void ShowServingTransition()
    {
        if(IsBusy)
        {
            return;
        }
        IsBusy = true;
        initRotationTweener = interactable.view.transform.DOLocalRotate(ServingRotation, 0.2f, RotateMode.Fast);
        initMoveTweener = interactable.view.transform.DOLocalMove(new Vector3(0, 0.5f, 0), 0.2f);
        // The 0.4 s delay leaves a 0.2 s hold in the tilted pose after the 0.2 s opening tweens.
        finalRotationTweener = interactable.view.transform.DOLocalRotate(EndServingRotation, 0.4f, RotateMode.Fast).SetDelay(0.4f).OnComplete( () =>
        {
            IsBusy = false;
        });

        finalMoveTweener = interactable.view.transform.DOLocalMove(Vector3.zero, 0.4f).SetDelay(0.4f);
    }

    public void CancelServingTransition()
    {
        if (initRotationTweener != null)
        {
            initRotationTweener.Kill();
            initRotationTweener = null;
        }
        if (finalRotationTweener != null)
        {
            finalRotationTweener.Kill();
            finalRotationTweener = null;
        }
        if (initMoveTweener != null)
        {
            initMoveTweener.Kill();
            initMoveTweener = null;
        }
        if (finalMoveTweener != null)
        {
            finalMoveTweener.Kill();
            finalMoveTweener = null;
        }
        IsBusy = false;
        // Only the position is reset here; the view keeps whatever rotation it had reached.
        interactable.view.transform.localPosition = Vector3.zero;
    }

    void Start()
    {
        interactable = GetComponent<Interactable>();
    }
}
