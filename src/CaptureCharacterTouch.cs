/*
 * Turns pointer input on the holder's touch collider into CaptureCharacter calls. Starting a drag
 * releases the held character, or reports a drag on an empty holder, and a click reports a tap.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CaptureCharacterTouch : MonoBehaviour, IBeginDragHandler,IDragHandler, IPointerClickHandler {

	private CaptureCharacter captureCharacter;
	private BoxCollider2D touchCollider;
	
	public void OnDrag ( PointerEventData eventData ){

	}
	
	public void OnBeginDrag( PointerEventData eventData ){
		
		if( captureCharacter.isSomeoneCaptured  ){
			
			captureCharacter.ReleaseCapturedCharacter( eventData );
			
		}
		else{
			
			captureCharacter.OnDragWithoutCapturedCharacter( eventData );
			
		}

	}
	
	public void OnPointerClick(PointerEventData eventData ){
		
		captureCharacter.OnTouchDetectorTap();
		
	}
	
	/// <summary>
	/// While the collider is on, its world rotation is reset every frame, so it stays upright
	/// whatever its parents' rotation.
	/// </summary>
	void Update () {

		if(touchCollider.enabled )
			transform.rotation = Quaternion.identity;

	}
	
	private void Awake(){
		
		touchCollider = GetComponent<BoxCollider2D>();
		captureCharacter = GetComponentInParent<CaptureCharacter>();
		
	}

}
