/*
 * Holds a character's state and four equipment slots (left hand, right hand, head, whole body).
 * Each slot has a 2D touch detector that is switched on as the slot fills and off as it empties or
 * the character is captured. The class records which CaptureCharacter holds it and moves itself
 * between rooms. It can also park itself on a selection bar button and come back, saving and then
 * replaying its transform and captor. Interactable, CharacterLook and CharacterAnimationsBase are
 * taken from the same GameObject in Awake.
 */
using UnityEngine;
using CalviLioKit;

public class Character : MonoBehaviour {

	/// <summary>
	/// Bit flags: CaptureCharacter tests them with a bitwise AND, while PlayNormalSound and the
	/// whole-body branch compare exact values.
	/// </summary>
	public CharacterType CharacterType;
	public CharacterJob characterJob;

	public Transform HeadPivot;
	public Transform LeftHandPivot;
	public Transform RightHandPivot;
	public Transform BodyPivot;
	public Transform mouthPivot;

	/// <summary>
	/// Enabled by SetTouchDetectorsState and EnableInteractablesTouchDetectors only when the
	/// matching slot is filled.
	/// </summary>
	public BoxCollider2D LeftHandTouchDetector;
	public BoxCollider2D RightHandTouchDetector;
	public BoxCollider2D HeadTouchDetector;
	public BoxCollider2D BodyTouchDetector;

	public bool IsCaptured = false;

	[HideInInspector]
	public CharacterSelectionButton selectionButton;

	[HideInInspector]
	public bool isSleeping = false;

	[HideInInspector]
	public bool isLying = false;

	[HideInInspector]
	public bool isSitting = false;

	public bool canWearInHead = true;

	/// <summary>
	/// When true, putting an item in the right hand also forces out the left-hand item.
	/// </summary>
	[HideInInspector]
	public bool isUsingBothHands = false;

	public CharacterAnimationsBase characterAnimation { get; private set; }

	public CharacterLook characterLook { get ; private set; }

	public InteractableWearable LeftHandInteractable;
	public InteractableWearable RightHandInteractable;
	public InteractableWearable HeadInteractable;
	public InteractableWearable BodyInteractable;

	public int ActualRoomNumber;
	public int ActualDepthNumber;

	public bool CanCatchInteractables = true;

	/// <summary>
	/// All four are switched off while docked and back on when restored from the dock.
	/// </summary>
	public BoxCollider LeftArmReceiver;
	public BoxCollider RightArmReceiver;
	public BoxCollider HeadReceiver;
	public BoxCollider BodyReceiver;

	/// <summary>
	/// Set through SetCaptor; null while no captor is recorded.
	/// </summary>
	private CaptureCharacter characterCaptor;
	private Interactable interactable;

	[HideInInspector]
	public bool isCharacterInDock = false;

	/// <summary>
	/// Captor saved on entering the dock; RestoreCharacterFromDock captures the character again
	/// with it and then clears it.
	/// </summary>
	private CaptureCharacter oldCharacterCaptor;

	/// <summary>
	/// Searched by GetHat when the head slot is empty.
	/// </summary>
	private InteractableWearable[] storedWearables = new InteractableWearable[4];

	/// <summary>
	/// Local transform saved by SaveCharacterTransformValues, relative to the parent the character
	/// had at that moment.
	/// </summary>
	private Vector3 characterPosition = Vector3.zero;
	private Vector3 characterRotation = Vector3.zero;
	private Vector3 characterScale = Vector3.one;

	/// <summary>
	/// All four body-part detectors go off before the captor is recorded; null marks the character
	/// free.
	/// </summary>
	public void SetCaptor( CaptureCharacter newCharacterCaptor ){
		
		SetTouchDetectorsState( false );

		characterCaptor = newCharacterCaptor;

	}
	
	public CaptureCharacter GetCaptor(){
		
		return characterCaptor;

	}
	
