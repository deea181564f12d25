/*
 * Acts as a drop target that holds one character at a time. Drag code calls OnDraggingOver,
 * OnDragExit and OnDragEndedOverThis with the dragged Interactable. On a drop, a character whose
 * CharacterType shares a bit with characterType is reparented to parentAnchorWhenCaptured, posed,
 * frozen and stored in characterCaptured. While a character is held, the holder's own
 * BoxCollider2D is on, and ReleaseCapturedCharacter undoes every capture step and can hand an
 * ongoing touch back to the character. An optional ICaptureCharacterEvents on the same GameObject
 * is told of each step.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;
using CalviLioKit;
using System;
using System.Collections.Generic;

public class CaptureCharacter : MonoBehaviour, IDragAndDropEvents
{
	/// <summary>
	/// Captured characters are reparented here, so the per-type positions below are local to this
	/// transform.
	/// </summary>
	[Header("Parent Transform when captured")]
	public Transform parentAnchorWhenCaptured;
	
	/// <summary>
	/// Rotation vectors are Euler angles in degrees, applied to the root or to the view depending
	/// on ignoreViewRotation; the position always goes on the root.
	/// </summary>
	[Header("Transform values when captured")]
	public Vector3 adultPositionWhenCaptured;
	public Vector3 adultRotationWhenCaptured;

	[Space(10)]
	public Vector3 kidPositionWhenCaptured;
	public Vector3 kidRotationWhenCaptured;

	[Space(10)]
	public Vector3 babyPositionWhenCaptured;
	public Vector3 babyRotationWhenCaptured;

	[Space(10)]
	public Vector3 dogPositionWhenCaptured;
	public Vector3 dogRotationWhenCaptured;
	
	/// <summary>
	/// Shown on capture while AllowPoseChange is off, so the pose holds until release; Dog
	/// characters take catAnimationWhenCaptured.
	/// </summary>
	[Header("Character pose when captured")]
	public CharacterAnimation adultAnimationWhenCaptured = CharacterAnimation.SIT_DOWN;
	public CharacterAnimation kidAnimationWhenCaptured = CharacterAnimation.SIT_DOWN;
	public CharacterAnimation babyAnimationWhenCaptured = CharacterAnimation.SIT_DOWN;
	public CharacterAnimation catAnimationWhenCaptured = CharacterAnimation.SIT_DOWN;
	
	/// <summary>
	/// When ignoreViewRotation is false and rotationAnchor is set, the anchor's world Euler angles
	/// are added to the type rotation. For example, an anchor at (0,90,0) and a type rotation of
	/// (0,10,0) give the view a local rotation of (0,100,0).
	/// </summary>
	[Header("Rotation behaviour when captured")]
	public Transform rotationAnchor;
	public bool ignoreViewRotation =false;
	
	/// <summary>
	/// Checked in the order normal, smile, surprise, and only the first true flag takes effect;
	/// with all three false the eyes are left as they were.
	/// </summary>
	[Space(10)]
	public bool characterEyesNormalVisible =false;
	public bool characterEyesSurpriseVisible =false;
	public bool characterEyesSmileVisible =true;
	public bool characterMouthVisible =true;
	
	/// <summary>
	/// Bit mask: a character qualifies when its CharacterType ANDed with this value is non-zero.
	/// </summary>
	[Header("Capture Only a Type of Character")]
	public CharacterType characterType = CharacterType.Any;
	
	/// <summary>
	/// Copied into the character's CanCatchInteractables on capture; release sets it back to true
	/// whatever this value is.
	/// </summary>
	[Header("Allow Captured Character to Catch Interactables")]
	public bool allowCharacterCatchInHand = false;
	
	[Header("Allow changes in Character animations")]
	public bool allowAnimationChanges = true;
	
	/// <summary>
	/// Set together with isSomeoneCaptured in OnDragEndedOverThis, and both are cleared together at
	/// the end of ReleaseCapturedCharacter.
	/// </summary>
	private Interactable characterCaptured;
	
	public bool isSomeoneCaptured { get; private set; }
	
	/// <summary>
	/// Looked up once in Awake; each notification is skipped when it is null.
	/// </summary>
	private ICaptureCharacterEvents characterEvents;
	
	/// <summary>
	/// Filled per capture from the per-type fields and then applied to the character.
	/// </summary>
	private Vector3 characterPositionWhenCaptured;
	private Vector3 characterRotationWhenCaptured;
	private CharacterAnimation characterAnimationWhenCaptured;
	
	/// <summary>
	/// First BoxCollider2D on this object or its children; it is enabled only while a character is
	/// held.
	/// </summary>
	private BoxCollider2D touchDetector;
	
	/// <summary>
	/// Stays false until the AllowSounds coroutine has waited 0.1 seconds after Start, so captures
	/// made before then play no sound.
	/// </summary>
	private bool allowSounds = false;
	
	/// <summary>
	/// Forwards the hover only for a character of a matching type while the holder is empty; other
	/// interactables and a busy holder are ignored silently.
	/// </summary>
	public void OnDraggingOver( Interactable interactable ){
		
		bool isSuitableType =  interactable.character != null && (interactable.character.CharacterType & characterType) > 0;
		
		if(interactable.character != null && isSomeoneCaptured == false && isSuitableType ){
			
			if( characterEvents != null )
					characterEvents.OnDragCharacterOver( interactable );
			
		}
	
	}
	
	/// <summary>
	/// Uses the same filter as OnDraggingOver, for the drag leaving this area.
	/// </summary>
	public void OnDragExit( Interactable interactable ){
		
		bool isSuitableType =  interactable.character != null && (interactable.character.CharacterType & characterType) > 0;
		
		if( interactable.character != null && isSomeoneCaptured == false && isSuitableType ){
			
			if( characterEvents != null )
					characterEvents.OnDragCharacterExit( interactable );
			
		}
	
	}
	
	/// <summary>
	/// Expects a character to be held. When eventData is given, the ongoing pointer is moved to the
	/// character's own touch detector, so the same gesture carries on with the character.
	/// </summary>
	public void ReleaseCapturedCharacter( PointerEventData eventData = null){
		
		characterCaptured.betweenInteractablesCollider.enabled = true;

		characterCaptured.character.IsCaptured = false;
		
		// Lifts the pose lock set during capture before showing IDLE.
		characterCaptured.character.characterAnimation.AllowPoseChange = true;
		characterCaptured.character.characterAnimation.ShowAnimation( CharacterAnimation.IDLE );
		characterCaptured.character.characterAnimation.ShowEyesNormal();

		characterCaptured.character.characterAnimation.SetMouthVisible(false);
		
		characterCaptured.character.CanCatchInteractables = true;
		characterCaptured.character.canWearInHead = true;

		// Body-part detectors come back only for slots that hold a wearable.
		if( characterCaptured.character.LeftHandInteractable != null ){
			characterCaptured.character.LeftHandTouchDetector.enabled = true;
		}

		if( characterCaptured.character.RightHandInteractable != null ){
			characterCaptured.character.RightHandTouchDetector.enabled = true;
		}

		if( characterCaptured.character.HeadInteractable != null ){
			characterCaptured.character.HeadTouchDetector.enabled = true;
		}

		if( characterCaptured.character.BodyInteractable != null ){
			characterCaptured.character.BodyTouchDetector.enabled = true;
		}

		// Clearing isKinematic resumes physics, while gravity stays off.
		characterCaptured.rigidbody.useGravity = false;
		characterCaptured.rigidbody.isKinematic = false;

		// The root is moved into the current room and keeps its capture localPosition, while its
		// rotation and the view's offsets are reset.
		characterCaptured.transform.SetParent(SceneController.instance.GetActualRoom().transform);
		characterCaptured.transform.localRotation = Quaternion.identity;

		characterCaptured.view.transform.localPosition = Vector3.zero;
		characterCaptured.view.transform.localRotation = Quaternion.identity;

		// The character's detector is re-enabled before the touch transfer, which targets that
		// detector's GameObject.
		touchDetector.enabled = false;
		characterCaptured.touchDetector.enabled = true;
		
		if( eventData != null )
			InteractableDragAndDrop.TransferTouch( eventData , characterCaptured.touchDetector.gameObject );
		
		if( characterEvents != null  )
			characterEvents.OnCharacterReleased( characterCaptured );
		
		// Runs after OnCharacterReleased, so listeners still see the old captor. SetCaptor also
		// turns all four body-part detectors off.
		characterCaptured.character.SetCaptor(null);
		
		characterCaptured = null;
		isSomeoneCaptured = false;		
	}
	
	/// <summary>
	/// Called when a drag begins on an empty holder; the body is empty, so it has no effect.
	/// </summary>
	public void OnDragWithoutCapturedCharacter( PointerEventData eventData ){

	}
	
	/// <summary>
	/// Returns true when a matching character is captured. In every other case, including an
	/// occupied holder, it returns the listener's OnOtherInteractableCaptured result, or false when
	/// there is no listener.
	/// </summary>
	public bool OnDragEndedOverThis( Interactable interactable ){

		bool isSuitableType =  interactable.character != null && (interactable.character.CharacterType & characterType) > 0;
		
		if( interactable.character != null && isSomeoneCaptured == false && isSuitableType){
		
			if( allowSounds)
				GameManager.instance.soundKit.PlayClip( SceneSound.instance.OnCharacterCaptured, SoundKitChannel.SFX_CHANNEL	);

			// While the character is held, its collision with other interactables and its own
			// detector are off, and touches go to the holder's detector instead.
			interactable.betweenInteractablesCollider.enabled = false;
			
			interactable.touchDetector.enabled = false;

			touchDetector.enabled = true;
			
			isSomeoneCaptured = true;
			characterCaptured = interactable;
			
			characterCaptured.character.CanCatchInteractables = allowCharacterCatchInHand;
			characterCaptured.character.IsCaptured = true;

			// The first match wins. Adult types take the adult values and kid types the kid values, then
			// Baby and Dog are matched by exact value. A type matching none of these keeps the
			// values from the previous capture.
			if( (interactable.character.CharacterType  & CharacterType.Any_Adult) > 0 ){
					
					characterPositionWhenCaptured = adultPositionWhenCaptured;
					characterRotationWhenCaptured = adultRotationWhenCaptured;
					characterAnimationWhenCaptured = adultAnimationWhenCaptured;
					
				
				}
				
				else if( (interactable.character.CharacterType  & (CharacterType.Kid_Male | CharacterType.Kid_Female)) > 0 ){
					
					characterPositionWhenCaptured = kidPositionWhenCaptured;
					characterRotationWhenCaptured = kidRotationWhenCaptured;
					characterAnimationWhenCaptured = kidAnimationWhenCaptured;
					
				}
				
				else if( interactable.character.CharacterType == CharacterType.Baby ){
					
					characterPositionWhenCaptured = babyPositionWhenCaptured;
					characterRotationWhenCaptured = babyRotationWhenCaptured;
					characterAnimationWhenCaptured = babyAnimationWhenCaptured;
					
				}
				
				else if( interactable.character.CharacterType == CharacterType.Dog ){
					
					characterPositionWhenCaptured = dogPositionWhenCaptured;
					characterRotationWhenCaptured = dogRotationWhenCaptured;
					characterAnimationWhenCaptured = catAnimationWhenCaptured;
					
				}

			// Locks the pose so the chosen animation stays until release.
			interactable.character.characterAnimation.AllowPoseChange = false;
			interactable.character.characterAnimation.ShowAnimation( characterAnimationWhenCaptured );
			interactable.character.characterAnimation.SetMouthVisible( characterMouthVisible );
			
			if( characterEyesNormalVisible )
				interactable.character.characterAnimation.ShowEyesNormal();
			else if (  characterEyesSmileVisible )
				interactable.character.characterAnimation.ShowEyesSmile();
			else if ( characterEyesSurpriseVisible )
				interactable.character.characterAnimation.ShowEyesSurprise();

			// Velocity is zeroed before the body turns kinematic, so it follows its new parent
			// without drifting.
			interactable.rigidbody.useGravity = false;
			interactable.rigidbody.velocity = Vector3.zero;
			interactable.rigidbody.isKinematic  = true;

			// All four are turned off here, whether or not each slot holds a wearable.
			characterCaptured.character.LeftHandTouchDetector.enabled = false;
			characterCaptured.character.RightHandTouchDetector.enabled = false;
			characterCaptured.character.HeadTouchDetector.enabled = false;
			characterCaptured.character.BodyTouchDetector.enabled = false;

			interactable.transform.SetParent( parentAnchorWhenCaptured );
			interactable.transform.localPosition = characterPositionWhenCaptured;
			
			// With ignoreViewRotation, the type rotation goes on the root and the view is left
			// alone; otherwise the root keeps its rotation and only the view turns.
			if( ignoreViewRotation == true ){
				
				interactable.transform.localRotation = Quaternion.Euler( characterRotationWhenCaptured );
				
			}
			else{

				if( rotationAnchor != null ){

					// Uses the anchor's world rotation, so turning the anchor in the scene changes
					// the facing of every later capture.
					interactable.view.transform.localRotation = Quaternion.Euler( rotationAnchor.transform.rotation.eulerAngles + characterRotationWhenCaptured );

				}
				else{
															
					interactable.view.transform.localRotation = Quaternion.Euler( characterRotationWhenCaptured );
					
				}
					
			}
			
			// Listeners are told before SetCaptor, so GetCaptor inside the callback still returns
			// the earlier value.
			if( characterEvents != null  )
				characterEvents.OnCharacterCaptured( interactable )	;

			characterCaptured.character.SetCaptor(this);

			return true;
		
		}
		else {
			
			if( characterEvents != null  )
				return characterEvents.OnOtherInteractableCaptured( interactable )	;
			
		}

		return false;	
	}
	
	/// <summary>
	/// Passes the held character, or null when nothing is held.
	/// </summary>
	public void OnTouchDetectorTap(){
		
		if( characterEvents != null )
			characterEvents.OnTouchDetectorTap( characterCaptured)	;
		
	}
	
	/// <summary>
	/// The detector starts off because nothing is held yet.
	/// </summary>
	private void Awake(){
		touchDetector = GetComponentInChildren<BoxCollider2D>();
		characterEvents = GetComponent<ICaptureCharacterEvents>();
		touchDetector.enabled = false;
	}
	
	IEnumerator AllowSounds(){
		
		yield return new WaitForSeconds(0.1f);
		allowSounds  = true;
		
	}
	
	private void Start(){
		
		StartCoroutine(AllowSounds());
		
	}
}
