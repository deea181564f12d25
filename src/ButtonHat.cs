/*
 * Records its parent at Awake and pairs itself with one wearable hat.
 */
using UnityEngine;

public class ButtonHat : MonoBehaviour {
	public Transform originalParent {
		get;
		private set;
	}
	public InteractableWearable originalHat;

	void Awake(){
		originalParent = transform.parent;
	}
}
