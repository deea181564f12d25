/*
 * Dispenses bills one tap at a time. Each child of billGroup is a hidden bill, and a tap activates
 * the last one, places it at the slot and tweens it outward while it is kinematic. isBusy blocks
 * further taps until ATM_Money on that bill calls OnBillRemoved when the bill is first dragged.
 * That drag also reparents the bill out of billGroup, so childCount shrinks and UpdateView shows
 * the empty view once no bills remain.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using CalviLioKit;

public class ATM : MonoBehaviour, IPointerClickHandler
{
    public Transform billGroup;
    public GameObject emptyATMView;

    private bool isBusy;

    void Start()
    {
        // Bills start hidden so only dispensed ones appear, and the empty view shows at once if
        // billGroup has no children.
        for (int i = 0; i < billGroup.childCount; i++)
        {
            billGroup.GetChild(i).gameObject.SetActive(false);
        }
        UpdateView();
    }

    public void UpdateView()
    {
        if (billGroup.childCount == 0)
        {
            emptyATMView.SetActive(true);
        }
        else
        {
            emptyATMView.SetActive(false);
        }
    }

    public void OnBillRemoved()
    {
        isBusy = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (billGroup.childCount > 0 && !isBusy)
        {
            isBusy = true;
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.GenericButton, SoundKitChannel.SFX_CHANNEL);
            EffectsController.instance.ShowTapParticles(eventData.position);
            // The dispensed bill stays under billGroup until it is dragged, so the busy flag, not
            // the child count, stops it being handed out twice.
            var bill = billGroup.GetChild(billGroup.childCount - 1).GetComponent<Interactable>();
            bill.transform.localScale = Vector3.one;
            bill.transform.localPosition = new Vector3(0, .15f, .15f);
			bill.rigidbody.isKinematic = true;
			bill.rigidbody.useGravity = false;
            bill.gameObject.SetActive(true);
            bill.SetBusy(true);
            bill.gameObject.GetComponent<ATM_Money>().isOnAtm = true;
            // When the tween ends only isKinematic is cleared, and useGravity stays false.
            bill.transform.DOLocalMove(new Vector3(0,-.15f,-.15f), .6f).OnComplete(() =>
            {
				bill.rigidbody.isKinematic = false;
                bill.SetBusy(false);
            });

            GameManager.instance.soundKit.PlayClip(SceneSound.instance.onTapOnAtm);
            // The bill is still a child here, so this call never shows the empty view; ATM_Money
            // calls it again after the bill leaves the group.
            UpdateView();

        }
    }
}
