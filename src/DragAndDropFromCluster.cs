/*
 * Lets a drag that begins on this collider pull an interactable out of a receiver cluster, but
 * only when every door owning the cluster reports open. The touch collider is hidden during the
 * release and can be shown again 0.3 seconds later through a DOTween sequence.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class DragAndDropFromCluster : MonoBehaviour, IBeginDragHandler, IDragHandler
{
	public ReceiverCluster Cluster;

	private BoxCollider2D touchCollider;

	public bool RestoreTouchAfterReleasting = true;

	/// <summary>
	/// Left empty, but the event system sends OnBeginDrag only to an object that also handles drag.
	/// </summary>
	void IDragHandler.OnDrag (PointerEventData eventData)
	{

	}

	void IBeginDragHandler.OnBeginDrag (PointerEventData eventData)
	{
		if (!CheckIfDoorOpen())
			return;

		touchCollider.gameObject.SetActive (false);
		Cluster.ReleaseInteractableCluster (eventData);

		if (RestoreTouchAfterReleasting)
		{
			Sequence colliderSeq = DOTween.Sequence ();
			colliderSeq.AppendInterval (0.3f);
			colliderSeq.AppendCallback (() => touchCollider.gameObject.SetActive (true));
		}
	}

	private bool CheckIfDoorOpen()
    {
		for (int i = 0; i < Cluster.ownerDoors.Length; i++)
        {
			if (!Cluster.ownerDoors[i].GetIfDoorOpen())
				return false;
        }
		return true;
    }

    void Start ()
	{
		touchCollider = GetComponent<BoxCollider2D> ();
    }
}
