/*
 * Finds, among the child ButtonHat components gathered once in Awake, the one paired with a given
 * wearable.
 */
using UnityEngine;

public class ButtonHatsPool : MonoBehaviour {
	ButtonHat[] hats;

	void Awake(){
		hats = GetComponentsInChildren<ButtonHat> ();
	}

	public ButtonHat GetHat(InteractableWearable wearable){
		ButtonHat buttonHat = null;
		// The first match by reference wins; null is returned when none matches.
		for (int i = 0; i < hats.Length; i++) {
			if(hats[i].originalHat == wearable){
				buttonHat = hats [i];
				return buttonHat;
			}
		}
		return buttonHat;
	}
}
