/*
 * Takes a used interactable out of play. If an InteractableCluster sits on the same object, the
 * item is handed back to the cluster and may be hidden. Otherwise it is disabled, and can be
 * shrunk and then regrown at its drag start position. Die puts the body into a busy, kinematic,
 * trigger-only state, and AfterRespawn undoes it once the regrow tween ends. Every IDisposeEvents
 * component on the object is told after either path. Dispose relies on the references cached in
 * Start.
 */
using UnityEngine;
using DG.Tweening;

public class InteractableDisposable : MonoBehaviour
{
	Interactable interactable;
	InteractableCluster cluster;
    IDisposeEvents[] disposeEvents;

    public bool RespawnAfterDispose = true;

	public void Dispose()
	{
		if(cluster != null)
		{
			cluster.AddInteractableToCluster();

			if(cluster.HideAfterCollected)
				cluster.gameObject.SetActive(false);
		}
		else
		{
			if(RespawnAfterDispose)
				DieAndRespawn();
			else
				Die();
		}

        for (int i = 0; i < disposeEvents.Length; ++i)
            disposeEvents[i].OnDispose();
    }

    void DieAndRespawn()
    {
        Die();

        // Die may have deactivated this object when it is the interactable itself; it is switched
        // back on, and the shrink tween that leads to Respawn is created after Die's kills, so it
        // is not removed by them.
        gameObject.SetActive(true);
        
        interactable.view.transform.DOScale(Vector3.zero, 0.2f).OnComplete(Respawn);
    }

	void Die()
	{
		interactable.SetBusy(true);
		interactable.rigidbody.isKinematic = true;
		interactable.rigidbody.velocity = Vector3.zero;
		interactable.surfaceCollider.isTrigger = true;
        // Passing false stops running tweens on the root and the view without snapping them to
        // their end values, so no leftover move or scale fights the reset.
        DOTween.Kill(interactable.transform, false);
        DOTween.Kill(interactable.view.transform, false);
		interactable.gameObject.SetActive(false);
	}

	void Respawn()
	{
		interactable.gameObject.SetActive(true);
		interactable.transform.position = interactable.dragAndDrop.GetInitialPosition();
		interactable.view.transform.localRotation = Quaternion.Euler(interactable.dragAndDrop.GetViewInitialRotation());
		interactable.view.SetActive(false);
        // The view starts squashed at (0.4, 0.8, 0.4) and hidden, then springs to full size with
        // an elastic ease after a random 0–0.5 s delay, shown only when the tween actually starts.
        interactable.view.transform.localScale = new Vector3(0.4f, 0.8f, 0.4f);

        interactable.view.transform.DOScale(Vector3.one, 0.5f)
            .SetDelay(Random.Range(0, 0.5f))
            .SetEase(Ease.OutElastic)
            .OnStart(()=>
                {
                    interactable.view.SetActive(true);
                })
            .OnComplete(AfterRespawn);
	}

	void AfterRespawn()
	{
        interactable.rigidbody.isKinematic = false;
        // Gravity goes back to the interactable's own start setting rather than being forced on.
        interactable.rigidbody.useGravity = interactable.useGravityOnStart;
        interactable.surfaceCollider.isTrigger = false;
        interactable.SetBusy(false);
	}

	void Start()
	{
		interactable = GetComponent<Interactable>();
		cluster = GetComponent<InteractableCluster>();
        disposeEvents = GetComponents<IDisposeEvents>();
	}
}
