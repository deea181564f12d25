/*
 * Attaches an item to a character's body and detaches it again. OnWearing picks the hand, head or
 * whole-body transform values for the given body part, parents the item to the body pivot, applies
 * those values, freezes physics and hides the interaction collider. ReleaseFromWearing reverses
 * this: it moves the item into the current room's interactables group, restores the view from the
 * drag component and can push the item away with a force. An IWearableEvents component on the same
 * object, if present, is told at each step, and the wearer is told through OnReleasedWearable.
 * While the item is worn, Update keeps the touch detector at identity world rotation.
 */
using UnityEngine;
using DG.Tweening;

public class InteractableWearable : MonoBehaviour {


    /// <summary>
    /// True if this wearable object is on hand or arm;
    /// It'll be up to you to say if the wearabe object is on hand or in arm
    /// and change the transform values to represent this on the inspector
    /// </summary>
    public bool IsWearableOnHand = true;

    /// <summary>
    /// True if this wearable object is on head;
    /// </summary>
    [Header("Hand or Arm Wearable")]
    [Tooltip("Is this wearable on the hands? Is this wearable on the head?")]
    public bool IsWearableOnHead;

    public bool IsWearableOnBody;


    [Header("Should hide hair when weared?")]
    public bool HideHair;

	[Header("Can the baby catch it?")]
	public bool babyCanCatchIt;

    [Header("Transform values when weared on Hand")]
    public  Vector3 PositionOnWearingHand = Vector3.zero;
    public  Vector3 RotationOnWearingHand = Vector3.zero;
    public  Vector3 ScaleOnWearingHand = new Vector3(0.7f, 0.7f, 0.7f);

    [Header("Transform values when weared on Head")]
    public  Vector3 PositionOnWearingHead = Vector3.zero;
    public  Vector3 RotationOnWearingHead = Vector3.zero;
    public  Vector3 ScaleOnWearingHead = Vector3.one;

    [Header("Transform values when weared on Body")]
    public Vector3 PositionOnWearingBody = Vector3.zero;
    public Vector3 RotationOnWearingBody = Vector3.zero;
    public Vector3 ScaleOnWearingBody = Vector3.one;


    /// <summary>
    /// Character who wear this
    /// </summary>
    [HideInInspector]
    public Character characterWhoWearsThis;

    /// <summary>
    /// True if the object is weared
    /// </summary>
    public bool IsWeared { get; private set; }

	Interactable interactable;
    Transform bodyPivot;
    IWearableEvents wearableEvents;

    CharacterBodyPart bodyPart;

    void Awake()
    {
		IsWeared = false;
        interactable = GetComponent<Interactable>();
        wearableEvents = GetComponent<IWearableEvents>();
    }

	public void OnWearing(Character character, Transform bodyPivot, CharacterBodyPart bodyPart)
	{
	
		interactable.SetBusy(true);

        interactable.touchDetector.enabled = false;

		characterWhoWearsThis = character;
        this.bodyPivot = bodyPivot;
        this.bodyPart = bodyPart;

        // Hand values are the default, used for any body part other than Head or WholeBody.
        Vector3 position = PositionOnWearingHand;
        Vector3 rotation = RotationOnWearingHand;
        Vector3 scale = ScaleOnWearingHand;

        switch (this.bodyPart)
        {
            case CharacterBodyPart.Head :
                position = PositionOnWearingHead;
                rotation = RotationOnWearingHead;
                scale = ScaleOnWearingHead;
                break;
            case CharacterBodyPart.WholeBody:
                position = PositionOnWearingBody;
                rotation = RotationOnWearingBody;
                scale = ScaleOnWearingBody;
                break;
            default:
                break;
        }
       

        if (wearableEvents != null) wearableEvents.OnWearing();

        // Passing false keeps the local values, so the offsets set below are measured from the
        // pivot.
        transform.SetParent(this.bodyPivot, false);
        interactable.view.transform.localScale = scale;
        transform.localPosition = position;
        interactable.view.transform.localRotation = Quaternion.Euler(rotation);
        IsWeared = true;
        interactable.rigidbody.isKinematic = true;
        interactable.rigidbody.velocity = Vector3.zero;
        // The between-interactables collider's GameObject is deactivated rather than just
        // disabled; release reactivates it.
        interactable.betweenInteractablesCollider.gameObject.SetActive(false);
        interactable.surfaceCollider.isTrigger = true;
    }

    public void ReleaseFromWearing(bool releaseWithForce = false)
	{
		// characterWhoWearsThis must be set when this is called, because it is notified below
		// before being cleared.
		interactable.SetBusy(false);

        if (wearableEvents != null) wearableEvents.OnReleaseFromWearing();

        characterWhoWearsThis.OnReleasedWearable(bodyPart);
		characterWhoWearsThis = null;
        bodyPivot = null;
        bodyPart = CharacterBodyPart.None;
        // Passing true keeps the item at its current world position as it moves into the room.
        transform.SetParent(SceneController.instance.GetActualRoom().interactablesGroup, true);
        transform.localScale = Vector3.one;
        this.interactable.transform.localRotation = Quaternion.Euler(Vector3.zero);
        IsWeared = false;
        interactable.touchDetector.transform.localRotation = Quaternion.identity;

        if(interactable.dragAndDrop != null)
        {
            ChangeTransformOnDrag changeTransform = GetComponent<Interactable>().GetComponent<ChangeTransformOnDrag>();

            // With force and a ChangeTransformOnDrag component, the view takes the end-of-drag
            // pose; otherwise it gets the drag component's initial rotation and scale, keeping its
            // local position.
            if (changeTransform != null && releaseWithForce)
            {
                interactable.view.transform.localPosition = changeTransform.PositionOnEndDrag;

                interactable.view.transform.localRotation = Quaternion.Euler(changeTransform.RotationOnEndDrag);

                interactable.view.transform.localScale = changeTransform.ScaleOnEndDrag;
            }
            else
            {
                interactable.view.transform.localRotation = Quaternion.Euler(interactable.dragAndDrop.GetViewInitialRotation());

                interactable.view.transform.localScale = interactable.dragAndDrop.GetViewInitialScale(); ;
            }
        }

        interactable.rigidbody.isKinematic = false;
        interactable.surfaceCollider.isTrigger = false;
        interactable.betweenInteractablesCollider.gameObject.SetActive(true);

        if (releaseWithForce)
        {
            // The push points back toward the room group's origin, with y doubled and z scaled by
            // 3.5: local (1,0,1) normalises to about (0.71,0,0.71), giving a direction of
            // (-0.71,0,-2.47) and a force of about (-71,0,-247).
            var direction = -transform.localPosition.normalized;
            direction.y = direction.y * 2;
            direction.z = direction.z * 3.5f;
            interactable.rigidbody.AddForce(direction * 100);
        }

        interactable.touchDetector.enabled = true;
    }
                                                                                                                                
    void Update()
    {
        // The touch detector's world rotation is reset every frame so it stays unrotated while the
        // wearer moves.
        if (IsWeared)
        {
            interactable.touchDetector.transform.rotation = Quaternion.identity;
        }
    }
}