	/// <summary>
	/// Returns the worn head item, else the first stored wearable flagged IsWearableOnHead, else
	/// null.
	/// </summary>
	public InteractableWearable GetHat(){
		
		InteractableWearable wearable = null;
		
		if( HeadInteractable != null ){
			
			wearable = HeadInteractable;
			
		}
		else{
			
			for(int k= 0; k < storedWearables.Length ; k++ ){
				
				if( storedWearables[ k ]!= null && storedWearables[ k ].IsWearableOnHead ){
					
					wearable = storedWearables[ k ];
					
					break;
					
				}
				
			}
			
		}
		
		return wearable;

	}
	
	/// <summary>
	/// Does nothing unless docked. It returns the character to the current room at its saved local
	/// transform and re-enables its colliders and physics. If it was held when docked, the old
	/// captor takes it again through OnDragEndedOverThis, which reapplies the capture pose.
	/// </summary>
	public void RestoreCharacterFromDock(){
		
		if( isCharacterInDock ){
			
			interactable.transform.SetParent( SceneController.instance.GetActualRoom().transform );
			
			SetReceiversState( true );

			interactable.transform.localPosition = characterPosition;
			interactable.transform.localRotation = Quaternion.Euler( characterRotation );
			interactable.transform.localScale = characterScale;
			
			interactable.touchDetector.enabled = true;
			interactable.surfaceCollider.enabled = true;

			interactable.rigidbody.isKinematic = false;

			// Cleared right away so a later restore does not capture the character again.
			if( oldCharacterCaptor != null ){
				
				oldCharacterCaptor.OnDragEndedOverThis( interactable );
				
				oldCharacterCaptor = null;

			}
			
			isCharacterInDock = false;
		
		}

	}
	
	/// <summary>
	/// Only scale and rotation are reset here; position and parent are not changed, and gravity is
	/// untouched.
	/// </summary>
	public void OnCharacterPulledFromDock(){
		
		interactable.transform.localScale = characterScale;
		interactable.transform.localRotation = Quaternion.identity;
		
		interactable.surfaceCollider.enabled = true;
		interactable.touchDetector.enabled = true;
		
		interactable.rigidbody.isKinematic = false;
				
		isCharacterInDock = false;
		
	}

	/// <summary>
	/// Skipped while docked, so a second call cannot overwrite the saved values with the dock's
	/// zeroed transform.
	/// </summary>
	public void SaveCharacterTransformValues(){


		if( !isCharacterInDock ){
			
			characterPosition = interactable.transform.localPosition;
			characterRotation = interactable.transform.localRotation.eulerAngles;
			characterScale = interactable.transform.localScale;

			oldCharacterCaptor = characterCaptor;


		}


	}

	/// <summary>
	/// Saves the transform and captor first, because the release that follows sets characterCaptor
	/// to null through SetCaptor. The character is then frozen, made non-interactive and placed at
	/// the origin of the selection button's view with unit scale.
	/// </summary>
	public void SetCharacterInSelectionBar(){

		SaveCharacterTransformValues();

		if( characterCaptor != null){
			
			characterCaptor.ReleaseCapturedCharacter();

		}

		isCharacterInDock = true;
				
		interactable.rigidbody.useGravity = false;
		interactable.rigidbody.isKinematic = true;

		interactable.surfaceCollider.enabled = false;

		SetTouchDetectorsState( false );
		SetReceiversState( false );	

		interactable.touchDetector.enabled = false;

		characterAnimation.ShowAnimation( CharacterAnimation.IDLE );

		interactable.transform.SetParent( selectionButton.view.transform );
		interactable.transform.localPosition = Vector3.zero;
		interactable.transform.localRotation =Quaternion.Euler(Vector3.zero);
		interactable.transform.localScale = Vector3.one;

	}
	
