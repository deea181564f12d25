/*
 * Lets a pointer drag an interactable through the 3D scene using EventSystem handlers. OnBeginDrag
 * puts the object into drag mode (no gravity, drag material, camera-facing yaw, bounds placed
 * around the camera). OnDrag stores the pointer position and raycasts from the camera through the
 * object to track the receivers behind it, and Update turns that position into a rigidbody
 * velocity each frame. OnEndDrag, also reached from pointer-up and CancelDrag, restores physics
 * and offers the item to receivers in hit order, or otherwise may send it back via
 * ReturnToStartingPosition. IsDragging, dragEventCount and the receiver list are the state these
 * calls share.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using DG.Tweening;
using CalviLioKit;

public class InteractableDragAndDrop : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerUpHandler
{
	public PhysicMaterial DraggingMaterial;
	public bool BackToStartingPositionWhenReleased;
    public bool OverwriteInitialRotation;
    public GameObject ReceiverToDeactivateOnDrag;
    public bool IsDragging;

    public AudioClip OnDragClip;
    public AudioClip OnDropClip;

    public Interactable Interactable { get; private set; }

    Rigidbody interactableRigidbody;
    Transform interactableTransform;
	float distanceToCamera;
	float touchAdjust = 100;
	/// <summary>
	/// Drag bounds in world units; the X and Z limits are recomputed around the camera at each drag
	/// start, while the Y limits stay fixed.
	/// </summary>
	float minPositionXOnDrag = -4.5f;
	float maxPositionXOnDrag = 4.5f;
	float minPositionYOnDrag = 0.7f;
	float maxPositionYOnDrag = 3.5f;
	float minPositionZOnDrag = -5;
	float maxPositionZOnDrag = 2;
	/// <summary>
	/// The receiver raycast only hits colliders on layer 13.
	/// </summary>
	const int layerMaskForReceiversRaycast = 1 << 13;
    /// <summary>
    /// Counts OnDrag calls in the current drag; Update moves the item only after more than one, and
    /// OnEndDrag treats fewer than five as a release in place.
    /// </summary>
    int dragEventCount;
	float velocityStrength = 20.0f;
	Ray rayForReceivers;
	/// <summary>
	/// Five blank hits copied over newRaycastHits before each cast, so slots the cast does not fill
	/// read as having no collider.
	/// </summary>
	RaycastHit[] emptyRaycastHits = new RaycastHit[5];
    RaycastHit[] newRaycastHits = new RaycastHit[5];
	/// <summary>
	/// Receivers under the item as of the last OnDrag, compared with the next cast to decide who
	/// gets OnDragExit.
	/// </summary>
	List<IDragAndDropEvents> dragAndDropReceivers = new List<IDragAndDropEvents>();

    PhysicMaterial oldDraggingMaterial;
	ChangeTransformOnDrag changeTransform;
	IDragAndDropEvents dragReceiver;
	IDragAndDropEvents newDragReceiver;
    IWhileDragAndDropEvents[] whileDragAndDrop;

    /// <summary>
    /// Captured in Awake and read back by the respawn and return-to-start paths.
    /// </summary>
    Vector3 initialPosition;
    Vector3 initialScale;
    Vector3 initialRotation;
    Vector3 draggingVelocity;
    Vector3 touchColliderScale = Vector3.one;
    Vector3 touchColliderPosition = Vector3.zero;
    Vector3 gestureScreenPosition;
    
    /// <summary>
    /// When set, OnEndDrag restores the touch detector's saved scale and position and clears it.
    /// </summary>
    bool forcedTouch;

    /// <summary>
    /// Moves an ongoing gesture to another object: the pressed object gets an end-drag, the event's
    /// drag and press targets are switched, and the new object gets a begin-drag, so later drag
    /// events go to it.
    /// </summary>
    public static void TransferTouch(PointerEventData eventData, GameObject newTouchObject)
    {        
        ExecuteEvents.Execute(eventData.pointerPress, eventData, ExecuteEvents.endDragHandler);

        eventData.pointerDrag = newTouchObject;
        eventData.pointerPress = newTouchObject;

        ExecuteEvents.Execute(newTouchObject, eventData, ExecuteEvents.beginDragHandler);
    }

	public void CancelDrag()
	{
		// Ends the drag as if the pointer were released; the null event data is only passed on to
		// OnEndDrag, which does not read it.
		if(IsDragging)
			((IPointerUpHandler)this).OnPointerUp(null);
	}

	public Vector3 GetInitialPosition()
	{
		return initialPosition;
	}

	public Vector3 GetViewInitialScale()
	{
		return initialScale;
	}

	public Vector3 GetViewInitialRotation()
	{
        // With OverwriteInitialRotation set, respawn and return use zero rotation instead of the
        // one captured in Awake.
        if (OverwriteInitialRotation)
            return Vector3.zero;

		return initialRotation;
	}

	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
	{
		// Busy items, and stored items that refuse dragging, never enter drag mode, so IsDragging
		// stays false and OnEndDrag later returns early.
		if(Interactable.GetBusy())
			return;

		if(Interactable.storable != null && !Interactable.storable.CanBeDragged())
			return;

		IsDragging = true;
        draggingVelocity = Vector3.zero;
        gestureScreenPosition = Vector3.zero;

        // Change drag object layer
        Interactable.SetViewLayerOnTop(Interactable.view);

		Interactable.surfaceCollider.material = DraggingMaterial;
		Interactable.betweenInteractablesCollider.enabled = false;
		Interactable.rigidbody.useGravity = false;
		// Only the yaw is matched to the camera; pitch and roll keep their values.
		Vector3 eulerRotation = Interactable.transform.localRotation.eulerAngles;
		eulerRotation.y = Camera.main.transform.localRotation.eulerAngles.y;
		Interactable.transform.localRotation = Quaternion.Euler(eulerRotation);

        if(ReceiverToDeactivateOnDrag != null)
            ReceiverToDeactivateOnDrag.SetActive(false);

		if(Interactable.character != null)
		{
			Interactable.character.SetTouchDetectorsState(false);
			Interactable.character.SetReceiversState(false);
			Interactable.character.PlayNormalSound();
		}

		// Dragging an item out of storage or off a character releases it; storage is checked first
		// if both apply.
		if(Interactable.storable != null && Interactable.storable.IsStored)
			Interactable.storable.ReleaseFromStoring();
		else if(Interactable.wearable != null && Interactable.wearable.IsWeared)
			Interactable.wearable.ReleaseFromWearing(false);

        // The bounds follow the camera: with it at x = 2, z = -10, X is clamped to -2.5..6.5 and Z
        // to -4.3..1.2.
        minPositionXOnDrag = Camera.main.transform.position.x - 4.5f;
        maxPositionXOnDrag = Camera.main.transform.position.x + 4.5f;
        minPositionZOnDrag = (Camera.main.transform.position.z + 9.7f) - 4.0f;
        maxPositionZOnDrag = (Camera.main.transform.position.z + 9.7f) + 1.5f;

        if (OnDragClip != null)
            GameManager.instance.soundKit.PlayClip(OnDragClip, SoundKitChannel.SFX_CHANNEL);
        else
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrag, SoundKitChannel.SFX_CHANNEL);

        // Drops receivers left over from a previous drag.
        dragAndDropReceivers.Clear();
        dragEventCount = 0;

        for (int i = 0; i < whileDragAndDrop.Length; ++i)
            whileDragAndDrop[i].OnDrag();
    }

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		if(Interactable.GetBusy())
			return;
		
		if(Interactable.storable != null && !Interactable.storable.CanBeDragged())
			return;

        gestureScreenPosition = eventData.position;
        // The target is raised by 6% of the screen height, so the item is placed above the pointer
        // rather than under it.
        gestureScreenPosition.y += Screen.height * 0.06f;        

        // -- Interactables --
        for (int i = 0; i < newRaycastHits.Length; ++i)
            newRaycastHits[i] = emptyRaycastHits[i];
        
        // The ray runs from the camera through the item's centre, so receivers behind the item
        // from the camera's view are hit.
        rayForReceivers.origin = Camera.main.transform.position;
        rayForReceivers.direction = (Interactable.gameObject.transform.position - Camera.main.transform.position).normalized;
        Physics.RaycastNonAlloc(rayForReceivers, newRaycastHits, 20.0f, layerMaskForReceiversRaycast);

        // Sorted by hit z; blank slots stay in the array and are skipped later by their null
        // collider.
        System.Array.Sort(newRaycastHits, (hit1, hit2) =>
            {
                return (hit1.point.z).CompareTo(hit2.point.z);
            });

        // Receivers from the previous cast that are no longer hit get OnDragExit; those still hit
        // get nothing here.
        foreach (IDragAndDropEvents receiver in dragAndDropReceivers)
        {
            bool isStillHit = false;

            for (int i = 0; i < newRaycastHits.Length; ++i)
            {
                if (newRaycastHits[i].collider != null && receiver == newRaycastHits[i].collider.GetComponent<IDragAndDropEvents>())
                {
                    isStillHit = true;
                }
            }

            if (!isStillHit)
            {
                receiver.OnDragExit(Interactable);
            }
        }

        dragAndDropReceivers.Clear();

        // Rebuilt in sorted order, so OnEndDrag offers the item to the lowest-z hit first.
        for (int i = 0; i < newRaycastHits.Length; ++i)
        {
            if (newRaycastHits[i].collider != null)
            {
                IDragAndDropEvents receiver = newRaycastHits[i].collider.GetComponent<IDragAndDropEvents>();

                dragAndDropReceivers.Add(receiver);
            }
        }

        dragEventCount ++;
    }

	void IEndDragHandler.OnEndDrag(PointerEventData eventData)
	{
		if(Interactable.GetBusy())
			return;

		// An end with no matching begin is ignored, such as a pointer-up after a tap that never
		// dragged; this also makes the second call after OnEndDrag plus OnPointerUp a no-op.
		if(!IsDragging)
			return;

		if(Interactable.storable != null && !Interactable.storable.CanBeDragged())
			return;

        // Change drag object layer
        Interactable.SetViewLayerOriginal(Interactable.view);

        // Restores the surface material saved in Awake.
        Interactable.surfaceCollider.material = oldDraggingMaterial;

        AvoidOverlappingWithOtherInteractables();

		if(Interactable.character != null)
		{
			Interactable.character.SetTouchDetectorsState(true);
			Interactable.character.SetReceiversState(true);
		}

		Interactable.betweenInteractablesCollider.enabled = true;

        // A drag of fewer than five OnDrag calls stops dead; a longer one keeps 5% of its
        // velocity, so 4 units/s becomes 0.2.
        if (dragEventCount < 5)
            Interactable.rigidbody.velocity = Vector3.zero;
        else
            Interactable.rigidbody.velocity *= 0.05f;
            
		Interactable.rigidbody.useGravity = true;

        if(ReceiverToDeactivateOnDrag != null)
            ReceiverToDeactivateOnDrag.SetActive(true);

        bool receiverFound = false;

        // Every receiver gets OnDragExit, but OnDragEndedOverThis is asked only until one accepts,
        // so at most one receiver takes the item.
        foreach (IDragAndDropEvents receiver in dragAndDropReceivers)
        {
            receiver.OnDragExit(Interactable);

            if (!receiverFound)
            {
                if(receiver.OnDragEndedOverThis(Interactable))
                    receiverFound = true;
            }
        }

        // With no accepting receiver, items flagged to return go back. Otherwise a small forward
        // push is added, except that a ChangeTransformOnDrag item made busy by a receiver has its
        // tweens removed instead.
        if (BackToStartingPositionWhenReleased && !receiverFound)
        {
            ReturnToStartingPosition();
        }
		else if(changeTransform != null)
		{
			if(Interactable.GetBusy())
				changeTransform.RemoveTweeners();
			else
				Interactable.rigidbody.velocity += (Vector3.forward * 2.0f);
		}
		else
		{
			Interactable.rigidbody.velocity += (Vector3.forward * 2.0f);
		}

        for (int i = 0; i < whileDragAndDrop.Length; ++i)
            whileDragAndDrop[i].OnDrop(receiverFound);

        if (forcedTouch)
        {
            Interactable.touchDetector.transform.localScale = touchColliderScale;
            Interactable.touchDetector.transform.localPosition = touchColliderPosition;
            forcedTouch = false;
        }

        if (OnDropClip != null)
            GameManager.instance.soundKit.PlayClip(OnDropClip, SoundKitChannel.SFX_CHANNEL);
        else
            GameManager.instance.soundKit.PlayClip(SceneSound.instance.OnDrop, SoundKitChannel.SFX_CHANNEL);

        // Resets the shared drag state, so Update stops steering the item and the next drag starts
        // clean.
        draggingVelocity = Vector3.zero;
        gestureScreenPosition = Vector3.zero;
        IsDragging = false;
        dragAndDropReceivers.Clear();
    }

	/// <summary>
	/// Pointer-up also ends the drag, so a release that brings no end-drag event still drops the
	/// item.
	/// </summary>
	void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
	{
		((IEndDragHandler)this).OnEndDrag(eventData);
	}

	/// <summary>
	/// The item is busy, with no gravity and no between-items collider, while it animates, and
	/// completion restores these. Cluster items go back to their parent cluster: with
	/// HideAfterCollected they first jump to the cluster group, otherwise they are handed back at
	/// once. Others jump to initialPosition.
	/// </summary>
	public void ReturnToStartingPosition()
	{
        if (Interactable.serving != null)
            Interactable.serving.CancelServingTransition();

		Interactable.SetBusy(true);
        Interactable.rigidbody.useGravity = false;
        Interactable.betweenInteractablesCollider.enabled = false;
        Interactable.view.transform.DOScale(initialScale, 0.28f);
        Interactable.view.transform.DOLocalRotate(initialRotation, 0.28f);

        if (Interactable.cluster != null)
        {
            if(Interactable.cluster.HideAfterCollected)
            {
                // The jump height grows with the z gap: start z = 0 and current z = -5 give a
                // height of 1.0.
                float yJumpForce = (initialPosition.z - Interactable.transform.position.z) * 0.2f;

                Interactable.transform.DOJump(Interactable.cluster.ParentCluster.ClusterGroup.position, yJumpForce, 1, 0.4f).OnComplete(()=>
                    {
                        Interactable.SetBusy(false);
                        Interactable.rigidbody.velocity = Vector3.zero;
                        Interactable.betweenInteractablesCollider.enabled = true;

                        BackToParentCluster();
                    });
            }
            else
            {
                Interactable.SetBusy(false);
                Interactable.rigidbody.velocity = Vector3.zero;
                Interactable.betweenInteractablesCollider.enabled = true;

                BackToParentCluster();
            }
        }
        else
        {
            float yJumpForce = (initialPosition.z - Interactable.transform.position.z) * 0.2f;

            Interactable.transform.DOJump(initialPosition, yJumpForce, 1, 0.4f).OnComplete(()=>
                {
                    Interactable.SetBusy(false);
                    Interactable.rigidbody.velocity = Vector3.zero;
                    Interactable.betweenInteractablesCollider.enabled = true;
                });            
        }
	}

    void BackToParentCluster()
    {
        Interactable.cluster.ParentCluster.CollectInteractableCluster(Interactable.cluster, false);
    }    

    /// <summary>
    /// If the item's trigger touches another interactable, a small push toward the camera is added
    /// on release.
    /// </summary>
    void AvoidOverlappingWithOtherInteractables()
    {
        float forceStrength = 1.0f;

        if (Interactable.betweenInteractablesTrigger.IsTouchingOtherInteractableTrigger)
        {
            interactableRigidbody.AddForce(-Camera.main.transform.forward * forceStrength);
        }
    }

	void Update()
	{
		// Waits for at least two OnDrag calls, so gestureScreenPosition holds a real pointer
		// position rather than the zero set in OnBeginDrag.
		if(IsDragging && dragEventCount > 1)
		{
            // The distance is measured from a point 7 units above the item, and the pointer ray is
            // read at that distance to get the target.
            distanceToCamera = Vector3.Distance(new Vector3(interactableTransform.position.x, interactableTransform.position.y + 7.0f, interactableTransform.position.z), Camera.main.transform.position);
            Ray ray = Camera.main.ScreenPointToRay(gestureScreenPosition);
            Vector3 newPosition = ray.GetPoint(distanceToCamera);

            if(newPosition.x < minPositionXOnDrag)
				newPosition.x = minPositionXOnDrag;

            if (newPosition.x > maxPositionXOnDrag)
				newPosition.x = maxPositionXOnDrag;

            if (newPosition.y < minPositionYOnDrag)
				newPosition.y = minPositionYOnDrag;

            if (newPosition.y > maxPositionYOnDrag)
				newPosition.y = maxPositionYOnDrag;

            if (newPosition.z < minPositionZOnDrag)
				newPosition.z = minPositionZOnDrag;

            if (newPosition.z > maxPositionZOnDrag)
				newPosition.z = maxPositionZOnDrag;

            // The velocity is the offset to the clamped target times 20, so a 0.1-unit gap gives 2
            // units/s and physics closes it without teleporting the body.
            draggingVelocity = (newPosition - interactableTransform.position) * velocityStrength;
            interactableRigidbody.velocity = draggingVelocity;

			foreach(IDragAndDropEvents receiver in dragAndDropReceivers)
			{
				receiver.OnDraggingOver(Interactable);
			}
		}
	}

    /// <summary>
    /// Entering the title screen or pausing cancels an active drag.
    /// </summary>
    void OnGameStateChanged()
    {
        switch (GameManager.instance.gameState)
        {
            case GameState.GameTitle:
            case GameState.Paused:
                CancelDrag();
                break;
        }
    }

    /// <summary>
    /// Finds the Interactable on this object or a parent and saves its start position, view scale
    /// and rotation, surface material and touch detector transform for later restores.
    /// </summary>
    void Awake()
	{
		Interactable = GetComponentInParent<Interactable>();
		interactableTransform = Interactable.gameObject.transform;
		interactableRigidbody = Interactable.rigidbody;
        whileDragAndDrop = Interactable.GetComponents<IWhileDragAndDropEvents>();
		changeTransform = Interactable.GetComponent<ChangeTransformOnDrag>();
		initialPosition = Interactable.transform.position;
		initialScale = Interactable.view.transform.localScale;
		initialRotation = Interactable.view.transform.localRotation.eulerAngles;
		oldDraggingMaterial = Interactable.surfaceCollider.material;
		rayForReceivers = new Ray();
        touchColliderScale = Interactable.touchDetector.transform.localScale;
        touchColliderPosition = Interactable.touchDetector.transform.localPosition;
    }

    void Start()
    {
        // Subscribed here and removed in OnDestroy; GameManager.instance must exist at both
        // points.
        GameManager.instance.gameStateChanged += OnGameStateChanged;
    }

    void OnDestroy()
    {
        GameManager.instance.gameStateChanged -= OnGameStateChanged;
    }
}
