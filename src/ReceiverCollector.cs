/*
 * Turns an interactable into a bag that swallows collectable items. A drop is accepted only while
 * the bag is idle and has a free slot. The item is then frozen, parented to the bag view, shrunk
 * and hidden, while the bag squashes and, once the last slot fills, swaps to its full view.
 * Tapping the bag throws every stored item back into the current room with a random push, hides
 * the bag and returns it to its cluster when it has one. The bag stays busy for the whole store
 * animation, so taps and drops during it are ignored.
 */
using UnityEngine;
using CalviLioKit;
using DG.Tweening;

public class ReceiverCollector : MonoBehaviour, IDragAndDropEvents
{
    public GameObject emptyView;
    public GameObject fullView;

    private Interactable interactable;
    /// <summary>
    /// Fixed-size slots created in Awake from numCollectablesAllowed, so changing that count later
    /// does not resize them.
    /// </summary>
    private InteractableCollectable[] collectables;
    private Transform startingGroup;

    public int numCollectablesAllowed = 3;

    bool isDragging;

    void IDragAndDropEvents.OnDraggingOver(Interactable interactable)
    {
    }

    void IDragAndDropEvents.OnDragExit(Interactable interactable)
    {
    }

    public bool OnDragEndedOverThis(Interactable otherInteractable)
    {
        if(isDragging)
        {
            return false;
        }

        if (otherInteractable.collectable == null)
        {
            return false;
        }

        // A bag still animating an earlier store refuses new items.
        if (interactable.GetBusy())
        {
            return false;
        }

        // Storing comes first, so a full bag rejects the drop before any physics or parenting is
        // changed.
        if (!StoreInteractable(otherInteractable.collectable))
        {
            return false;
        }
        // Both stay busy. The item is cleared when OnTapOnBag releases it, and the bag is cleared
        // in CheckIfCloseBag.
        interactable.SetBusy(true);
        otherInteractable.SetBusy(true);

        // Physics and touch are switched off so the item can ride the bag view's transform while
        // the tween runs.
        otherInteractable.rigidbody.isKinematic = true;
        otherInteractable.rigidbody.velocity = Vector3.zero;
        otherInteractable.betweenInteractablesTrigger.enabled = false;
        otherInteractable.betweenInteractablesCollider.enabled = false;
        otherInteractable.surfaceCollider.isTrigger = true;
        otherInteractable.touchDetector.enabled = false;

        otherInteractable.transform.SetParent(interactable.view.transform);
        otherInteractable.transform.localRotation = Quaternion.identity;
        otherInteractable.transform.DOLocalJump(Vector3.zero, 1f, 1, .4f);
        otherInteractable.transform.DOScale(Vector3.zero, .4f).OnComplete(() =>
        {
            otherInteractable.gameObject.SetActive(false);
            // Scale is reset once the item is hidden, so it reappears at normal size when the bag
            // is opened.
            otherInteractable.transform.localScale = Vector3.one;

            GameManager.instance.soundKit.PlayClip(SceneSound.instance.onStoreOnBag);
        });
        // The squash starts at 0.3 s as the item vanishes. An elastic spring back then starts at
        // 0.4 s and ends in CheckIfCloseBag.
        interactable.view.transform.DOScale(new Vector3(1.2f, .8f, 1.2f), .1f).SetEase(Ease.OutQuint).SetDelay(.3f); ;
        interactable.view.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutElastic).SetDelay(.4f).OnComplete(CheckIfCloseBag);