	/// <summary>
	/// A detector is enabled only if asked and its slot is filled, so false turns all four off.
	/// </summary>
	public void SetTouchDetectorsState( bool isEnabled ){

		LeftHandTouchDetector.enabled = isEnabled && LeftHandInteractable != null;
		RightHandTouchDetector.enabled = isEnabled && RightHandInteractable != null;
		HeadTouchDetector.enabled = isEnabled && HeadInteractable != null;
		BodyTouchDetector.enabled = isEnabled && BodyInteractable != null;

	}

	public void SetReceiversState( bool isEnabled ){

		LeftArmReceiver.enabled =  isEnabled;
		RightArmReceiver.enabled = isEnabled;
		BodyReceiver.enabled = isEnabled;
		HeadReceiver.enabled = isEnabled;

	}

	/// <summary>
	/// Plays a clip by exact CharacterType, so a value with several flags set, or any unlisted
	/// value, plays nothing.
	/// </summary>
	public void PlayNormalSound(){
		
		switch( CharacterType ){
			
			case CharacterType.Adult_Male:
			
					GameManager.instance.soundKit.PlayClip( SceneSound.instance.FatherPickup,  SoundKitChannel.VOICE_CHANNEL );					
				
				break;
			
			case CharacterType.Adult_Female:
			
					GameManager.instance.soundKit.PlayClip( SceneSound.instance.MotherPickup, SoundKitChannel.VOICE_CHANNEL );
			
				break;
			
			case CharacterType.Kid_Male:
			
					GameManager.instance.soundKit.PlayClip( SceneSound.instance.SonPickup, SoundKitChannel.VOICE_CHANNEL );
			
				break;
			
			case CharacterType.Kid_Female:
			
					GameManager.instance.soundKit.PlayClip( SceneSound.instance.DaughterPickup, SoundKitChannel.VOICE_CHANNEL );
			
				break;
			
			case CharacterType.Baby:
			
					GameManager.instance.soundKit.PlayClip( SceneSound.instance.BabyPickup, SoundKitChannel.VOICE_CHANNEL );
			
				break;
			
			case CharacterType.Dog:
			
					GameManager.instance.soundKit.PlayClip( SceneSound.instance.CatPickup, SoundKitChannel.VOICE_CHANNEL );
			
				break;
				
		}
		
	}
	
	public void EnableInteractablesTouchDetectors(){
		
		if( LeftHandInteractable != null )
			LeftHandTouchDetector.enabled = true;
		
		if( RightHandInteractable != null )
			RightHandTouchDetector.enabled = true;
		
		if( HeadInteractable != null )
			HeadTouchDetector.enabled = true;
		
		if( BodyInteractable != null )
			BodyTouchDetector.enabled = true;
		
	}

	/// <summary>
	/// Releases any captor, then tells the old room and the new room. The stored numbers are
	/// updated last because the old room is looked up from them.
	/// </summary>
	public void MoveToNewRoom( int newRoom, int newDepth){

		if( characterCaptor != null){
			
			characterCaptor.ReleaseCapturedCharacter();
			
		}

		SceneController.instance.GetRoom(ActualRoomNumber, ActualDepthNumber).OnCharacterLeft(this);
		
		SceneController.instance.GetRoom(newRoom, newDepth).OnCharacterJoined( this );

		ActualRoomNumber = newRoom;
		ActualDepthNumber = newDepth;
	}

	/// <summary>
	/// Calls ReleaseFromWearing on each filled slot; this method does not clear the slot fields
	/// itself.
	/// </summary>
	public void ReleaseWearables( bool withForce = false){

		if( LeftHandInteractable != null ){

			LeftHandInteractable.ReleaseFromWearing(withForce);

		}

		if( RightHandInteractable != null){

			RightHandInteractable.ReleaseFromWearing(withForce);

		}

		if( HeadInteractable != null){

			HeadInteractable.ReleaseFromWearing(withForce);

		}

		if( BodyInteractable != null){

			BodyInteractable.ReleaseFromWearing(withForce);

		}

	}

