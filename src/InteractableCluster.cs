/*
 * Gathers an interactable into a receiver cluster and pulls it back out again. CollectInCluster
 * freezes its physics and touch and parents it under the cluster's group. It then tweens it over
 * 0.2 seconds to a local position while its view scales to one. When the move completes, the busy
 * flag clears and the object is hidden if the cluster hides its members. ReleaseFromCluster
 * reverses the freeze and moves the object to the current room.
 */
using UnityEngine;
using DG.Tweening;
using CalviLioKit;
using UnityEngine.EventSystems;

public class InteractableCluster : MonoBehaviour
{
	public ReceiverCluster			ParentCluster;
	public bool						HideAfterCollected;
    public bool                     showParticlesAfterCollected;

    public bool                     SetAsFirstSiblingWhenCollected = true;
    public bool                     IsInCluster { get; private set; }

	private Interactable			interactable;

	private Tweener					positionTweener;
	private Tweener					scaleTweener;

    
    /// <summary>
    /// Does nothing when no parent cluster is assigned.
    /// </summary>
    public void AddInteractableToCluster()
    {
        if (ParentCluster != null)
            ParentCluster.CollectInteractableCluster (this);
    }

    public void SetParentCluster (ReceiverCluster newParentCluster)
    {
        ParentCluster = newParentCluster;
    }

    /// <summary>
    /// The only effect of isStart is to turn off the smoke particles.
    /// </summary>
    public void CollectInCluster (Vector3 position, Vector3 rotation, bool isStart = false)
	{
		// Looks up the interactable if it is not cached yet, in case this runs before Awake.
		if (interactable == null)
		{
			interactable = GetComponent<Interactable> ();
		}

		// Busy stays true until EndCollectMovement runs at the end of the move tween.
		IsInCluster = true;
        interactable.SetBusy (true);
        interactable.rigidbody.useGravity = false;
		interactable.rigidbody.velocity = Vector3.zero;
		interactable.rigidbody.isKinematic = true;
		interactable.surfaceCollider.enabled = false;
        interactable.betweenInteractablesTrigger.enabled = false;
		interactable.betweenInteractablesCollider.enabled = false;
		interactable.touchDetector.enabled = false;
        interactable.transform.SetParent (ParentCluster.ClusterGroup);
        interactable.transform.localRotation = Quaternion.identity;

        if (SetAsFirstSiblingWhenCollected)
            interactable.transform.SetAsFirstSibling ();

        // Kill(false) stops earlier tweens without completing them, so an interrupted collect
        // never triggers its own OnComplete.
        if (positionTweener != null)
			positionTweener.Kill (false);
		if (scaleTweener != null)
			scaleTweener.Kill (false);   
        
		// The root's rotation was reset above; the requested rotation goes on the view instead.
		interactable.view.transform.localRotation = Quaternion.Euler (rotation);

        // Smoke appears at the target point's screen position, only when the group is active in
        // the hierarchy and this is not a start placement.
        if (showParticlesAfterCollected && ParentCluster.ClusterGroup.gameObject.activeInHierarchy && !isStart)
        {
            EffectsController.instance.ShowSmokeParticles (Camera.main.WorldToScreenPoint (ParentCluster.ClusterGroup.TransformPoint (position)));
        }

        positionTweener = interactable.transform.DOLocalMove (position, .2f).SetEase(Ease.InOutQuad).OnComplete (EndCollectMovement);
        scaleTweener = interactable.view.transform.DOScale (Vector3.one, .2f).SetEase (Ease.InOutQuad);

    }

	public void ReleaseFromCluster (PointerEventData eventData)
	{
        // Reverses the collect freeze but leaves gravity off and the busy flag as it is.
        IsInCluster = false;
        interactable.rigidbody.useGravity = false;
		interactable.rigidbody.isKinematic = false;
		interactable.surfaceCollider.enabled = true;
		interactable.betweenInteractablesTrigger.enabled = true;
		interactable.betweenInteractablesCollider.enabled = true;
		interactable.touchDetector.enabled = true;
		interactable.transform.SetParent (SceneController.instance.GetActualRoom ().transform);
        InteractableDragAndDrop.TransferTouch (eventData, interactable.touchDetector.gameObject);
    }

	private void EndCollectMovement ()
	{
		interactable.SetBusy (false);
        if (ParentCluster.HideMembers)
            gameObject.SetActive (false);
    }

    private void Awake ()
    {
        interactable = GetComponent<Interactable> ();
    }

}