        return true;
    }

    void CheckIfCloseBag()
    {
        // Slots fill from index 0 and OnTapOnBag empties them all, so a filled last slot means the
        // bag is full. With 3 slots this becomes true on the third item.
        if (collectables[numCollectablesAllowed - 1] != null)
        {
            emptyView.gameObject.SetActive(false);
            fullView.gameObject.SetActive(true);
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.onBagFull);
            interactable.view.transform.DOLocalMoveY(.5f, .2f).SetEase(Ease.OutQuint);
            // The bag stays busy until the hop lands.
            interactable.view.transform.DOLocalMoveY(0f, .6f).SetDelay(.2f).SetEase(Ease.OutBounce).OnComplete(() => { interactable.SetBusy(false); });
        }
        else
        {
            interactable.SetBusy(false);
        }
    }

    bool StoreInteractable(InteractableCollectable collectable)
    {
        for (int i = 0; i < collectables.Length; i++)
        {
            if (collectables[i] == null)
            {
                collectables[i] = collectable;
                return true;
            }
        }

        return false;
    }

    public void OnTapOnBag()
    {
        if (interactable.GetBusy())
        {
            return;
        }

        bool didRelease = false;
        // Looked up on the parents on every tap. A bag inside a gift clears the counter flag each
        // time it is tapped, even when it is empty.
        if (GetComponentInParent<ToyStoreGift>() != null &&
            GetComponentInParent<ToyStoreGift>().giftCounterReceiver != null)
        {
            GetComponentInParent<ToyStoreGift>().giftCounterReceiver.isGiftOnCounter = false;
        }

        for (int i = 0; i < collectables.Length; i++)
        {
            if (collectables[i] != null)
            {
                collectables[i].interactable.rigidbody.isKinematic = false;
                collectables[i].interactable.rigidbody.velocity = Vector3.zero;
                collectables[i].interactable.surfaceCollider.isTrigger = false;
                collectables[i].interactable.touchDetector.enabled = true;

                // Each item returns to the room shown now, which is not necessarily the room it
                // came from.
                collectables[i].interactable.transform.SetParent(SceneController.instance.GetActualRoom().interactablesGroup);
                collectables[i].interactable.gameObject.SetActive(true);

                ChangeTransformOnDrag changeTransform = collectables[i].interactable.GetComponent<ChangeTransformOnDrag>();
                if (changeTransform != null)
                {
                    collectables[i].interactable.view.transform.localScale = changeTransform.ScaleOnEndDrag;
                    collectables[i].interactable.view.transform.localRotation = Quaternion.Euler(changeTransform.RotationOnEndDrag);
                }

                // A random sideways push between -50 and 50 on X and Z, plus a fixed upward push
                // of 100, scatters the items.
                collectables[i].interactable.rigidbody.AddForce(new Vector3(UnityEngine.Random.Range(-50f, 50f), 100f, UnityEngine.Random.Range(-50f, 50f)));
                collectables[i].RestoreColliders();

                collectables[i].interactable.SetBusy(false);
                collectables[i] = null;
                didRelease = true;
            }
        }
        // The smoke effect and the hiding of the bag happen on every tap that gets past the busy
        // check.
        EffectsController.instance.ShowSmokeParticles(Camera.main.WorldToScreenPoint(transform.position));
        interactable.gameObject.SetActive(false);

        if (didRelease)
        {
            if (interactable.cluster != null)
            {
                GameManager.instance.soundKit.PlayClip(SceneSound.instance.onOpenBag);
                interactable.cluster.AddInteractableToCluster();
                emptyView.gameObject.SetActive(true);
                fullView.gameObject.SetActive(false);
            }
            else if (startingGroup != null)
            {
                interactable.transform.SetParent(startingGroup);
            }
        }
        else if (interactable.cluster != null)
        {
            // An empty bag also returns to its cluster, when it has one.
            interactable.cluster.AddInteractableToCluster();
            emptyView.gameObject.SetActive(true);
            fullView.gameObject.SetActive(false);
        }
    }

    void Awake()
    {
        interactable = GetComponentInParent<Interactable>();
        // Allocated in Awake so the slots exist before any drop arrives.
        collectables = new InteractableCollectable[numCollectablesAllowed];
    }

    void Start()
    {
        emptyView.gameObject.SetActive(true);
        fullView.gameObject.SetActive(false);
    }
}