	/// <summary>
	/// Clears the slot that a wearable left and turns off its detector. For the head, hair is
	/// refreshed after the field is cleared.
	/// </summary>
	public void OnReleasedWearable( CharacterBodyPart bodyPart ){

		switch ( bodyPart){
			case CharacterBodyPart.LeftArm  :
				LeftHandInteractable = null;
				LeftHandTouchDetector.enabled = false;
				break;

			case CharacterBodyPart.RightArm:
				RightHandInteractable = null;
				RightHandTouchDetector.enabled = false;
				break;

			case CharacterBodyPart.Head :
				HeadInteractable = null;
				HeadTouchDetector.enabled = false;

				characterLook.UpdateHairWithHat();
				break;
			case CharacterBodyPart.WholeBody :
				BodyInteractable = null;
				BodyTouchDetector.enabled = false;
				break;

			case CharacterBodyPart.None :
				break;
		}
	}

	/// <summary>
	/// Any current occupant is released with force and its slot nulled; then the new item takes the
	/// slot, its detector turns on, and the wearable gets its parent pivot. Non-wearables are
	/// ignored, and for None no slot changes and OnWearing gets a null parent.
	/// </summary>
	public void OnDragInteractable( Interactable interactable, CharacterBodyPart bodyPart){
		
		Transform wearableParent = null;

		if( interactable.wearable != null ){
			
			switch (bodyPart) {
				
			case CharacterBodyPart.LeftArm:
				
					if( LeftHandInteractable != null){
						
						LeftHandInteractable.ReleaseFromWearing( true );
						
						LeftHandInteractable = null;
						
					}
				
					wearableParent = LeftHandPivot;
					LeftHandInteractable = interactable.wearable;
					LeftHandTouchDetector.enabled = true;
				
				break;
				
			case CharacterBodyPart.RightArm:
					
					// With both hands in use, a right-hand item also pushes out the left-hand
					// item.
					if( isUsingBothHands ){

						if( LeftHandInteractable != null){
							
							LeftHandInteractable.ReleaseFromWearing( true );
							
							LeftHandInteractable = null;
							
						}

					}
					
					if( RightHandInteractable != null){
						
						RightHandInteractable.ReleaseFromWearing( true );
						
						RightHandInteractable = null;
						
					}
					
					wearableParent = RightHandPivot;
					RightHandInteractable = interactable.wearable;
					RightHandTouchDetector.enabled = true;
				
				break;
				
			case CharacterBodyPart.Head:
				
					if( HeadInteractable != null){
						
						HeadInteractable.ReleaseFromWearing( true );
						
						HeadInteractable = null;
						
					}
				
					wearableParent = HeadPivot;
					HeadInteractable = interactable.wearable;
					HeadTouchDetector.enabled = true;

					characterLook.UpdateHairWithHat();

				break;
				
			case CharacterBodyPart.WholeBody:
					
					if( BodyInteractable != null){
						
						BodyInteractable.ReleaseFromWearing( true );
						
						BodyInteractable = null;
						
					}
					
					
				// Babies wear whole-body items on the head pivot.
				if(CharacterType == CharacterType.Baby ){
					
					wearableParent = HeadPivot;

				}
				else{
					
					wearableParent = BodyPivot;
					
				}
				

				BodyInteractable = interactable.wearable;
				BodyTouchDetector.enabled = true;
				
				break;
				
			}
			
			interactable.wearable.OnWearing( this , wearableParent, bodyPart);	

		
		}
						
	}

	private void Awake(){

		interactable = GetComponent<Interactable>();
		characterLook = GetComponent<CharacterLook>();

		characterAnimation = GetComponent<CharacterAnimationsBase>();
	}
	
	/// <summary>
	/// All four detectors start off, even with items assigned in the inspector, until a slot is
	/// filled or EnableInteractablesTouchDetectors runs.
	/// </summary>
	private void Start(){

		LeftHandTouchDetector.enabled = false;
		RightHandTouchDetector.enabled = false;
		HeadTouchDetector.enabled = false;
		BodyTouchDetector.enabled = false;

	
	}


}
